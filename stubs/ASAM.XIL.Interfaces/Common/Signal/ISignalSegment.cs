// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): signal segment interfaces.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;

namespace ASAM.XIL.Interfaces.Testbench.Common.Signal
{
    public interface ISignalSegment
    {
        SegmentTypes Type { get; }
        string Comment { get; set; }
        IDictionary<string, string> CustomProperties { get; set; }
    }

    public interface IConstSegment : ISignalSegment
    {
        IConstSymbol Duration { get; set; }
        IWatcher StopTrigger { get; set; }
        ISymbol Value { get; set; }
    }

    public interface IRampSegment : ISignalSegment
    {
        IConstSymbol Duration { get; set; }
        ISymbol Start { get; set; }
        ISymbol Stop { get; set; }
    }

    public interface IRampSlopeSegment : ISignalSegment
    {
        IConstSymbol Duration { get; set; }
        ISymbol Offset { get; set; }
        ISymbol Slope { get; set; }
        IWatcher StopTrigger { get; set; }
    }

    public interface ISineSegment : ISignalSegment
    {
        IConstSymbol Duration { get; set; }
        ISymbol Offset { get; set; }
        ISymbol Amplitude { get; set; }
        ISymbol Period { get; set; }
        ISymbol Phase { get; set; }
        IWatcher StopTrigger { get; set; }
    }

    public interface ISawSegment : ISignalSegment
    {
        IConstSymbol Duration { get; set; }
        ISymbol Offset { get; set; }
        ISymbol Amplitude { get; set; }
        ISymbol Period { get; set; }
        ISymbol DutyCycle { get; set; }
        ISymbol Phase { get; set; }
        IWatcher StopTrigger { get; set; }
    }

    public interface IPulseSegment : ISignalSegment
    {
        IConstSymbol Duration { get; set; }
        ISymbol Offset { get; set; }
        ISymbol Amplitude { get; set; }
        ISymbol Period { get; set; }
        ISymbol DutyCycle { get; set; }
        ISymbol Phase { get; set; }
        IWatcher StopTrigger { get; set; }
    }

    public interface IExpSegment : ISignalSegment
    {
        IConstSymbol Duration { get; set; }
        ISymbol Start { get; set; }
        ISymbol Stop { get; set; }
        ISymbol Tau { get; set; }
        IWatcher StopTrigger { get; set; }
    }

    public interface INoiseSegment : ISignalSegment
    {
        IConstSymbol Duration { get; set; }
        ISymbol Mean { get; set; }
        ISymbol Sigma { get; set; }
        IConstSymbol Seed { get; set; }
        IWatcher StopTrigger { get; set; }
    }

    public interface IIdleSegment : ISignalSegment
    {
        IConstSymbol Duration { get; set; }
        IWatcher StopTrigger { get; set; }
    }

    public interface IDataFileSegment : ISignalSegment
    {
        IConstSymbol Duration { get; set; }
        IConstSymbol Start { get; set; }
        IWatcher StopTrigger { get; set; }
        string FileName { get; set; }
        string TimeVectorName { get; set; }
        string DataVectorName { get; set; }
        string ChannelSource { get; set; }
        string ChannelPath { get; set; }
        string GroupName { get; set; }
        string GroupSource { get; set; }
        string GroupPath { get; set; }
        InterpolationTypes Interpolation { get; set; }
    }

    public interface ISignalValueSegment : ISignalSegment
    {
        ISignalValue SignalValue { get; set; }
        InterpolationTypes Interpolation { get; set; }
    }

    public interface ILoopSegment : ISignalSegment, IEnumerable<ISignalSegment>
    {
        ulong Count { get; }
        ulong LoopCount { get; set; }

        void Add(ISignalSegment segment);
        void Insert(ISignalSegment item, ulong index);
        ISignalSegment GetByIndex(ulong index);
        ISignalSegment RemoveByIndex(ulong index);
        void RemoveAll();
    }

    public interface IOperationSegment : ISignalSegment
    {
        ISignalSegment LeftSegment { get; set; }
        ISignalSegment RightSegment { get; set; }
        OperationTypes Operation { get; set; }
    }
}
