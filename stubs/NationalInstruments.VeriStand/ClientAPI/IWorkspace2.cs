// Stand-in for NI VeriStand's ClientAPI: the gateway workspace interface.
namespace NationalInstruments.VeriStand.ClientAPI
{
    public interface IWorkspace2
    {
        Error GetSingleChannelValue(string channel, out double value);

        /// <summary>
        /// Only part of VeriStand's IWorkspace2 is declared here; SetSingleChannelValue, for one,
        /// is left out.
        /// </summary>
        Error GetMultipleChannelValues(string[] channels, out double[] values);

        Error SetMultipleChannelValues(string[] channels, double[] values);

        Error GetChannelVectorValues(string channel, out uint rows, out uint columns, out double[] values);

        Error GetSystemState(out SystemState state, out string systemDefinitionFile, out string[] targets);

        Error GetSystemNodeChannelList(string nodePath, out NodeInfo[] nodes);

        Error GetMultipleSystemNodesData(string[] nodePaths, out NodeInfo[] nodes);
    }
}
