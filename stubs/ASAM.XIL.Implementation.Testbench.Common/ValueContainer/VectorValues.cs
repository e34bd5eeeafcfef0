// Stand-in for ASAM's common implementation (ASAM.XIL.Implementation.Testbench.Common): vector values.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Implementation.Testbench.Common.ValueContainer
{
    public abstract class VectorValue<T> : BaseValue, IVectorValue
    {
        protected VectorValue(DataType type, IList<T> value) : base(type)
        {
            Value = value;
        }

        public IList<T> Value { get; set; }
        public long Count => Value.Count;

        public T GetValueByIndex(long index)
        {
            return Value[(int)index];
        }
    }

    public class FloatVectorValue : VectorValue<double>, IFloatVectorValue
    {
        public FloatVectorValue(IList<double> value) : base(DataType.FloatVector, value)
        {
        }
    }

    public class IntVectorValue : VectorValue<long>, IIntVectorValue
    {
        public IntVectorValue(IList<long> value) : base(DataType.IntVector, value)
        {
        }
    }

    public class UintVectorValue : VectorValue<ulong>, IUintVectorValue
    {
        public UintVectorValue(IList<ulong> value) : base(DataType.UintVector, value)
        {
        }
    }

    public class BooleanVectorValue : VectorValue<bool>, IBooleanVectorValue
    {
        public BooleanVectorValue(IList<bool> value) : base(DataType.BoolVector, value)
        {
        }
    }
}
