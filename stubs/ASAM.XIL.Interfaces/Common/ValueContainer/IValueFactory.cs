// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the factory of value containers.
using System.Collections.Generic;

namespace ASAM.XIL.Interfaces.Testbench.Common.ValueContainer
{
    public interface IValueFactory
    {
        IFloatValue CreateFloatValue(double value);
        IIntValue CreateIntValue(long value);
        IUintValue CreateUintValue(ulong value);
        IBooleanValue CreateBooleanValue(bool value);
        IFloatVectorValue CreateFloatVectorValue(IList<double> value);
        IIntVectorValue CreateIntVectorValue(IList<long> value);
        IUintVectorValue CreateUintVectorValue(IList<ulong> value);
        IBooleanVectorValue CreateBooleanVectorValue(IList<bool> value);
        IFloatMatrixValue CreateFloatMatrixValue(IList<IList<double>> value);
        IIntMatrixValue CreateIntMatrixValue(IList<IList<long>> value);
        IUintMatrixValue CreateUintMatrixValue(IList<IList<ulong>> value);
        IBooleanMatrixValue CreateBooleanMatrixValue(IList<IList<bool>> value);
        ISignalValue CreateSignalValue(IVectorValue xVector, IVectorValue fcnValues);
        ISignalGroupValue CreateSignalGroupValue(IVectorValue xVector, IList<IVectorValue> yVectors);
    }
}
