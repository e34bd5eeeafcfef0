// Stand-in for ASAM's common implementation (ASAM.XIL.Implementation.Testbench.Common): matrix values, rows of equal size (x is the column, y the row).
using System;
using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Implementation.Testbench.Common.ValueContainer
{
    public abstract class MatrixValue<T> : BaseValue, IMatrixValue
    {
        protected MatrixValue(DataType type, IList<IList<T>> value) : base(type)
        {
            if (value.Any(row => row.Count != value[0].Count))
            {
                throw new ArgumentException("All rows of a matrix must have the same size.", nameof(value));
            }

            Value = value;
        }

        public IList<IList<T>> Value { get; }
        public long RowCount => Value.Count;
        public long ColumnCount => Value.Count == 0 ? 0 : Value[0].Count;

        public T GetValueByIndex(long x, long y)
        {
            return Value[(int)y][(int)x];
        }
    }

    public class FloatMatrixValue : MatrixValue<double>, IFloatMatrixValue
    {
        public FloatMatrixValue(IList<IList<double>> value) : base(DataType.FloatMatrix, value)
        {
        }
    }

    public class IntMatrixValue : MatrixValue<long>, IIntMatrixValue
    {
        public IntMatrixValue(IList<IList<long>> value) : base(DataType.IntMatrix, value)
        {
        }
    }

    public class UintMatrixValue : MatrixValue<ulong>, IUintMatrixValue
    {
        public UintMatrixValue(IList<IList<ulong>> value) : base(DataType.UintMatrix, value)
        {
        }
    }

    public class BooleanMatrixValue : MatrixValue<bool>, IBooleanMatrixValue
    {
        public BooleanMatrixValue(IList<IList<bool>> value) : base(DataType.BoolMatrix, value)
        {
        }
    }
}
