// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): capturing of variables and the capturing factory.
using System;
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.Duration;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;

namespace ASAM.XIL.Interfaces.Testbench.Common.Capturing
{
    public interface ICapture : IDisposable
    {
        IPort Port { get; }
        CaptureState State { get; }
        IList<string> Variables { get; set; }
        long Retriggering { get; set; }
        ulong Downsampling { get; set; }
        DurationUnit DurationUnit { get; set; }
        long MinBufferSize { get; set; }
        long StartTriggerCount { get; }
        IWatcher StartTriggerWatcher { get; }
        IWatcher StopTriggerWatcher { get; }
        IDuration StartTriggerDelay { get; }
        IDuration StopTriggerDelay { get; }
        ICaptureResult CaptureResult { get; }

        void SetStartTrigger(IWatcher watcher, IDuration delay);
        void SetStopTrigger(IWatcher watcher, IDuration delay);
        void SetStartTriggerCondition(IWatcher triggerDefinition, double delay = 0);
        void SetStopTriggerCondition(IWatcher triggerDefinition, double delay = 0);
        void TriggerClientEvent(ulong eventId, string description);
        void Start(ICaptureResultWriter writer);
        void Stop();
        ICaptureResult Fetch(bool whenFinished);
        void ClearConfiguration();
    }

    public interface ICapturingFactory
    {
        ICaptureResult CreateCaptureResult();
        ICaptureResultMDFReader CreateCaptureResultMDFReader();
        ICaptureResultMDFReader CreateCaptureResultMDFReaderByFileName(string fileName);
        ICaptureResultMDFWriter CreateCaptureResultMDFWriter();
        ICaptureResultMDFWriter CreateCaptureResultMDFWriterByFileName(string fileName);
        ICaptureResultMemoryWriter CreateCaptureResultMemoryWriter();
        ICaptureResultReader CreateCaptureResultReaderByName(string proprietaryName);
        ICaptureResultWriter CreateCaptureResultWriterByName(string proprietaryName);
    }
}
