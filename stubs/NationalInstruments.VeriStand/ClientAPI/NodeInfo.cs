// Stand-in for NI VeriStand's ClientAPI: information about a system definition node.
namespace NationalInstruments.VeriStand.ClientAPI
{
    public class NodeInfo
    {
        public string Name { get; set; }

        public string FullPath { get; set; }

        public string Type { get; set; }
    }
}
