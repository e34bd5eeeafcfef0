// Stand-in for ASAM's common implementation (ASAM.XIL.Implementation.Testbench.Common): the value factory.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;

namespace ASAM.XIL.Implementation.Testbench.Common.ValueContainer
{
    public class ValueFactory : IValueFactory
    {
        public IFloatValue CreateFloatValue(double value) => new FloatValue(value);
        public IIntValue CreateIntValue(long value) => new IntValue(value);
        public IUintValue CreateUintValue(ulong value) => new UintValue(value);
        public IBooleanValue CreateBooleanValue(bool value) => new BooleanValue(value);
        public IFloatVectorValue CreateFloatVectorValue(IList<double> value) => new FloatVectorValue(value);
        public IIntVectorValue CreateIntVectorValue(IList<long> value) => new IntVectorValue(value);
        public IUintVectorValue CreateUintVectorValue(IList<ulong> value) => new UintVectorValue(value);
        public IBooleanVectorValue CreateBooleanVectorValue(IList<bool> value) => new BooleanVectorValue(value);
        public IFloatMatrixValue CreateFloatMatrixValue(IList<IList<double>> value) => new FloatMatrixValue(value);
        public IIntMatrixValue CreateIntMatrixValue(IList<IList<long>> value) => new IntMatrixValue(value);
        public IUintMatrixValue CreateUintMatrixValue(IList<IList<ulong>> value) => new UintMatrixValue(value);
        public IBooleanMatrixValue CreateBooleanMatrixValue(IList<IList<bool>> value) => new BooleanMatrixValue(value);
        public ISignalValue CreateSignalValue(IVectorValue xVector, IVectorValue fcnValues) => new SignalValue(xVector, fcnValues);
        public ISignalGroupValue CreateSignalGroupValue(IVectorValue xVector, IList<IVectorValue> yVectors) => new SignalGroupValue(xVector, yVectors);
    }
}
