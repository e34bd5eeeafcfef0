// Stand-in for NI VeriStand's system storage utilities: node lookups.
namespace NationalInstruments.VeriStand.SystemStorage.Utilities
{
    public static class NodeLookup
    {
        public static TargetType GetOwningTarget(BaseNodeType node)
        {
            while (node != null && !(node is TargetType))
            {
                node = node.Parent;
            }
            return (TargetType)node;
        }
    }
}
