/*
 * Drives a VeriStand project as an error simulation port through a fixed state sequence. Configure
 * starts the project and reaches Initialized, Download turns error sets into real-time sequences
 * inside a stimulus profile session (Downloaded), and Activate runs the sessions (Activated).
 * Deactivate, Unload and Disconnect step back down to Invalid. Deployed and undeployed sessions
 * move between two lists, so a deactivated port can be activated again without rebuilding its
 * sequences. The active error set index comes from a counter channel watcher: Trigger and the core
 * methods poll it, and WaitForTrigger blocks until the watcher callback releases queued wait
 * handles.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Xml.Serialization;

using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.Util;
using ASAM.XIL.Implementation.VeriStand.TestBench.ELNELIOPortConfiguration;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;

using ASAM.XIL.Implementation.Testbench.Common.Error;

using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.Error;


using ASAM.XIL.Interfaces.Testbench.EESPort;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;

using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.ClientAPI;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

using ASAM.XIL.Implementation.VeriStand.TestBench.Properties;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort
{
    /// <summary>
    /// Most public operations first check disposal and the current EESPortState, so a call made out
    /// of order throws an invalid-state exception before VeriStand is touched.
    /// </summary>
    internal class NIVSEESPort : Port, IEESPort
    {
        /// <summary>
        /// Differs from the -1 that Activate writes to the counter channels. GetActiveErrorSet
        /// therefore returns null, and Activate's wait for -1 only passes once the watcher callback
        /// has reported the reset. DeactivateCore later sets the index to -1 directly.
        /// </summary>
        private const int InitialActiveErrorSetIndex = -2;

        /// <summary>
        /// Set by HandleHardwareNotAccessibleError after a failed VeriStand operation. Nothing in
        /// this class clears it, so from then on every method that calls CheckHardwareIsAccessible
        /// throws. Unload, Disconnect and Dispose can still tear the port down.
        /// </summary>
        private bool _hardwareNotAccessible = false;

        private bool _disposed = false;

        /// <summary>
        /// Written only by the counter watcher callback and by DeactivateCore. It is read by
        /// polling loops on other threads, so they see whatever value the callback stored last.
        /// </summary>
        private int _activeErrorSetIndex = InitialActiveErrorSetIndex;

        /// <summary>
        /// Count of error sets already turned into real-time sequences. Sequence building starts at
        /// this index, so Update only builds sets added since the last Download or Update, and
        /// Trigger uses it as the upper bound. Example: 3 sets are downloaded and 2 more are added;
        /// Update builds indices 3 and 4 and then sets this to 5.
        /// </summary>
        private int _numberOfDeployedErrorSets = 0;
        /// <summary>
        /// Wait handles of pending WaitForTrigger calls. The queue is locked on itself because the
        /// watcher callback drains it from another thread.
        /// </summary>
        private Queue<EventWaitHandle> _waitingForTrigger = new Queue<EventWaitHandle>();
        /// <summary>
        /// The Try... methods move sessions between these two lists. Download and Update add to the
        /// deployed list, Deactivate and Unload move undeployed sessions to the second list, and
        /// Activate deploys them again from there.
        /// </summary>
        private List<IStimulusProfileSession> _deployedStimulusProfileSessions = new List<IStimulusProfileSession>();
        private List<IStimulusProfileSession> _undeployedStimulusProfileSessions = new List<IStimulusProfileSession>();
        private VeriStandConfiguration? _veriStandConfiguration = null;
        /// <summary>
        /// The trigger dictionaries are keyed by the controller (target) that a channel belongs to,
        /// so each controller has at most one trigger of each type. Sequence building looks them up
        /// per controller.
        /// </summary>
        private Dictionary<string, HWTriggerChannelType> _hardwareTriggerChannels = new Dictionary<string, HWTriggerChannelType>();
        private Dictionary<string, SWTriggerChannelType> _softwareTriggerChannels = new Dictionary<string, SWTriggerChannelType>();
        private Dictionary<string, ManualTriggerChannelType> _manualTriggerChannels = new Dictionary<string, ManualTriggerChannelType>();

        /// <summary>
        /// Counter channel path of the first controller returned by GatewayBindingManager. Only
        /// this one is watched, although Activate and DeactivateCore reset the counters of all
        /// controllers.
        /// </summary>
        private string _counterChannel = string.Empty;

        /// <summary>
        /// Exists only between a successful Activate and DeactivateCore, and feeds
        /// CounterChannelValueChangeCallback.
        /// </summary>
        private ChannelValueWatcher _counterChannelValueWatcher;

        /// <summary>
        /// Starts in Invalid with no configuration, so Configure is the first state-changing call
        /// that can succeed.
        /// </summary>
        internal NIVSEESPort(string name)
        {
            Name = name;

            Configuration = null;

            State = EESPortState.Invalid;

            ErrorConfiguration = null;

            GatewayBindingManager = null;
        }

        public IList<IEESSignalInfo> SignalInfos => throw new NotImplementedException();

        public IList<IEESPotentialInfo> PotentialInfos => throw new NotImplementedException();

        public IEESPortConfig Configuration
        {
            get
            {
                // Each get returns a new wrapper around the same stored VeriStandConfiguration. It
                // returns null before Configure and after Disconnect.
                return _veriStandConfiguration == null ? null : new NIVSEESPortConfig() { VendorSpecificConfiguration = _veriStandConfiguration };
            }
            private set
            {
                if (value == null)
                {
                    _veriStandConfiguration = null;
                }
                else
                {
                    // A vendor configuration of any other type is stored as null, the same as
                    // passing null.
                    _veriStandConfiguration = value.VendorSpecificConfiguration as VeriStandConfiguration;
                }
            }
        }

        public EESPortState State { get; private set; }

        public IErrorConfiguration ErrorConfiguration { get; private set; }
        internal GatewayBindingManager GatewayBindingManager { get; private set; }


        /// <summary>
        /// Method to configure the port.
        /// </summary>
        /// <param name="config">New configuration.</param>
        public void Configure(IEESPortConfig config)
        {
            CheckDisposed();
            // Only an unconfigured port can be configured. Disconnect returns the state to
            // Invalid, so the port can then be configured again.
            CheckEESPortState(EESPortState.Invalid);

            if (config == null)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_PORT_CONFIGURATION_FAILED(new ArgumentNullException(nameof(config)));
            }

            // Only VeriStand vendor configurations are accepted; anything else fails with
            // ConfigurationNotCorrect before VeriStand is started.
            VeriStandConfiguration? vsConfig = config.VendorSpecificConfiguration as VeriStandConfiguration;
            if (vsConfig == null)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_PORT_CONFIGURATION_FAILED(ErrorCode.ConfigurationNotCorrect, Resources.InputParamEESPortConfig);
            }
            ELNELIOProjectUtils.TryStartVeriStand();
            // The UI flags start empty and are OR-ed together, so both the workspace and the
            // screen can be requested at once.
            ELNELIOProjectUtils.UIMode options = ELNELIOProjectUtils.UIMode.EShowNone;

            if (vsConfig.ShowWorkspace)
            {
                options |= ELNELIOProjectUtils.UIMode.EShowWorkspace;
            }

            if (vsConfig.ShowVeriStandScreen)
            {
                options |= ELNELIOProjectUtils.UIMode.EShowUIManager;
            }

            // The project must be running before the gateway binding manager is created from its
            // gateway address. A VeriStand error here aborts configuration before the manager
            // exists.
            NationalInstruments.VeriStand.Error error = ELNELIOProjectUtils.RunProject(vsConfig.ProjectFilePath, options);
            if (error.IsError)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_PORT_CONFIGURATION_FAILED(error.Code, error.ResolvedErrorMessage);
            }

            GatewayBindingManager? gatewayBindingManager;
            try
            {
                string gatewayIpAddress = ELNELIOProjectUtils.GetGatewayIpAddress(vsConfig.ProjectFilePath);
                gatewayBindingManager = new GatewayBindingManager(gatewayIpAddress, vsConfig);

                // The inner catch disposes the new manager before rethrowing, so the binding is
                // released. The outer catch then wraps any exception as a configuration failure.
                try
                {
                    VeriStandConfigurationUtils.ValidateEESPortTriggerChannels(vsConfig.HWTriggerChannelList, gatewayBindingManager.SystemDefinition);
                    VeriStandConfigurationUtils.ValidateEESPortTriggerChannels(vsConfig.SWTriggerChannelList, gatewayBindingManager.SystemDefinition);

                    // Creates one manual trigger channel per controller, its path built from the
                    // template and the controller name.
                    _manualTriggerChannels = gatewayBindingManager.GetAllControllerNames().ToDictionary(controller => controller, controller => new ManualTriggerChannelType(string.Format(EESPortUtils.ManualTriggerChannelTemplate, controller)));

                    // ToDictionary throws on a duplicate key. Two hardware triggers whose channels
                    // resolve to the same controller target therefore fail configuration, and the
                    // same holds for software triggers below.
                    _hardwareTriggerChannels = vsConfig.HWTriggerChannelList.ToDictionary(trigger => gatewayBindingManager.GetChannelData(trigger.ChannelPath).Target, trigger => trigger);

                    _softwareTriggerChannels = vsConfig.SWTriggerChannelList.ToDictionary(trigger => gatewayBindingManager.GetChannelData(trigger.ChannelPath).Target, trigger => trigger);
                }
                catch
                {
                    gatewayBindingManager.Dispose();
                    throw;
                }
            }
            catch (Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_PORT_CONFIGURATION_FAILED(ex);
            }
            // The stored configuration, the manager and the Initialized state are set only after
            // every step above has succeeded, so a failed Configure leaves the port Invalid.
            _veriStandConfiguration = vsConfig;
            this.GatewayBindingManager = gatewayBindingManager;
            // determine the name of the counter channel
            _counterChannel = string.Format(EESPortUtils.CounterChannelTemplate, this.GatewayBindingManager.GetAllControllerNames().First());
            // switch to the correct state
            State = EESPortState.Initialized;
        }

        /// <summary>
        /// Load the specified port configuration from the specified XML file.
        /// </summary>
        /// <param name="filepath">Filepath referencing a XML file that contains an EESPortConfig serialized in XML by "Serializer.Serialize()"</param>
        /// <returns></returns>
        public IEESPortConfig LoadConfiguration(string filepath)
        {
            // This method has no state check and no disposed check. Only a VeriStandException from
            // reading the file becomes an invalid-setting exception; other exceptions propagate
            // unchanged.
            if (filepath == null)
            {
                throw new ArgumentNullException(nameof(filepath));
            }

            // File validation runs before parsing and outside the catch below, so its exceptions
            // are not wrapped.
            VeriStandConfigurationUtils.ValidateConfigurationFile(filepath);

            NIVSEESPortConfig config;
            try
            {
                VeriStandConfiguration vsConfig = new VeriStandConfiguration(filepath);
                config = new NIVSEESPortConfig()
                {
                    VendorSpecificConfiguration = vsConfig
                };
            }
            catch (VeriStandException ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_INVALID_PORT_SETTING(ex);
            }

            return config;
        }

        /// <summary>
        /// This method downloads the error set configuration in the task that executes the fault injection.
        /// </summary>
        public void Download()
        {
            CheckDisposed();
            CheckEESPortState(EESPortState.Initialized);
            // Fails at once if an earlier operation marked the hardware as not accessible.
            CheckHardwareIsAccessible();

            // SetErrorConfiguration must have been called in Initialized state first.
            if (ErrorConfiguration == null)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(new VeriStandException(ErrorCode.ConfigurationNotCorrect), Resources.ErrorConfigIsNull);
            }

            // Builds sequences only for sets from _numberOfDeployedErrorSets onward. That count is
            // 0 after Configure or Unload, so a first Download covers every error set.
            NationalInstruments.VeriStand.Error error = CreateRealTimeSequencesForUndeployedErrorSets(out Dictionary<string, RealTimeSequence> sequenceDictionary);
            if (error.IsError)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(new VeriStandException(error), error.ResolvedErrorMessage, error.Code, error.Message);
            }

            // Deployed without auto start, so the session runs only once Activate calls Run. A
            // failure throws through HandleHardwareNotAccessibleError, which leaves the count and
            // the state below unchanged.
            error = DeployRealTimeSequences(sequenceDictionary, false);
            if (error.IsError)
            {
                HandleHardwareNotAccessibleError(null, error);
            }

            // Recorded after deployment, so Update knows where new sets begin and Trigger knows
            // how many indices exist.
            _numberOfDeployedErrorSets = (int)ErrorConfiguration.Count;
            INIVSErrorConfiguration? vsErrorConfiguration = ErrorConfiguration as INIVSErrorConfiguration;
            if (vsErrorConfiguration != null)
            {
                // Lets a VeriStand-aware error configuration react to being downloaded to this
                // port.
                vsErrorConfiguration.OnDownload(this);
            }
            State = EESPortState.Downloaded;
        }


        /// <summary>
        /// This method returns the current active error set on the port
        /// </summary>
        /// <returns>an instance of an IErrorSet that describes the current error set or null if no error set is active</returns>
        public IErrorSet? GetActiveErrorSet()
        {
            CheckDisposed();

            CheckHardwareIsAccessible();

            // The field is copied once because the watcher callback can change it between the
            // range check and the lookup. With no state check, this works in any state until
            // disposal. Example: -2 before the first activation, -1 after a reset, and 3 with 3
            // sets deployed all give null.
            int index = _activeErrorSetIndex;
            if (index >= 0 && index < _numberOfDeployedErrorSets)
            {
                return ErrorConfiguration.ErrorSets[index];
            }

            return null;
        }

        /// <summary>
        /// This method sets a new configuration for the port.
        /// </summary>
        /// <param name="configuration">A new error configuration that is used by the port when downloading the configuration</param>
        public void SetErrorConfiguration(IErrorConfiguration configuration)
        {
            CheckDisposed();
            CheckEESPortState(EESPortState.Initialized);

            // Only stores the reference; nothing is deployed until Download. The call is rejected
            // once the port is Downloaded or Activated.
            if (configuration != null)
            {
                ErrorConfiguration = configuration;
                return;
            }

            throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL(nameof(configuration));
        }

        /// <summary>
        /// This Method activates the port – the stimulus profile session for the error sets is started.
        /// This operation can only be performed if the configuration has been downloaded. In contemporary VeriStand, it is necessary to stop a running stimulus profiler containing an EES profiler prior to downloading.
        /// </summary>
        public void Activate()
        {
            CheckDisposed();
            CheckEESPortState(EESPortState.Downloaded);
            CheckHardwareIsAccessible();

            // The watcher on the first controller's counter is subscribed before the reset below,
            // so the change to -1 reaches CounterChannelValueChangeCallback.
            _counterChannelValueWatcher = GatewayBindingManager.CreateChannelValueWatcher(_counterChannel);
            _counterChannelValueWatcher.ChannelValueChangeEventHandler += CounterChannelValueChangeCallback;

            // reset counter channels to initial value
            string[] counterChannelNames = this.GatewayBindingManager.GetAllControllerNames().Select(c => String.Format(EESPortUtils.CounterChannelTemplate, c)).ToArray();
            // -1 means no error set is active. Every controller's counter is reset, not only the
            // watched one.
            double[] counterChannelValues = Enumerable.Repeat(-1.0, counterChannelNames.Length).ToArray();

            NationalInstruments.VeriStand.Error error = this.GatewayBindingManager.SetMultipleChannelValues(counterChannelNames, counterChannelValues);

            // Waits up to about 10 seconds for the watched counter to report -1; a timeout is
            // treated as a configuration error.
            if (!error.IsError && !WaitForErrorSetIndexValue(-1))
            {
                error = ErrorCode.ConfigurationNotCorrect;
            }

            Exception? deploymentException = null;
            if (!error.IsError)
            {
                // Sessions undeployed by a previous Deactivate are deployed again first. On the
                // first activation the undeployed list is empty, so only the sessions from
                // Download and Update are run.
                error = TryDeployStimulusProfileSessions(out deploymentException);
                if (!error.IsError)
                {
                    error = TryRunDeployedStimulusProfileSessions(out deploymentException);
                }
            }

            // On failure the watcher is detached and disposed before
            // HandleHardwareNotAccessibleError throws. The port stays Downloaded with no watcher,
            // matching what DeactivateCore leaves.
            if (error.IsError)
            {
                _counterChannelValueWatcher.ChannelValueChangeEventHandler -= CounterChannelValueChangeCallback;
                _counterChannelValueWatcher.Dispose();
                _counterChannelValueWatcher = null;
                HandleHardwareNotAccessibleError(deploymentException, error);
            }

            State = EESPortState.Activated;
        }

        /// <summary>
        /// This Method deactivates the port – the stimulus profile session is stopped
        /// </summary>
        public void Deactivate()
        {
            CheckDisposed();
            CheckEESPortState(EESPortState.Activated);
            CheckHardwareIsAccessible();

            // Does the same work as the Dispose path, except that errors are thrown.
            DeactivateCore();
        }


        /// <summary>
        /// This method triggers the execution of the deployed stimulus profile session.
        /// Node to User: Either this method or WaitForTrigger() should be implemented.
        /// For software triggers executed from the test bench, you are required to call the trigger method,
        /// while WaitForTrigger() will throw an exception with the error code eEES_TRIGGER_NOT_IMPLEMENTED.
        /// A filled or extended implementer might split the error handling of the two methods
        /// per triggertype given by the error set.
        /// </summary>
        public void Trigger()
        {
            CheckDisposed();
            CheckEESPortState(EESPortState.Activated);
            CheckHardwareIsAccessible();

            // Triggers advance one error set at a time from the active index. Example: right after
            // Activate the index is -1, so the first Trigger targets set 0. With 3 deployed sets,
            // the fourth Trigger finds 3 >= 3 and throws.
            int nextErrorSetIndex = _activeErrorSetIndex + 1;
            if (nextErrorSetIndex >= _numberOfDeployedErrorSets)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, Properties.Resources.TriggerOutOfBounds);
            }

            // Only an error set with a MANUAL trigger type can be started from here; sets with
            // other trigger types are rejected.
            if (nextErrorSetIndex >= ErrorConfiguration.Count || ErrorConfiguration.ErrorSets[nextErrorSetIndex].TriggerType != TriggerType.MANUAL)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, Properties.Resources.UnexpectedTriggerType);
            }

            // Writes 1.0 to every controller's manual trigger channel in one call. These channels
            // are created with AutoReset set, and nothing here writes them back.
            IEnumerable<double> manualTriggerChannelValues = Enumerable.Repeat(1.0, _manualTriggerChannels.Count);

            NationalInstruments.VeriStand.Error error = this.GatewayBindingManager.SetMultipleChannelValues(_manualTriggerChannels.Values.Select(trigger => trigger.ChannelPath).ToArray(), manualTriggerChannelValues.ToArray());

            // The trigger only counts as done once the watched counter reports the target index,
            // within about 10 seconds.
            if (!error.IsError && !WaitForErrorSetIndexValue(nextErrorSetIndex))
            {
                error = ErrorCode.ConfigurationNotCorrect;
            }

            if (error.IsError)
            {
                HandleHardwareNotAccessibleError(null, error);
            }
        }

        /// <summary>
        /// This method is waiting for an event from the port that triggers the execution of the stimulus profile session.
        /// Node to User: Either this method or Trigger() should be implemented. For HW triggers,
        /// you are required to implement WaitForTrigger(), while Trigger() will throw the exception
        /// with error code eEES_TRIGGER_NOT_ALLOWED. See also the discussion to the Trigger() method.
        /// </summary>
        /// <param name="timeout">The maximum timeout in [ms] that the port will wait until the call to WaitForTrigger() ends with an error</param>
        public void WaitForTrigger(Int64 timeout)
        {
            CheckDisposed();
            CheckEESPortState(EESPortState.Activated);
            CheckHardwareIsAccessible();

            // 0 is accepted. The wait then returns almost at once with a timeout unless a trigger
            // arrives between registration and the wait.
            if (timeout < 0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE(nameof(timeout), "0 … infinity");
            }

            using (ManualResetEvent eventWaitHandle = new ManualResetEvent(false))
            {
                // The handle is queued before waiting, and NotifyTriggerEvent sets it when the
                // counter next reports an index of 0 or more. A trigger that happened before this
                // call is therefore not seen.
                RegisterForTriggerEvent(eventWaitHandle);
                // On timeout the handle stays queued after the using block disposes it.
                // NotifyTriggerEvent later catches the exception raised by setting it.
                if (!eventWaitHandle.WaitOne((int)timeout))
                {
                    throw NIVSEESPortExceptionFactory.Create_eEES_TIMEOUT_OCCURED();
                }
            }
        }

        /// <summary>
        /// This method is used to re-deploy the stimulus profile session with the error sets in the port.
        /// It is used to update the error configuration that has been changed prior to calling Update().
        /// This operation can only be performed if the port is either idle (after Unload()), in activated state
        /// (deployed and running) (after Activate()). An exception will be thrown otherwise.
        /// The result of the operation should be that the port is - either in "Downloaded" state in case
        /// the port was idle seen from the stimulus profile session operations - or either in Activated state,
        /// in case the port was already running when Update was called.
        /// </summary>
        public void Update()
        {
            CheckDisposed();
            // Allowed in both Downloaded and Activated; the state itself is left unchanged.
            CheckEESPortState(new EESPortState[] { EESPortState.Activated, EESPortState.Downloaded });
            CheckHardwareIsAccessible();

            // Only error sets added after the last Download or Update get sequences. If none were
            // added, the dictionary is empty and a session with no sequence calls is still created
            // and deployed.
            NationalInstruments.VeriStand.Error error = CreateRealTimeSequencesForUndeployedErrorSets(out Dictionary<string, RealTimeSequence> sequenceDictionary);
            if (error.IsError)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(new VeriStandException(error), error.ResolvedErrorMessage, error.Code, error.Message);
            }

            // When the port is running, the new session starts at once through auto start;
            // otherwise it waits for Activate.
            error = DeployRealTimeSequences(sequenceDictionary, State == EESPortState.Activated);
            if (error.IsError)
            {
                HandleHardwareNotAccessibleError(null, error);
            }

            _numberOfDeployedErrorSets = (int)ErrorConfiguration.Count;
            INIVSErrorConfiguration? vsErrorConfiguration = ErrorConfiguration as INIVSErrorConfiguration;
            if (vsErrorConfiguration != null)
            {
                vsErrorConfiguration.OnUpdate(this);
            }

        }


        /// <summary>
        /// This method sets the port in idle mode – the active configuration will be deleted.
        /// </summary>
        public void Unload()
        {
            CheckDisposed();
            // Allowed only from Downloaded, so an activated port must be deactivated first. The
            // hardware flag is not checked, so a port can be unloaded after a hardware failure.
            CheckEESPortState(EESPortState.Downloaded);

            UnloadCore();
        }

        public override void Dispose()
        {
            if (_disposed)
            {
                return;
            }

            // Steps down one state per pass while ignoring errors. Example: an activated port runs
            // DeactivateCore, UnloadCore and DisconnectCore in that order, reaching Invalid.
            while (State != EESPortState.Invalid)
            {
                switch (State)
                {
                    case EESPortState.Activated:
                        DeactivateCore(ignoreException: true);
                        break;
                    case EESPortState.Initialized:
                        DisconnectCore(ignoreException: true);
                        break;
                    case EESPortState.Downloaded:
                        UnloadCore(ignoreException: true);
                        break;
                }
            }

            // From here every method that calls CheckDisposed throws ObjectDisposedException, and
            // a second Dispose returns at the check above.
            _disposed = true;
            _deployedStimulusProfileSessions = null!;
            _undeployedStimulusProfileSessions = null!;
            ErrorConfiguration = null;
            if (_waitingForTrigger != null)
            {
                // Pending waiters are dropped without being set, so a WaitForTrigger still blocked
                // here runs until its own timeout.
                _waitingForTrigger.Clear();
                _waitingForTrigger = null!;
            }
        }

        public override void Disconnect()
        {
            CheckDisposed();
            // Allowed only from Initialized, so a downloaded or activated port must be unloaded
            // first.
            CheckEESPortState(EESPortState.Initialized);
            DisconnectCore();
        }


        #region Core-methods for Dispose (ignoring errors) and regular API method
        private void UnloadCore(bool ignoreException = false)
        {
            // The error configuration is notified first, then the sessions are undeployed. With
            // ignoreException, an exception from the callback is swallowed so teardown continues.
            try
            {
                // Remove reference to downloaded configuration
                if (ErrorConfiguration is INIVSErrorConfiguration vsErrorConfiguration)
                {
                    vsErrorConfiguration.OnUnload(this);
                }
            }
            catch
            {
                if (!ignoreException)
                {
                    throw;
                }
            }

            Exception? undeploymentException = default;
            // Successfully undeployed sessions move to the undeployed list. That list is cleared
            // just below, so they are dropped rather than kept for a later Activate.
            NationalInstruments.VeriStand.Error error = TryUndeployStimulusProfileSessions(out undeploymentException);
            if (error.IsError)
            {
                HandleHardwareNotAccessibleError(undeploymentException, error, ignoreException);
            }

            _undeployedStimulusProfileSessions.Clear();
            // Resetting the count to 0 makes the next Download rebuild sequences for every error
            // set; the error configuration itself is kept.
            _numberOfDeployedErrorSets = 0;
            State = EESPortState.Initialized;
        }

        private void DeactivateCore(bool ignoreException = false)
        {
            NationalInstruments.VeriStand.Error error = NationalInstruments.VeriStand.Error.NoError;
            Exception? undeploymentException = null;

            // Undeploys the sessions and moves the successful ones to the undeployed list, so a
            // later Activate can deploy them again.
            error = TryUndeployStimulusProfileSessions(out undeploymentException);
            if (error.IsError)
            {
                HandleHardwareNotAccessibleError(undeploymentException, error, ignoreException);
            }

            // reset counter channels
            string[] counterChannelNames = this.GatewayBindingManager.GetAllControllerNames().Select(c => String.Format(EESPortUtils.CounterChannelTemplate, c)).ToArray();
            // Every controller's counter goes back to -1, the value meaning no active error set.
            double[] counterChannelValues = Enumerable.Repeat(-1.0, counterChannelNames.Length).ToArray();

            error = GatewayBindingManager.SetMultipleChannelValues(counterChannelNames, counterChannelValues);

            if (error.IsError)
            {
                HandleHardwareNotAccessibleError(undeploymentException, error, ignoreException);
            }

            // Waits for the watcher to report -1 before the watcher is removed below, since after
            // that no callback updates the index.
            if (!WaitForErrorSetIndexValue(-1))
            {
                error = ErrorCode.ConfigurationNotCorrect;
            }

            // The watcher is removed even when errors were ignored, so Dispose can carry on to the
            // next state.
            _counterChannelValueWatcher.ChannelValueChangeEventHandler -= CounterChannelValueChangeCallback;
            _counterChannelValueWatcher.Dispose();
            _counterChannelValueWatcher = null;

            if (error.IsError)
            {
                HandleHardwareNotAccessibleError(undeploymentException, error, ignoreException);
            }

            // Set directly, so GetActiveErrorSet returns null and a later Activate finds the index
            // already at -1.
            _activeErrorSetIndex = -1;
            State = EESPortState.Downloaded;
        }

        private void DisconnectCore(bool ignoreException = false)
        {
            // The gateway binding is released before the project is undeployed.
            GatewayBindingManager.Dispose();
            GatewayBindingManager = null;
            try
            {
                // The configuration flag decides whether the VeriStand project is undeployed; with
                // ignoreException, a failure here does not stop the reset below.
                UndeployVeriStandProjectIfNeeded(_veriStandConfiguration.UndeployVeriStandProjectOnDisconnect);
            }
            catch
            {
                if (!ignoreException)
                {
                    throw;
                }
            }
            // Clearing the configuration and the trigger channels returns the port to its
            // constructed state, so Configure can run again. The counter channel name is left as
            // is and is replaced by the next Configure.
            _veriStandConfiguration = null;
            _hardwareTriggerChannels.Clear();
            _softwareTriggerChannels.Clear();
            _manualTriggerChannels.Clear();
            ErrorConfiguration = null;
            State = EESPortState.Invalid;
        }
        #endregion

        #region Wait for active error set index
        private bool WaitForErrorSetIndexValue(int value, int timeout = 10000)
        {
            // Polls every 100 ms. Example: with the default 10000 the loop sleeps at most 101
            // times, about 10.1 s, and returns false once timeout reaches -100. If the value
            // already matches, it returns true without sleeping, unless timeout was negative.
            while (_activeErrorSetIndex != value && timeout >= 0)
            {
                Thread.Sleep(100);
                timeout -= 100;
            }

            return timeout >= 0;
        }
        #endregion

        #region Propagation of errors for hardware disconects
        /*
        * All methods that communicate with VeriStand that don't return a code on error
        * use this methods to propagate errors that are usually cause by hardware
        * disconections or other unrecoverable errors.
        * 
        * Any exceptions are also propagated to the user in the HandleHardwareNotAccessibleError( ... )
        * function
        */
        private void CheckHardwareIsAccessible([CallerMemberName] string operation = "")
        {
            // CallerMemberName puts the calling public method's name into the exception.
            if (this._hardwareNotAccessible)
            {
                throw NIVSEESPortExceptionFactory.Create_eEES_HARDWARE_NOT_ACCESSIBLE(operation);
            }
        }
        #endregion

        #region Utility methods and others
        private void CheckDisposed()
        {
            if (_disposed)
            {
                throw new ObjectDisposedException(Name);
            }
        }

        private void CheckEESPortState(params EESPortState[] allowedStates)
        {
            // Accepts one or more allowed states; Update passes two.
            if (!Array.Exists(allowedStates, p => p == State))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_STATE();
            }
        }

        private void HandleHardwareNotAccessibleError(Exception? innerException, NationalInstruments.VeriStand.Error error, bool ignoreException = false, [CallerMemberName] string operation = "")
        {
            // The flag is set even when ignoreException suppresses the throw, so a failure during
            // Dispose is still recorded. operation names the direct caller, which is the core
            // method when called from UnloadCore or DeactivateCore.
            _hardwareNotAccessible = true;
            if (!ignoreException)
            {
                throw NIVSEESPortExceptionFactory.Create_eEES_HARDWARE_NOT_ACCESSIBLE(innerException, operation, error.Code, error.ResolvedErrorMessage);
            }
        }

        private NationalInstruments.VeriStand.Error DeployRealTimeSequences(Dictionary<string, RealTimeSequence> sequenceDictionary, bool auto_start)
        {
            // create sequenceCalls for all new errorsets
            SequenceCallInfo[] sequenceCallInfos = new SequenceCallInfo[sequenceDictionary.Count];
            int index = 0;
            foreach (KeyValuePair<string, RealTimeSequence> sequence in sequenceDictionary)
            {
                // Each dictionary entry becomes one sequence call, named by its key and taking no
                // parameter assignments.
                sequenceCallInfos[index] = new SequenceCallInfo(sequence.Value.FilePath, sequence.Key, new SequenceParameterAssignmentInfo[0], false, -1.0);
                index++;
            }

            // All new sequences share one session named by a fresh GUID, so every Download or
            // Update adds a separate session.
            IStimulusProfileSession stimulusProfileSession = GatewayBindingManager.CreateStimulusProfileSession(Guid.NewGuid().ToString(), sequenceCallInfos);
            // Only a session that deployed without error is tracked; a failed one is kept in
            // neither list.
            stimulusProfileSession.Deploy(auto_start, out _, out NationalInstruments.VeriStand.Error error);

            if (!error.IsError)
            {
                _deployedStimulusProfileSessions.Add(stimulusProfileSession);
            }

            return error;
        }

        private NationalInstruments.VeriStand.Error CreateRealTimeSequencesForUndeployedErrorSets(out Dictionary<string, RealTimeSequence> sequenceDictionary)
        {
            sequenceDictionary = new Dictionary<string, RealTimeSequence>();
            NationalInstruments.VeriStand.Error error;
            bool first_error_set = true;
            // Walks only the error sets not yet deployed. Example: with 2 deployed and 5 in the
            // configuration, it processes indices 2, 3 and 4.
            for (int vsErrorSetIndex = _numberOfDeployedErrorSets; vsErrorSetIndex < ErrorConfiguration.Count; vsErrorSetIndex++)
            {
                IErrorSet vsErrorSet = ErrorConfiguration.ErrorSets[vsErrorSetIndex];
                error = GatewayBindingManager.GetChannelNamesAndValuesFromErrors(vsErrorSet, out string[] channelNames, out double[] channelValues);
                if (error.IsError)
                {
                    return error;
                }

                IList<Tuple<MAPortVariableInfo, double>>? channelInfosAndValues = null;
                try
                {
                    // Resolves each channel name to its variable info. A lookup failure returns
                    // the VeriStand error instead of throwing.
                    channelInfosAndValues = channelNames.Zip(channelValues, (chName, chValue) => new Tuple<MAPortVariableInfo, double>(GatewayBindingManager.GetChannelData(chName), chValue)).ToList();
                }
                catch (VeriStandException ex)
                {
                    return new NationalInstruments.VeriStand.Error(ex);
                }

                // Groups the error channels by target, so each controller gets only its own
                // channels.
                List<IGrouping<string, Tuple<MAPortVariableInfo, double>>>? channelInfoGroups = channelInfosAndValues.GroupBy(channelDataAndValue => channelDataAndValue.Item1.Target).ToList();

                // rtSeq generation for each controller
                foreach (string controllerName in GatewayBindingManager.GetAllControllerNames())
                {
                    // A controller without channels in this set gets a null group but is still
                    // passed on, so every controller receives sequence code for every error set.
                    IGrouping<string, Tuple<MAPortVariableInfo, double>>? targetGroup = channelInfoGroups.FirstOrDefault(item => item.Key == controllerName);

                    TriggerChannelBase? trigger;
                    // The error set's trigger type picks the per-controller trigger. A controller
                    // missing that trigger, or an unknown type, fails the whole build with
                    // ConfigurationNotCorrect.
                    switch (vsErrorSet.TriggerType)
                    {
                        case TriggerType.MANUAL:
                            if (!_manualTriggerChannels.TryGetValue(controllerName, out ManualTriggerChannelType manualTrigger))
                            {
                                return new NationalInstruments.VeriStand.Error(ErrorCode.ConfigurationNotCorrect);
                            }
                            trigger = manualTrigger;
                            break;
                        case TriggerType.HARDWARE:
                            if (!_hardwareTriggerChannels.TryGetValue(controllerName, out HWTriggerChannelType hwTrigger))
                            {
                                return new NationalInstruments.VeriStand.Error(ErrorCode.ConfigurationNotCorrect);
                            }
                            trigger = hwTrigger;
                            break;
                        case TriggerType.SOFTWARE:
                            if (!_softwareTriggerChannels.TryGetValue(controllerName, out SWTriggerChannelType swTrigger))
                            {
                                return new NationalInstruments.VeriStand.Error(ErrorCode.ConfigurationNotCorrect);
                            }
                            trigger = swTrigger;
                            break;
                        default:
                            return new NationalInstruments.VeriStand.Error(ErrorCode.ConfigurationNotCorrect);
                    }
                    // Only the first set built in this call passes its real index; later sets pass
                    // 0. Example: building sets 2, 3 and 4 passes 2, 0 and 0.
                    error = EESPortUtils.AddRtSeqCodeForErrorSetOnTarget(controllerName, targetGroup, first_error_set ? vsErrorSetIndex : 0, trigger, sequenceDictionary);
                    if (error.IsError)
                    {
                        return error;
                    }

                }
                first_error_set = false;
            }
            return NationalInstruments.VeriStand.Error.NoError;
        }

        private void RegisterForTriggerEvent(EventWaitHandle eventWaitHandle)
        {
            lock (_waitingForTrigger)
            {
                _waitingForTrigger.Enqueue(eventWaitHandle);
            }
        }

        private void NotifyTriggerEvent()
        {
            lock (_waitingForTrigger)
            {
                // Drains the whole queue, so one index change releases every waiting
                // WaitForTrigger call. The empty catch covers handles already disposed by
                // timed-out waiters.
                while (_waitingForTrigger.Count > 0)
                {
                    EventWaitHandle eventWaitHandle = _waitingForTrigger.Dequeue();
                    try
                    {
                        eventWaitHandle.Set();
                    }
                    catch
                    {

                    }
                }
            }
        }

        private void CounterChannelValueChangeCallback(object? sender, ChannelValueChangeEventArgs channelValueChangeEventArgs)
        {
            // The counter value is truncated to an int index. Only indices of 0 or more wake
            // waiters, so the -1 reset does not count as a trigger.
            _activeErrorSetIndex = (int)channelValueChangeEventArgs.NewValue.ToDouble();

            if (_activeErrorSetIndex >= 0)
            {
                NotifyTriggerEvent();
            }
        }

        /*
        * The functions TryUndeployStimulusProfileSessions, TryDeployStimulusProfileSessions
        * and TryRunDeployedStimulusProfileSessions all do the same task.
        * 
        * They only differ in the called StimulusProfileSession.<Stage> function they call
        * and the way they adjust the settings of the List<IStimulusProfileSessions> lists
        * they are operating on.
        * 
        * The main loop will catch any exceptions that are thrown.
        */

        private NationalInstruments.VeriStand.Error TryUndeployStimulusProfileSessions(out Exception? exception)
        {
            NationalInstruments.VeriStand.Error result = NationalInstruments.VeriStand.Error.NoError;
            Exception? tmpException = null;
            // RemoveAll visits every session even after a failure. Failing sessions stay in the
            // deployed list, result keeps the last error, and exception keeps the last exception
            // thrown.
            _deployedStimulusProfileSessions.RemoveAll(stimulusProfileSession =>
            {
                try
                {
                    stimulusProfileSession.Undeploy(out NationalInstruments.VeriStand.Error error);
                    if (error.IsError)
                    {
                        result = error;
                        return false;
                    }
                    _undeployedStimulusProfileSessions.Add(stimulusProfileSession);
                    return true;
                }
                catch (Exception ex)
                {
                    tmpException = ex;
                    result = ErrorCode.ConfigurationNotCorrect;
                    return false;
                }
            });
            exception = tmpException;
            return result;
        }

        private NationalInstruments.VeriStand.Error TryDeployStimulusProfileSessions(out Exception? exception)
        {
            NationalInstruments.VeriStand.Error result = NationalInstruments.VeriStand.Error.NoError;
            Exception? tmpException = null;
            // Mirrors undeployment: successfully deployed sessions leave the undeployed list for
            // the deployed one, without auto start.
            _undeployedStimulusProfileSessions.RemoveAll(stimulusProfileSession =>
            {
                try
                {
                    stimulusProfileSession.Deploy(false, out _, out NationalInstruments.VeriStand.Error error);
                    if (error.IsError)
                    {
                        result = error;
                        return false;
                    }
                    _deployedStimulusProfileSessions.Add(stimulusProfileSession);
                    return true;
                }
                catch (Exception ex)
                {
                    result = ErrorCode.ConfigurationNotCorrect;
                    tmpException = ex;
                    return false;
                }
            });
            exception = tmpException;
            return result;
        }

        private NationalInstruments.VeriStand.Error TryRunDeployedStimulusProfileSessions(out Exception? exception)
        {
            NationalInstruments.VeriStand.Error result = NationalInstruments.VeriStand.Error.NoError;
            Exception? tmpException = null;
            // Unlike the two methods above, this stops at the first session that fails, so later
            // sessions are not run.
            foreach (IStimulusProfileSession stimulusProfileSession in _deployedStimulusProfileSessions)
            {
                try
                {
                    stimulusProfileSession.Run(out NationalInstruments.VeriStand.Error error);
                    if (error.IsError)
                    {
                        result = error;
                        break;
                    }
                }
                catch (Exception ex)
                {
                    result = ErrorCode.ConfigurationNotCorrect;
                    tmpException = ex;
                    break;
                }
            }
            exception = tmpException;
            return result;
        }

        #endregion

        /// <summary>
        /// Manual trigger channel for one controller. AutoReset is always set, and Trigger only
        /// ever writes 1.0 to it.
        /// </summary>
        private class ManualTriggerChannelType : TriggerChannelBase
        {
            public ManualTriggerChannelType(string channelPath)
            {
                ChannelPath = channelPath;
                AutoReset = true;
            }

            public override string ChannelPath { get; set; }

            public override bool AutoReset { get; set; }
        }
    }


}
