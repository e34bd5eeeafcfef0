// Stand-in for NI VeriStand's array data values.
using System.Collections.Generic;
using System.Linq;

namespace NationalInstruments.VeriStand.Data
{
    public abstract class DataValueArray : DataValue
    {
        private readonly ScalarDataValue[] _values;

        protected DataValueArray(DataType childType, IEnumerable<ScalarDataValue> values)
            : base(DataType.Array)
        {
            ChildType = childType;
            _values = values.ToArray();
        }

        public DataType ChildType { get; }

        public ScalarDataValue[] GetValues()
        {
            return (ScalarDataValue[])_values.Clone();
        }
    }

    public class BooleanValueArray : DataValueArray
    {
        public BooleanValueArray(IEnumerable<bool> values)
            : base(DataType.Boolean, values.Select(value => new BooleanValue(value)))
        {
        }
    }

    public class DoubleValueArray : DataValueArray
    {
        public DoubleValueArray(IEnumerable<double> values)
            : base(DataType.Double, values.Select(value => new DoubleValue(value)))
        {
        }
    }

    public class I32ValueArray : DataValueArray
    {
        public I32ValueArray(IEnumerable<int> values)
            : base(DataType.I32, values.Select(value => new I32Value(value)))
        {
        }
    }

    public class I64ValueArray : DataValueArray
    {
        public I64ValueArray(IEnumerable<long> values)
            : base(DataType.I64, values.Select(value => new I64Value(value)))
        {
        }
    }

    public class U32ValueArray : DataValueArray
    {
        public U32ValueArray(IEnumerable<uint> values)
            : base(DataType.U32, values.Select(value => new U32Value(value)))
        {
        }
    }

    public class U64ValueArray : DataValueArray
    {
        public U64ValueArray(IEnumerable<ulong> values)
            : base(DataType.U64, values.Select(value => new U64Value(value)))
        {
        }
    }

    public class ImportedDoubleValueArray : DataValue
    {
        public ImportedDoubleValueArray(string filePath, string groupName, string channelName, ulong count, ulong startIndex)
            : base(DataType.Array)
        {
            FilePath = filePath;
            GroupName = groupName;
            ChannelName = channelName;
            Count = count;
            StartIndex = startIndex;
        }

        public string FilePath { get; }

        public string GroupName { get; }

        public string ChannelName { get; }

        public ulong Count { get; }

        public ulong StartIndex { get; }

        public double Scale { get; set; } = 1.0;
    }
}
