// Stand-in for NI VeriStand's ClientAPI: data logging on the in-process gateway.
using System;

namespace NationalInstruments.VeriStand.ClientAPI.Logging
{
    internal class DataLogging : IDataLogging
    {
        private readonly Gateway _gateway;

        internal DataLogging(Gateway gateway)
        {
            _gateway = gateway;
        }

        public event EventHandler<DataLoggingSessionStateChangeEventArgs> DataLoggingSessionStateChange;

        public event EventHandler<LogFileClosedEventArgs> LogFileClosed;

        public event EventHandler<DataLoggingSessionStopEventArgs> DataLoggingSessionStop;

        public Error StartDataLoggingSession(string sessionName, DataLoggingSpecification specification)
        {
            throw new NotImplementedException();
        }

        public Error StopDataLoggingSession(string sessionName, out string[] logFilePaths)
        {
            throw new NotImplementedException();
        }
    }
}
