// Stand-in for NI VeriStand's ClientAPI: data logging session states and the logging event args.
using System;

namespace NationalInstruments.VeriStand.ClientAPI.Logging
{
    public enum DataLoggingSessionState
    {
        eWAITING_FOR_TRIGGER,
        eLOGGING_IN_PROGRESS,
        eASYNC_ACTION_IN_PROGRESS,
        eLOG_SEGMENT_COMPLETE,
        eLOG_COMPLETE_BUT_TRIGGER_ALLOW_RETRIGGER,
        eLOG_COMPLETE
    }

    public class DataLoggingSessionStateChangeEventArgs : EventArgs
    {
        public string SessionName { get; set; }

        public DataLoggingSessionState State { get; set; }
    }

    public class LogFileClosedEventArgs : EventArgs
    {
        public string SessionName { get; set; }

        public string LogFilePath { get; set; }
    }

    public class DataLoggingSessionStopEventArgs : EventArgs
    {
        public string SessionName { get; set; }
    }
}
