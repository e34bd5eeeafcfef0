// Stand-in for NI VeriStand's scalar data values.
using System;
using System.Globalization;

namespace NationalInstruments.VeriStand.Data
{
    public abstract class ScalarDataValue : DataValue
    {
        private readonly IConvertible _value;

        protected ScalarDataValue(DataType type, IConvertible value)
            : base(type)
        {
            _value = value;
        }

        public bool ToBoolean()
        {
            return _value.ToBoolean(CultureInfo.InvariantCulture);
        }

        public double ToDouble()
        {
            return _value.ToDouble(CultureInfo.InvariantCulture);
        }

        public long ToInt64()
        {
            return _value.ToInt64(CultureInfo.InvariantCulture);
        }

        public ulong ToUInt64()
        {
            return _value.ToUInt64(CultureInfo.InvariantCulture);
        }
    }

    public class BooleanValue : ScalarDataValue
    {
        public BooleanValue(bool value)
            : base(DataType.Boolean, value)
        {
        }

        public bool Value => ToBoolean();
    }

    public class DoubleValue : ScalarDataValue
    {
        public DoubleValue()
            : this(0.0)
        {
        }

        public DoubleValue(double value)
            : base(DataType.Double, value)
        {
        }

        public double Value => ToDouble();
    }

    public class I32Value : ScalarDataValue
    {
        public I32Value(int value)
            : base(DataType.I32, value)
        {
        }
    }

    public class I64Value : ScalarDataValue
    {
        public I64Value(long value)
            : base(DataType.I64, value)
        {
        }
    }

    public class U32Value : ScalarDataValue
    {
        public U32Value(uint value)
            : base(DataType.U32, value)
        {
        }
    }

    public class U64Value : ScalarDataValue
    {
        public U64Value(ulong value)
            : base(DataType.U64, value)
        {
        }
    }
}
