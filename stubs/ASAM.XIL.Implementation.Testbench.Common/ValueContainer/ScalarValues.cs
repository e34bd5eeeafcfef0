// Stand-in for ASAM's common implementation (ASAM.XIL.Implementation.Testbench.Common): scalar values.
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Implementation.Testbench.Common.ValueContainer
{
    public abstract class ScalarValue<T> : BaseValue
    {
        protected ScalarValue(DataType type, T value) : base(type)
        {
            Value = value;
        }

        public T Value { get; set; }
    }

    public class FloatValue : ScalarValue<double>, IFloatValue
    {
        public FloatValue(double value) : base(DataType.Float, value)
        {
        }
    }

    public class IntValue : ScalarValue<long>, IIntValue
    {
        public IntValue(long value) : base(DataType.Int, value)
        {
        }
    }

    public class UintValue : ScalarValue<ulong>, IUintValue
    {
        public UintValue(ulong value) : base(DataType.Uint, value)
        {
        }
    }

    public class BooleanValue : ScalarValue<bool>, IBooleanValue
    {
        public BooleanValue(bool value) : base(DataType.Bool, value)
        {
        }
    }
}
