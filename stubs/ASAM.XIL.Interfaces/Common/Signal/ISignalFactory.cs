// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the factory of signal segments, descriptions and their files.
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;

namespace ASAM.XIL.Interfaces.Testbench.Common.Signal
{
    public interface ISignalFactory
    {
        IConstSegment CreateConstSegment();
        IConstSegment CreateConstSegmentBySymbols(IConstSymbol duration, IWatcher stopTrigger, ISymbol value);
        IRampSegment CreateRampSegment();
        IRampSegment CreateRampSegmentBySymbols(IConstSymbol duration, ISymbol start, ISymbol stop);
        IRampSlopeSegment CreateRampSlopeSegment();
        IRampSlopeSegment CreateRampSlopeSegmentBySymbols(IConstSymbol duration, ISymbol offset, ISymbol slope, IWatcher stopTrigger);
        ISineSegment CreateSineSegment();
        ISineSegment CreateSineSegmentBySymbols(IConstSymbol duration, ISymbol offset, ISymbol amplitude, ISymbol period, ISymbol phase, IWatcher stopTrigger);
        ISawSegment CreateSawSegment();
        ISawSegment CreateSawSegmentBySymbols(IConstSymbol duration, ISymbol offset, ISymbol amplitude, ISymbol period, ISymbol dutyCycle, ISymbol phase, IWatcher stopTrigger);
        IPulseSegment CreatePulseSegment();
        IPulseSegment CreatePulseSegmentBySymbols(IConstSymbol duration, ISymbol offset, ISymbol amplitude, ISymbol period, ISymbol dutyCycle, ISymbol phase, IWatcher stopTrigger);
        IExpSegment CreateExpSegment();
        IExpSegment CreateExpSegmentBySymbols(IConstSymbol duration, ISymbol start, ISymbol stop, IWatcher stopTrigger, ISymbol tau);
        INoiseSegment CreateNoiseSegment();
        INoiseSegment CreateNoiseSegmentBySymbols(IConstSymbol duration, ISymbol mean, ISymbol sigma, IConstSymbol seed, IWatcher stopTrigger);
        IIdleSegment CreateIdleSegment();
        IIdleSegment CreateIdleSegmentByDuration(IConstSymbol duration, IWatcher stopTrigger);
        IDataFileSegment CreateDataFileSegment();
        IDataFileSegment CreateDataFileSegmentByParameters(string fileName, string timeVectorName, string dataVectorName, string channelSource, string channelPath, string groupName, string groupSource, string groupPath, IConstSymbol duration, InterpolationTypes interpolation, IConstSymbol start, IWatcher stopTrigger);
        ISignalValueSegment CreateSignalValueSegment();
        ISignalValueSegment CreateSignalValueSegmentByValueAndInterpolation(ISignalValue value, InterpolationTypes interpolation);
        ILoopSegment CreateLoopSegment();
        ILoopSegment CreateLoopSegmentByLoopCount(ulong loopCount);
        IOperationSegment CreateOperationSegment();
        IOperationSegment CreateOperationSegmentBySignalSegmentsAndOperationTypes(ISignalSegment leftSegment, ISignalSegment rightSegment, OperationTypes operation);
        ISegmentSignalDescription CreateSegmentSignalDescription();
        ISegmentSignalDescription CreateSegmentSignalDescriptionByName(string name);
        IOperationSignalDescription CreateOperationSignalDescription();
        IOperationSignalDescription CreateOperationSignalDescriptionBySignalDescriptionAndOperationTypes(string name, ISignalDescription leftsignal, ISignalDescription rightsignal, OperationTypes operation);
        ISignalDescriptionParameter CreateSignalDescriptionParameter(string name, string description, double defaultValue);
        ISignalDescriptionSet CreateSignalDescriptionSet();
        ISignalDescriptionSet CreateSignalDescriptionSetByReader(ISignalDescriptionSetReader reader);
        ISignalDescriptionSetSTIReader CreateSignalDescriptionSetSTIReaderByFileName(string fileName);
        ISignalDescriptionSetSTIWriter CreateSignalDescriptionSetSTIWriterByFileName(string fileName);
        ISignalDescriptionSetSTZReader CreateSignalDescriptionSetSTZReaderByFileName(string fileName);
        ISignalDescriptionSetSTZWriter CreateSignalDescriptionSetSTZWriterByFileName(string fileName);
    }
}
