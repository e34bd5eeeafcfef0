/*
 * Exposes the VeriStand client interfaces through the ITestFactory contract by forwarding every
 * call to one Factory instance, which the class creates when it is constructed and keeps for its
 * lifetime. Callers pass a gateway address, or a name, to each getter and receive whatever
 * interface the Factory returns, so no connection state is held here. StartGatewayAndProjectServer
 * works apart from the getters: it asks VeriStandServerProcessManager to start the local server
 * only if it is not already running.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    using NationalInstruments.VeriStand.ClientAPI;
    using NationalInstruments.VeriStand.ClientAPI.WaveformStreaming;
    using NationalInstruments.VeriStand.ClientAPI.Logging;
    using NationalInstruments.VeriStand;
    public class ClientInterfaceFactory : ITestFactory
    {
        public IChannelMonitor GetChannelMonitor(string gatewayIpAddress)
        {
            return factory.GetChannelMonitor(gatewayIpAddress);
        }

        public IWaveformStreaming GetIWaveformStreaming(string gatewayIpAddress)
        {
            return factory.GetIWaveformStreaming(gatewayIpAddress);
        }
        
        public IWorkspace2 GetIWorkspace2(string gatewayIpAddress)
        {
            return factory.GetIWorkspace2(gatewayIpAddress);
        }

        public IModelManager2 GetIModelManager2(string gatewayIpAddress)
        {
            return factory.GetIModelManager2(gatewayIpAddress);
        }

        public ICalibration2 GetICalibration2(string gatewayAddress)
        {
            return factory.GetICalibration2(gatewayAddress);
        }

        public IDataLogging GetIDataLogging(string gatewayAddress)
        {
            return factory.GetIDataLogging(gatewayAddress);
        }

        public IChannelFault GetIChannelFault(string gatewayAddress)
        {
            return factory.GetIChannelFault(gatewayAddress);
        }

        public IErrorProviding GetIErrorProviding(string gatewayIpAddress)
        {
            return factory.GetIErrorProviding(gatewayIpAddress);
        }

        /// <summary>
        /// Unlike the other getters, this one takes a name rather than a gateway address.
        /// </summary>
        public IAlarm GetIAlarm(string name)
        {
            return factory.GetIAlarm(name);
        }

        public IStimulusProfileSession GetIStimulusProfileSession(
            string gatewayAddress,
            string sessionName,
            SequenceCallInfo[] sequences,
            string description)
        {
            return factory.GetIStimulusProfileSession(gatewayAddress, sessionName, sequences, description);
        }

        /// <summary>
        /// Argument order differs from the four-parameter overload: the session name comes first
        /// here and the gateway address second, and both are passed on in that order.
        /// </summary>
        public IStimulusProfileSession GetIStimulusProfileSession(string sessionName, string gatewayAddress)
        {
            return factory.GetIStimulusProfileSession(sessionName, gatewayAddress);
        }

        public string[] GetActiveProjects(string gatewayIpAddress)
        {
            return factory.GetActiveProjects(gatewayIpAddress);
        }
        
        public IProject GetIProject(string gatewayIpAddress,
                                    string projectPath,
                                    string username,
                                    string password,
                                    out Error error)
        {
            // The out error from the Factory is handed straight back to the caller; no exception
            // is raised here when it reports a failure.
            return factory.GetIProject(gatewayIpAddress, projectPath, username, password, out error);
        }

        public void StartGatewayAndProjectServer()
        {
            // The options leave the getting-started window visible and ask that the server not be
            // shut down when this process exits.
            VeriStandServerProcessManager.TryStartServerIfNeeded(
                new ServerCreateOptions
                {
                    HideGettingStartedWindow = false,
                    ShutDownServerOnProcessExit = false
                });
        }

        /// <summary>
        /// Created once per instance and shared by every forwarding method above.
        /// </summary>
        private Factory factory = new Factory();
    }
}
