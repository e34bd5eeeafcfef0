// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): signal description sets, their readers and writers.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;

namespace ASAM.XIL.Interfaces.Testbench.Common.Signal
{
    public interface ISignalDescriptionSet : IEnumerable<ISignalDescription>
    {
        string Name { get; set; }
        string Comment { get; set; }
        IDictionary<string, string> CustomProperties { get; set; }
        IList<ISignalDescriptionParameter> Parameters { get; set; }
        ulong Count { get; }
        IList<string> Names { get; }

        void Add(ISignalDescription signal);
        void Insert(ISignalDescription item, ulong index);
        bool Contains(string name);
        ISignalDescription GetByIndex(ulong index);
        ISignalDescription GetByName(string name);
        ISignalDescription RemoveByIndex(ulong index);
        ISignalDescription RemoveByName(string name);
        void RemoveAll();
        IErrorInfo CheckConsistency();
        ISignalGroupValue CreateSignalGroupValue(double sampleRate);
        void Load(ISignalDescriptionSetReader reader);
        void Save(ISignalDescriptionSetWriter writer);
    }

    public interface ISignalDescriptionSetReader
    {
        void Load(out ISignalDescriptionSet signalDescriptionSet);
    }

    public interface ISignalDescriptionSetWriter
    {
        void Save(ISignalDescriptionSet signalSet);
    }

    public interface ISignalDescriptionSetSTIReader : ISignalDescriptionSetReader
    {
        string FileName { get; set; }
    }

    public interface ISignalDescriptionSetSTZReader : ISignalDescriptionSetReader
    {
        string FileName { get; set; }
    }

    public interface ISignalDescriptionSetSTIWriter : ISignalDescriptionSetWriter
    {
        string FileName { get; set; }
        bool Overwrite { get; set; }
    }

    public interface ISignalDescriptionSetSTZWriter : ISignalDescriptionSetWriter
    {
        string FileName { get; set; }
        bool Overwrite { get; set; }
    }
}
