// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): scalar value containers.
namespace ASAM.XIL.Interfaces.Testbench.Common.ValueContainer
{
    public interface IFloatValue : IBaseValue
    {
        double Value { get; set; }
    }

    public interface IIntValue : IBaseValue
    {
        long Value { get; set; }
    }

    public interface IUintValue : IBaseValue
    {
        ulong Value { get; set; }
    }

    public interface IBooleanValue : IBaseValue
    {
        bool Value { get; set; }
    }
}
