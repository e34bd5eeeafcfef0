// Stand-in for ASAM's common implementation (ASAM.XIL.Implementation.Testbench.Common): the base of value containers and their attributes.
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Implementation.Testbench.Common.ValueContainer
{
    public abstract class BaseValue : IBaseValue
    {
        protected BaseValue(DataType type)
        {
            Type = type;
        }

        public DataType Type { get; }
        public IValueAttributes Attributes { get; set; } = new ValueAttributes();
    }

    public class ValueAttributes : IValueAttributes
    {
        public string Name { get; set; }
        public string Unit { get; set; }
    }
}
