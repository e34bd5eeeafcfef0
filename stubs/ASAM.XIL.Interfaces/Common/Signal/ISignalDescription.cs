// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): signal descriptions and their parameters.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;

namespace ASAM.XIL.Interfaces.Testbench.Common.Signal
{
    public interface ISignalDescription
    {
        string Name { get; set; }
        string Comment { get; set; }
        IDictionary<string, string> CustomProperties { get; set; }
        IList<IStringSymbol> AllLinks { get; }

        ISignalValue CreateSignalValue(double sampleRate);
    }

    public interface ISegmentSignalDescription : ISignalDescription, IEnumerable<ISignalSegment>
    {
        ulong Count { get; }
        ulong LoopCount { get; set; }

        void Add(ISignalSegment segment);
        void Insert(ISignalSegment item, ulong index);
        ISignalSegment GetByIndex(ulong index);
        ISignalSegment RemoveByIndex(ulong index);
        void RemoveAll();
    }

    public interface IOperationSignalDescription : ISignalDescription
    {
        ISignalDescription LeftSignal { get; set; }
        ISignalDescription RightSignal { get; set; }
        OperationTypes Operation { get; set; }
    }

    public interface ISignalDescriptionParameter
    {
    }
}
