// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the signal generator, its readers, writers and factory.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Script;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator.Enum;

namespace ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator
{
    public interface ISignalGenerator : IScript
    {
        SignalGeneratorState State { get; }
        ISignalDescriptionSet SignalDescriptionSet { get; set; }
        IDictionary<string, string> Assignments { get; set; }
        IDictionary<string, string> CustomProperties { get; set; }
        double ElapsedTime { get; }

        IErrorInfo CheckConsistency();
        void Load(ISignalGeneratorReader reader);
        void Save(ISignalGeneratorWriter writer);
    }

    public interface ISignalGeneratorReader
    {
        void Load(out ISignalGenerator signalGenerator);
    }

    public interface ISignalGeneratorWriter
    {
        void Save(ISignalGenerator signalGenerator);
    }

    public interface ISignalGeneratorSTIReader : ISignalGeneratorReader
    {
        string FileName { get; set; }
    }

    public interface ISignalGeneratorSTZReader : ISignalGeneratorReader
    {
        string FileName { get; set; }
    }

    public interface ISignalGeneratorSTIWriter : ISignalGeneratorWriter
    {
        string FileName { get; set; }
        bool Overwrite { get; set; }
    }

    public interface ISignalGeneratorSTZWriter : ISignalGeneratorWriter
    {
        string FileName { get; set; }
        bool Overwrite { get; set; }
    }

    public interface ISignalGeneratorFactory
    {
        ISignalGenerator CreateSignalGenerator();
        ISignalGeneratorSTIReader CreateSignalGeneratorSTIReader();
        ISignalGeneratorSTIReader CreateSignalGeneratorSTIReaderByFileName(string fileName);
        ISignalGeneratorSTIWriter CreateSignalGeneratorSTIWriter();
        ISignalGeneratorSTIWriter CreateSignalGeneratorSTIWriterByFileName(string fileName);
        ISignalGeneratorSTZReader CreateSignalGeneratorSTZReader();
        ISignalGeneratorSTZReader CreateSignalGeneratorSTZReaderByFileName(string fileName);
        ISignalGeneratorSTZWriter CreateSignalGeneratorSTZWriter();
        ISignalGeneratorSTZWriter CreateSignalGeneratorSTZWriterByFileName(string fileName);
    }
}
