// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): vector value containers.
using System.Collections.Generic;

namespace ASAM.XIL.Interfaces.Testbench.Common.ValueContainer
{
    public interface IVectorValue : IBaseValue
    {
        long Count { get; }
    }

    public interface IFloatVectorValue : IVectorValue
    {
        IList<double> Value { get; set; }
    }

    public interface IIntVectorValue : IVectorValue
    {
        IList<long> Value { get; set; }
        long GetValueByIndex(long index);
    }

    public interface IUintVectorValue : IVectorValue
    {
        IList<ulong> Value { get; set; }
        ulong GetValueByIndex(long index);
    }

    public interface IBooleanVectorValue : IVectorValue
    {
        IList<bool> Value { get; set; }
    }
}
