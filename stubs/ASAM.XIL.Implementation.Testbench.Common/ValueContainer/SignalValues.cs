// Stand-in for ASAM's common implementation (ASAM.XIL.Implementation.Testbench.Common): signal and signal group values.
using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Implementation.Testbench.Common.ValueContainer
{
    public class SignalValue : BaseValue, ISignalValue
    {
        public SignalValue(IVectorValue xVector, IVectorValue fcnValues) : base(DataType.Signal)
        {
            XVector = xVector;
            FcnValues = fcnValues;
        }

        public IVectorValue XVector { get; }
        public IVectorValue FcnValues { get; }
    }

    public class SignalGroupValue : BaseValue, ISignalGroupValue
    {
        public SignalGroupValue(IVectorValue xVector, IList<IVectorValue> yVectors) : base(DataType.SignalGroup)
        {
            XVector = xVector;
            YVectors = yVectors;
            VariableNames = yVectors.Select(y => y?.Attributes?.Name).ToList();
        }

        public IVectorValue XVector { get; }
        public IList<IVectorValue> YVectors { get; }
        public IList<string> VariableNames { get; protected set; }

        public IVectorValue GetYVectorByIndex(long index)
        {
            return YVectors[(int)index];
        }
    }
}
