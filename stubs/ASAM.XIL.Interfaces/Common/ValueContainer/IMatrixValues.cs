// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): matrix value containers (x is the column, y the row).
using System.Collections.Generic;

namespace ASAM.XIL.Interfaces.Testbench.Common.ValueContainer
{
    public interface IMatrixValue : IBaseValue
    {
        long RowCount { get; }
        long ColumnCount { get; }
    }

    public interface IFloatMatrixValue : IMatrixValue
    {
        IList<IList<double>> Value { get; }
        double GetValueByIndex(long x, long y);
    }

    public interface IIntMatrixValue : IMatrixValue
    {
        IList<IList<long>> Value { get; }
        long GetValueByIndex(long x, long y);
    }

    public interface IUintMatrixValue : IMatrixValue
    {
        IList<IList<ulong>> Value { get; }
        ulong GetValueByIndex(long x, long y);
    }

    public interface IBooleanMatrixValue : IMatrixValue
    {
        IList<IList<bool>> Value { get; }
        bool GetValueByIndex(long x, long y);
    }
}
