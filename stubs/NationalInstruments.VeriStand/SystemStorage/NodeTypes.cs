// Stand-in for NI VeriStand's system storage: the stored node types behind the system definition nodes.
namespace NationalInstruments.VeriStand.SystemStorage
{
    public class BaseNodeType
    {
        public string Name { get; set; }

        public string NodePath { get; set; }

        internal string TypeGuid { get; set; } = string.Empty;

        internal BaseNodeType Parent { get; set; }
    }

    public class TargetType : BaseNodeType
    {
    }

    public class ChannelType : BaseNodeType
    {
        public uint BitFields { get; set; }

        public int RowDim { get; set; }

        public int ColDim { get; set; }

        public string Units { get; set; }

        internal double[] DefaultValue { get; set; }
    }
}
