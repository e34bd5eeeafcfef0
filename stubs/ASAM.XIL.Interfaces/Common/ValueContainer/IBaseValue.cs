// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the base of all value containers and their attributes.
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Interfaces.Testbench.Common.ValueContainer
{
    public interface IBaseValue
    {
        DataType Type { get; }
        IValueAttributes Attributes { get; set; }
    }

    public interface IValueAttributes
    {
        string Name { get; set; }
        string Unit { get; set; }
    }
}
