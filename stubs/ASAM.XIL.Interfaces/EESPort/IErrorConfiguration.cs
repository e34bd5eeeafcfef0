// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): error configuration, error sets and the error factory.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorFactory;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

namespace ASAM.XIL.Interfaces.Testbench.EESPort
{
    public interface IErrorConfiguration
    {
        string Name { get; }
        long Count { get; }
        IList<IErrorSet> ErrorSets { get; }
        IDictionary<string, string> CustomProperties { get; }

        IErrorFactory GetErrorFactory();
        IErrorSet CreateErrorSet(string name, TriggerType triggerType);
        void AddErrorSet(IErrorSet errorSet);
        void AddErrorSets(IList<IErrorSet> errorSets);
        void RemoveAt(long index);
        void Clear();
        IEESConfigurationFileReader CreateEESConfigurationFileReader(string fileName);
        IEESConfigurationFileWriter CreateEESConfigurationFileWriter(string fileName);
        void Load(IEESConfigurationReader reader);
        void Save(IEESConfigurationWriter writer);
    }

    public interface IErrorSet
    {
        string Name { get; }
        TriggerType TriggerType { get; }
        long Count { get; }
        IList<IBaseError> Errors { get; }
        IDictionary<string, string> CustomProperties { get; }

        void AddError(IBaseError error);
        void AddErrors(IList<IBaseError> errors);
        void RemoveAt(long index);
        void Clear();
        IErrorSet Copy(string newErrorSetName);
    }

    public interface IErrorFactory
    {
        ISpecificErrorFactory CreateInterruptError(string signal);
        ISpecificErrorFactory CreateInterruptAtPositionError(string signal, string position);
        ISpecificErrorFactory CreateErrorToGround(string signal, LoadType load);
        ISpecificErrorFactory CreateErrorToUbatt(string signal, LoadType load);
        ISpecificErrorFactory CreateErrorToPotential(long potentialType, string signal, LoadType load);
        ISpecificErrorFactory CreateErrorPin2Pin(string signal1, string signal2, LoadType load1, LoadType load2);
        ISpecificErrorFactory CreateErrorMultiToGround(IList<string> signals, IList<LoadType> loads);
        ISpecificErrorFactory CreateErrorMultiToUbatt(IList<string> signals, IList<LoadType> loads);
        ISpecificErrorFactory CreateErrorMultiToPotential(long potentialType, IList<string> signals, IList<LoadType> loads);
        ISpecificErrorFactory2 CreateErrorMultiPin2Pin(IList<string> signals, IList<LoadType> loads);
        IBaseErrorBuilder CreateErrorInterchangedPins(string signal1, string signal2);
    }
}
