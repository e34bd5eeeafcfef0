// Stand-in for NI VeriStand's ClientAPI: the error providing interface.
using ASAM.XIL.Interfaces.Testbench.EESPort;

namespace NationalInstruments.VeriStand.ClientAPI
{
    public interface IErrorProviding
    {
        Error GetChannelNamesAndValuesFromErrors(IErrorSet errorSet, out string[] channelNames, out double[] channelValues);
    }
}
