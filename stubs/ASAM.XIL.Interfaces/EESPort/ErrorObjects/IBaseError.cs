// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): electrical error objects.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;

namespace ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects
{
    public interface IBaseError
    {
        ErrorType ErrorType { get; }
        ErrorCategory ErrorCategory { get; }
        IList<string> SignalList { get; }
        IList<LoadType> LoadTypeList { get; }
        long PotentialType { get; }
        string InterruptPosition { get; }
        IDictionary<string, string> CustomProperties { get; }
    }

    public interface ISimpleError : IBaseError
    {
    }

    public interface IResistorError : ISimpleError
    {
        double Resistor { get; }
    }

    public interface IDynamicError : IBaseError
    {
        long Duration { get; }
    }

    public interface IDynamicResistorError : IDynamicError
    {
        double Resistor { get; }
    }

    public interface ILooseContactError : IDynamicError
    {
        double DutyCycle { get; }
        double Frequency { get; }
    }

    public interface ILooseContactResistorError : ILooseContactError
    {
        double Resistor { get; }
    }
}
