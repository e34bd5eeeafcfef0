// Stand-in for NI VeriStand's ClientAPI: the model parameter interface.
namespace NationalInstruments.VeriStand.ClientAPI
{
    public interface IModelManager2
    {
        Error SetSingleParameterValue(string target, string parameter, double value);

        Error SetParameterVectorValues(string target, string parameter, double[] values);
    }
}
