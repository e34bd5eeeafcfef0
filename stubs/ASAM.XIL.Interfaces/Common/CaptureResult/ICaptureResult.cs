// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): capture results, their readers and writers.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;

namespace ASAM.XIL.Interfaces.Testbench.Common.CaptureResult
{
    public interface ICaptureResult
    {
        double CaptureStartTime { get; }
        IList<string> SignalGroupNames { get; }

        IList<string> GetVariableNames(string signalGroupName);
        ISignalGroupValue GetSignalGroupValue(string signalGroupName);
        ISignalValue ExtractSignalValue(string signalGroupName, string variableName);
    }

    public interface ICaptureResultReader
    {
        void Load(out ICaptureResult captureResult);
    }

    public interface ICaptureResultWriter
    {
        void Save(ICaptureResult captureResult);
    }

    public interface ICaptureResultMDFReader : ICaptureResultReader
    {
        string FileName { get; set; }
        string Version { get; }
    }

    public interface ICaptureResultMDFWriter : ICaptureResultWriter
    {
        string FileName { get; set; }
        string Version { get; set; }
        bool Overwrite { get; set; }
    }

    public interface ICaptureResultMemoryWriter : ICaptureResultWriter
    {
        ICaptureResult FetchCaptureResult();
    }
}
