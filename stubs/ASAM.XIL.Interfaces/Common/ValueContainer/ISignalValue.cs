// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): signal and signal group values.
using System.Collections.Generic;

namespace ASAM.XIL.Interfaces.Testbench.Common.ValueContainer
{
    public interface ISignalValue : IBaseValue
    {
        IVectorValue XVector { get; }
        IVectorValue FcnValues { get; }
    }

    public interface ISignalGroupValue : IBaseValue
    {
        IVectorValue XVector { get; }
        IList<IVectorValue> YVectors { get; }
        IList<string> VariableNames { get; }
        IVectorValue GetYVectorByIndex(long index);
    }
}
