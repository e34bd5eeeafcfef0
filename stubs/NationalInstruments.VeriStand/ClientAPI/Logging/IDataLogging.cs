// Stand-in for NI VeriStand's ClientAPI: the data logging interface of the gateway.
using System;

namespace NationalInstruments.VeriStand.ClientAPI.Logging
{
    public interface IDataLogging
    {
        event EventHandler<DataLoggingSessionStateChangeEventArgs> DataLoggingSessionStateChange;

        event EventHandler<LogFileClosedEventArgs> LogFileClosed;

        event EventHandler<DataLoggingSessionStopEventArgs> DataLoggingSessionStop;

        Error StartDataLoggingSession(string sessionName, DataLoggingSpecification specification);

        Error StopDataLoggingSession(string sessionName, out string[] logFilePaths);
    }
}
