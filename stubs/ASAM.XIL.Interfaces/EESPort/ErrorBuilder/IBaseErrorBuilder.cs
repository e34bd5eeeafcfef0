// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): builders of electrical error objects.
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

namespace ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder
{
    public interface IBaseErrorBuilder
    {
        IBaseError ToBaseError();
    }

    public interface IResistorErrorBuilder : IBaseErrorBuilder
    {
        IBaseErrorBuilder WithResistor(double resistor);
    }

    public interface ISimpleErrorBuilder : IResistorErrorBuilder
    {
    }

    public interface IDynamicErrorBuilder : IResistorErrorBuilder
    {
        IResistorErrorBuilder WithFrequency(double frequency, double dutyCycle);
    }

    public interface IDynamicErrorBuilder2 : IBaseErrorBuilder
    {
        IBaseErrorBuilder WithFrequency(double frequency, double dutyCycle);
    }
}
