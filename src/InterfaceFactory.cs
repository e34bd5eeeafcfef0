namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    using NationalInstruments.VeriStand;
    using NationalInstruments.VeriStand.ClientAPI;
    using NationalInstruments.VeriStand.ClientAPI.Logging;
    using NationalInstruments.VeriStand.ClientAPI.WaveformStreaming;

    /// <summary>
    /// Interface factory for automation interfaces.
    /// </summary>
    internal class InterfaceFactory
    {
        /// <summary>                
        /// Reference to the used factory 
        /// </summary>
        private ITestFactory factory;

        /// <summary>                
        /// Reference to the used factory 
        /// </summary>
        public ITestFactory FactoryRef
        {
            // Creates the default client factory on first read. A factory assigned before that
            // read replaces it, and assigning null makes the next read create a fresh default.
            get
            {
                if (factory == null)
                {
                    factory = new ClientInterfaceFactory();
                }

                return factory;
            }

            set
            {
                factory = value;
            }
        }

        /// <summary>
        /// Gets the InterfaceFactory instance.
        /// </summary>
        internal static InterfaceFactory TheInstance
        {
            get
            {
                // The CLR type initializer creates this instance exactly once, even when several
                // threads read it first at the same time.
                return SingletonCreator.Instance;
            }
        }

        /// <summary>
        /// Returns a <see cref="NationalInstruments.VeriStand.ClientAPI.IChannelMonitor"/> based on the provided IP address parameter.
        /// </summary>
        /// <param name="gatewayIpAddress">The IP address representing the gateway endpoint used to create the IChannelMonitor interface.</param>
        /// <returns>a fully defined IChannelMonitor interface.</returns>
        internal IChannelMonitor GetChannelMonitor(string gatewayIpAddress)
        {
            // Every accessor forwards to FactoryRef at call time. Swapping FactoryRef affects only
            // interfaces requested afterwards; objects already returned are not replaced.
            return FactoryRef.GetChannelMonitor(gatewayIpAddress);
        }

        /// <summary>
        /// Gets or sets The <see cref="ICalibration2"/>.
        /// </summary>
        internal ICalibration2 GetICalibration2(string gatewayIpAddress)
        {
            return FactoryRef.GetICalibration2(gatewayIpAddress);
        }

        /// <summary>
        /// Gets or sets The <see cref="IChannelFault"/>.
        /// </summary>
        internal IChannelFault GetIChannelFault(string gatewayIpAddress)
        {
            return FactoryRef.GetIChannelFault(gatewayIpAddress);
        }

        /// <summary>
        /// Gets or sets The <see cref="IDataLogging"/>.
        /// </summary>
        internal IDataLogging GetIDataLogging(string gatewayIpAddress)
        {
            return FactoryRef.GetIDataLogging(gatewayIpAddress);
        }

        /// <summary>
        /// Gets or sets The <see cref="IErrorProviding"/>.
        /// </summary>
        internal IErrorProviding GetIErrorProviding(string gatewayIpAddress)
        {
            return FactoryRef.GetIErrorProviding(gatewayIpAddress);
        }

        /// <summary>
        /// Gets or sets The <see cref="IModelManager2"/>.
        /// </summary>
        internal IModelManager2 GetIModelManager2(string gatewayIpAddress)
        {
            return FactoryRef.GetIModelManager2(gatewayIpAddress);
        }

        /// <summary>
        /// Gets or sets The <see cref="IStimulusProfileSession"/>.
        /// </summary>
        internal IStimulusProfileSession GetIStimulusProfileSession(string gatewayIpAddress, string sessionName, SequenceCallInfo[] sequences, string description)
        {
            // This overload takes the gateway address first, while the one below takes the session
            // name first. Both are strings, so swapping the arguments still compiles.
            return FactoryRef.GetIStimulusProfileSession(gatewayIpAddress, sessionName, sequences, description);
        }

        /// <summary>
        /// Gets or sets The <see cref="IStimulusProfileSession"/>.
        /// </summary>
        internal IStimulusProfileSession GetIStimulusProfileSession(string sessionName, string gatewayIpAddress)
        {
            try
            {
                // A VeriStandException yields null rather than an exception, while other exception
                // types still propagate. Callers must therefore handle both a null result and a
                // thrown exception.
                return FactoryRef.GetIStimulusProfileSession(sessionName, gatewayIpAddress);
            }
            catch (VeriStandException)
            {
                return null;
            }
        }

        /// <summary>
        /// Gets or sets The <see cref="IWaveformStreaming"/>.
        /// </summary>
        internal IWaveformStreaming GetIWaveformStreaming(string gatewayIpAddress)
        {
            return FactoryRef.GetIWaveformStreaming(gatewayIpAddress);
        }

        /// <summary>
        /// Gets or sets The <see cref="IWorkspace2"/>.
        /// </summary>
        internal IWorkspace2 GetIWorkspace2(string gatewayIpAddress)
        {
            return FactoryRef.GetIWorkspace2(gatewayIpAddress);
        }

        /// <summary>
        /// Gets or sets The <see cref="IProject"/>.
        /// </summary>
        internal IProject GetIProject(string gatewayIP, string projectPath, string userName, string pwd, out Error projectError)
        {
            // Project errors come back through projectError rather than as exceptions.
            return FactoryRef.GetIProject(gatewayIP, projectPath, userName, pwd, out projectError);
        }

        /// <summary>
        /// Gets the active projects.
        /// </summary>
        internal string[] GetActiveProjects(string gatewayIpAddress)
        {
            return FactoryRef.GetActiveProjects(gatewayIpAddress);
        }

        /// <summary>
        /// Unlike the other members this one is public; it uses whatever FactoryRef holds at call
        /// time.
        /// </summary>
        public void StartGatewayAndProjectServer()
        {
            FactoryRef.StartGatewayAndProjectServer();
        }

        /// <summary>
        /// Singleton Static Creator Class for InterfaceFactory
        /// </summary>
        private class SingletonCreator
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="SingletonCreator"/> class.
            /// </summary>
            private SingletonCreator()
            {
            }

            /// <summary>
            /// Gets the single instance of the <see cref="InterfaceFactory"/> class.
            /// </summary>
            internal static readonly InterfaceFactory Instance = new InterfaceFactory();
        }
    }
}
