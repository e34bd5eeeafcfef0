// Stand-in for NI VeriStand's ClientAPI: the error providing interface (the error set is ASAM's IErrorSet).
namespace NationalInstruments.VeriStand.ClientAPI
{
    public interface IErrorProviding
    {
        Error GetChannelNamesAndValuesFromErrors(object errorSet, out string[] channelNames, out double[] channelValues);
    }
}
