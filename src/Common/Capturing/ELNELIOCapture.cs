///-------------------------------------------------------------------------------------------------
// file:	Capturing\ELNELIOCapture.cs
//
// summary:	Implements the elnelio capture class
///-------------------------------------------------------------------------------------------------

using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing.PostProcessing;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.WatcherHandling;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.Duration;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.ClientAPI.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Threading;
using System.Globalization;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Properties;
using NationalInstruments.VeriStand.VMWrapper;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using ASAM.XIL.Interfaces.Testbench;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using System.IO.Compression;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing
{
    /// <summary>A elnelio capture.</summary>
    public class ELNELIOCapture : ICapture, IDisposable
    {
        /// <summary>
        /// Used both as the placeholder at index 0 of every group list and as the implicit TDMS
        /// time channel name, so both uses stay in step.
        /// </summary>
        public const string TimeChannelName = "Time";
        public const string SessionGUIDPropertyName = "SessionGUID";


        /// <summary>
        /// Initializes a new instance of the ASAM.XIL.VeriStand.TestBench.Common.Capturing.ELNELIOCapture class.
        /// </summary>
        /// <param name="port">        The NI VeriStand testbench associated port. </param>
        /// <param name="gatewayBindingManager"> The ELNELIOGatewayBindingManager </param>
        /// <param name="taskName">      The name of the task. Will be used to create a </param>
        /// <param name="logRateHz">     The log rate Hz of the task. Not needed anymore when </param>
        ///                              MtoV for MAPortVeriStand and PostProcessingLogFile are
        ///                              analyzed for GUIDs rathern than file timestamps
        internal ELNELIOCapture(
            IPort port,
            GatewayBindingManager gatewayBindingManager,
            string taskName,
            double logRateHz)
        {
            Port = port;
            //take config from MAPort, if there is one. Ourwise use empty instance
            _veristandConfiguration = new VeriStandConfiguration();
            // Falls back to the default configuration when the port is not an IMAPort or its
            // vendor configuration is not a VeriStandConfiguration.
            if (port is IMAPort maPort)
                if (maPort.Configuration.VendorSpecificConfiguration is VeriStandConfiguration elnelioConfig)
                    _veristandConfiguration = elnelioConfig;
            _gatewayBindingManager = gatewayBindingManager;
            _taskName = taskName;
            _logRateHz = logRateHz;

            // The session name is also the TDMS file name and the filter that ignores logging
            // events from other sessions.
            _sessionName = CaptureSessionNameGenerator.NewCaptureSessionName();

            // Start, stop and fetching state support

            _logFilePostProcessor = null;
            _postProcessingError = false;
            _captureResultWriter = null;
            _captureResult = new ELNELIOCaptureResult();

            // In vs '_groupsAndVariables' is a list of all config variables (channels)
            // At logging setup config variables are put together in groups.
            // Variables can be configured to be in the same group.

            _groupsAndVariables = new Dictionary<string, List<MAPortVariableInfo>>();

            // State handling

            _stateManager = new StateManager(ELNELIOCaptureState.eCONFIGURED);

            // MA-Port specific methods

            _userRequestedStop = false;

            // Clear here to reinit sensible default values
            ClearConfiguration();
        }

        /// <summary>
        /// Gets the capture state.
        /// </summary>
        ///
        /// <value>The capture state.</value>
        public CaptureState State => _stateManager.ASAMState;

        /// <summary>
        /// Gets or sets the variables.
        /// </summary>
        ///
        /// <exception cref="TestbenchPortException"> Thrown when the VeriStand returns an unspecified
        ///                                           error for a testbench standard error
        ///                                           condition that has no defined error code.</exception>
        /// <exception cref="TestbenchPortException">Thrown when one or more specified variables are not found in the HIL system (0x100e0012)</exception>
        /// <value>The variables.</value>
        public IList<string> Variables
        {
            get
            {
                lock (_capturingStateLock)
                {
                    // Combine to list of string
                    var list = new List<string>();
                    foreach (var group in _groupsAndVariables)
                    {
                        var names = new List<string>(group.Value.Select(x => x.Name));
                        if (names.Count > 0)
                        {
                            // Index 0 of every group list is the time channel placeholder added
                            // when the group is created, so it is skipped here.
                            list.AddRange(names.GetRange(1, names.Count - 1)); // Don't return time channel...
                        }
                    }
                    return list;
                }
            }

            set
            {
                // Built in a local dictionary outside the lock, so an unknown variable throws
                // before the current configuration is replaced.
                var groupsAndVariables = new Dictionary<string, List<MAPortVariableInfo>>();

                if (value != null)
                {
                    foreach (var variable in value)
                    {
                        // Get channel information via global.
                        List<MAPortVariableInfo> groupList = null;
                        MAPortVariableInfo channelInfo;
                        try
                        {
                            channelInfo = _gatewayBindingManager.GetChannelData(variable);
                        }
                        catch (ChannelNotFoundException e)
                        {
                            throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_VARIABLE_NOT_FOUND(e, variable, 0, null); 
                        }

                        // Variables that come from the same physical controller are put in the same group.
                        // Every physical HIL controller gets its own group. 
                        // Different groups leads to different storage files in the logging engine.
                        var controllerName = GetControllerNameFromChannelPath(channelInfo.ChannelPath);
                        // Variables whose path has no controller name all share the key of the
                        // task name plus "_".
                        var key = _taskName + "_" + controllerName;
                        if (groupsAndVariables.ContainsKey(key))
                        {
                            groupList = groupsAndVariables[key];
                        }
                        else
                        {
                            var timeChannel = new MAPortVariableInfo
                            {
                                Name = TimeChannelName,
                                Units = "s",
                            };

                            groupList = new List<MAPortVariableInfo>{ timeChannel };
                            groupsAndVariables.Add(key, groupList);
                        }
                        
                        // Don't add same variable multible times in one group
                        if (!((groupList.Any(x => x.Name == variable))))
                        {
                            groupList.Add(channelInfo);
                        }
                    }
                }

                lock (_capturingStateLock)
                {
                    // The channel lookups above run before this state check, and their result is
                    // dropped if the state is not eCONFIGURED.
                    _stateManager.CheckCaptureState(ELNELIOCaptureState.eCONFIGURED);

                    // A single group is keyed by the plain task name; with several groups each
                    // keeps its task and controller key. These keys become the TDMS channel group
                    // names.
                    if (groupsAndVariables.Count == 1)
                    {
                        _groupsAndVariables = new Dictionary<string, List<MAPortVariableInfo>>()
                        {
                            { _taskName, groupsAndVariables.First().Value }
                        };
                    }
                    else
                    {
                        _groupsAndVariables = groupsAndVariables;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the retriggering.
        /// From ASAM specification:
        /// The number of retriggering. If this value is N, the total number of trigger events detectable is N+1. The first trigger event can always set the start state.
        /// </summary>
        ///
        /// <value>The retriggering.</value>
        public long Retriggering
        {
            get => _retriggering;
            set
            {
                lock (_capturingStateLock)
                {
                    _stateManager.CheckCaptureState(ELNELIOCaptureState.eCONFIGURED);
                    _retriggering = value;
                }
            }
        }
        /// <summary>
        /// Gets or sets the downsampling.
        /// </summary>
        ///
        /// <value>The downsampling.</value>
        ulong _downsampling = 1;
        public ulong Downsampling
        {
            get => _downsampling;
            set
            {
                lock (_capturingStateLock)
                {
                    _stateManager.CheckCaptureState(new[] { ELNELIOCaptureState.eCONFIGURED });
                    _downsampling = value;
                }
            }
        }

        /// <summary>
        /// Sets a stop trigger.
        /// </summary>
        ///
        /// <param name="watcher">Watcher that acts as stop trigger.</param>
        /// <param name="delay">  Duration of delay after stop trigger.</param>
        public void SetStopTrigger(IWatcher watcher, IDuration delay)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Triggers various client events.
        /// </summary>
        ///
        /// <param name="eventId">     Identifier for the event.</param>
        /// <param name="description"> The description for the event.</param>
        public void TriggerClientEvent(ulong eventId, string description)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Sets a start trigger.
        /// </summary>
        ///
        /// <param name="watcher">Watcher that acts as start trigger.</param>
        /// <param name="delay">  Duration of delay after start trigger.</param>
        public void SetStartTrigger(IWatcher watcher, IDuration delay)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Gets the units.
        /// </summary>
        ///
        /// <value>The units.</value>
        public DurationUnit DurationUnit
        {
            get => _durationUnit;
            set
            {
                lock (_capturingStateLock)
                {
                    _stateManager.CheckCaptureState(ELNELIOCaptureState.eCONFIGURED);
                    _durationUnit = value;
                }
            }
        }
        /// <summary>
        /// Sets the minimum buffer size.
        /// </summary>
        ///
        /// <value>The minimum size of the buffer.</value>
        long _minBufferSize = -1;
        public long MinBufferSize
        {
            get => _minBufferSize;
            set
            {
                lock (_capturingStateLock)
                {
                    _stateManager.CheckCaptureState(ELNELIOCaptureState.eCONFIGURED);
                    _minBufferSize = value;
                }
            }
        }

        /// <summary>
        /// Gets the start trigger count.
        /// </summary>
        ///
        /// <value>The start trigger count.</value>
        public long StartTriggerCount => throw new NotSupportedException();

        /// <summary>
        /// Gets the start trigger watcher.
        /// </summary>
        ///
        /// <value>The start trigger watcher.</value>
        public IWatcher StartTriggerWatcher => throw new NotSupportedException();

        /// <summary>
        /// Gets the stop trigger watcher.
        /// </summary>
        ///
        /// <value>The stop trigger watcher.</value>
        public IWatcher StopTriggerWatcher => throw new NotSupportedException();

        /// <summary>
        /// Gets the start trigger delay.
        /// </summary>
        ///
        /// <value>The start trigger delay.</value>
        public IDuration StartTriggerDelay => throw new NotSupportedException();

        /// <summary>
        /// Gets the stop trigger delay.
        /// </summary>
        ///
        /// <value>The stop trigger delay.</value>
        public IDuration StopTriggerDelay => throw new NotSupportedException();
        /// <summary>
        /// Gets the capture result.
        /// </summary>
        ///
        /// <value>The capture result.</value>
        public ICaptureResult CaptureResult
        {
            get
            {
                lock (_capturingStateLock)
                {
                    _stateManager.CheckCaptureState(ELNELIOCaptureState.eCONFIGURED);
                    if (_postProcessingError)
                    {
                        throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
                    }
                    return _captureResult;
                }
            }
        }
        /// <summary>
        /// Gets the port.
        /// </summary>
        /// 
        /// <value>The port.</value>
        public IPort Port { get; private set; }

        /// <summary>
        /// Sets the minimum buffer size.
        /// </summary>
        ///
        /// <param name="triggerDefinition">Description of the trigger.</param>
        /// <param name="delay">            The delay.</param>
        public void SetStartTriggerCondition(IWatcher triggerDefinition, double delay = 0)
        {
            // Trigger validation runs outside the lock; only storing the trigger needs the
            // eCONFIGURED state.
            if (!(triggerDefinition is IConditionWatcher conditionWatcher))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_COULD_NOT_SET_TRIGGERCONDITION();
            }

            if (!AreConditionVariablesValid(conditionWatcher, out var invalidVariable))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_VARIABLE_NOT_FOUND(invalidVariable);
            }

            lock (_capturingStateLock)
            {
                _stateManager.CheckCaptureState(ELNELIOCaptureState.eCONFIGURED);
                this._startTrigger = this.CreateTriggerFromIConditionWatcher(conditionWatcher);
                // The delay is converted with the DurationUnit in force now; changing DurationUnit
                // later does not convert it again.
                this._startTriggerDelayS = this.UnitsToSeconds(delay);
            }
        }

        /// <summary>
        /// Sets the stop trigger.
        /// Stop trigger is enabled from "Start or start trigger".
        /// </summary>
        ///
        /// <exception cref="TestbenchPortException"> Thrown when the VeriStand returns an unspecified
        ///                                           error for a testbench standard error
        ///                                           condition that has no defined error code.</exception>
        ///
        /// <param name="triggerDefinition">Description of the trigger.</param>
        /// <param name="delay">            The delay.</param>
        public void SetStopTriggerCondition(IWatcher triggerDefinition, double delay = 0)
        {
            Trigger trigger;

            switch (triggerDefinition)
            {
                case IConditionWatcher conditionWatcher:
                    if (!AreConditionVariablesValid(conditionWatcher, out var invalidVariable))
                    {
                        throw TestbenchPortExceptionFactory.Create_eCOMMON_VARIABLE_NOT_FOUND(invalidVariable);
                    }

                    trigger = this.CreateTriggerFromIConditionWatcher(conditionWatcher);
                    break;
                case IDurationWatcher durationWatcher:
                    // With DurationUnit in seconds, a duration of 2.5 gives "seqtime() > 2.5";
                    // invariant culture keeps '.' as the decimal separator.
                    var durationSeconds = this.UnitsToSeconds(durationWatcher.Duration);
                    trigger = new FormulaTrigger
                    {
                        Formula =
                            $"seqtime() > {durationSeconds.ToString(CultureInfo.InvariantCulture)}"
                    };
                    break;
                default:
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_COULD_NOT_SET_TRIGGERCONDITION();
            }

            lock (_capturingStateLock)
            {
                _stateManager.CheckCaptureState(ELNELIOCaptureState.eCONFIGURED);
                this._stopTrigger = trigger;
                // Converted immediately with the current DurationUnit, as for the start trigger.
                this._stopTriggerDelayS = this.UnitsToSeconds(delay);
            }
        }
        /// <summary>
        /// Starts a capturing.
        /// From ASAM specification:
        /// The method start the capture. This will be a direct access to a task in PHS.
        /// </summary>
        ///
        /// <exception cref="ArgumentException">      Thrown when the writer raises this error
        ///                                           condition.</exception>
        ///
        /// <exception cref="TestbenchPortException"> Thrown when the VeriStand returns an unspecified
        ///                                           error for a testbench standard error
        ///                                           condition that has no defined error code.</exception>
        ///
        /// <param name="writer">The writer.</param>
        public void Start(ICaptureResultWriter writer)
        {

            lock (_capturingStateLock)
            {
                _stateManager.CheckCaptureState(ELNELIOCaptureState.eCONFIGURED);
                // Leaving eCONFIGURED at once blocks concurrent configuration setters, and
                // entering eACTIVATING resets all state events so the waits below only see new
                // transitions.
                _stateManager.ELNELIOState = ELNELIOCaptureState.eACTIVATING;
            }

            // Counts only non-time channels, so groups holding just the time placeholder count as
            // no variables.
            if (Variables.Count == 0)
            {
                // Each early failure returns to eCONFIGURED so the capture can be configured and
                // started again.
                _stateManager.ELNELIOState = ELNELIOCaptureState.eCONFIGURED;
                throw TestbenchPortExceptionFactory.Create_eCOMMON_NO_VARIABLE();
            }

            if (writer is ICaptureResultMemoryWriter memoryWriter)
            {
                _captureResultWriter = new ELNELIOCaptureResultMemoryWriter(memoryWriter);
            }
            else if (writer is ICaptureResultMDFWriter mdfWriter)
            {
                _captureResultWriter = new ELNELIOCaptureResultMDFWriter(mdfWriter);
            }
            else
            {
                _stateManager.ELNELIOState = ELNELIOCaptureState.eCONFIGURED;
                throw new ArgumentException(Resources.UnknownCaptureResultWriter);
            }
            _captureResultWriter.ChannelDataTypeOverrides = _veristandConfiguration.ChannelDataTypeOverrides;

            _userRequestedStop = false;

            // Post processing engine

            var configuration = CreatePostProcessingParams();
            _logFilePostProcessor = new PostProcessingLogFile(configuration);
            _logFilePostProcessor.ErrorEvent += LogFilePostProcessorErrorEventHandler;
            _postProcessingError = false;

            // Configure the VeriStand logging engine

            var file = CreateTdmsLoggingFile();
            var spec = CreateDataLoggingSpecification(file);

            // Registered before the session starts so that the first eWAITING_FOR_TRIGGER report,
            // which sets eACTIVATED, is not missed.
            _gatewayBindingManager.RegisterDataLoggingEventHandlers(
                DataLoggingSessionStateChangeHandler,
                DataLoggingLogFileClosedHandler,
                DataLoggingSessionStopHandler);

            var errorCode = _gatewayBindingManager.StartDataLoggingSession(_sessionName, spec);
            // Short-circuit: the activation wait of at most 1000 ms happens only when the session
            // start returned no error.
            if (errorCode.IsError || _stateManager.WaitForStateActivated(StateManager.DefaultStateChangeTimeoutMS) == false)
            {
                _gatewayBindingManager.UnregisterDataLoggingEventHandlers(DataLoggingSessionStateChangeHandler, DataLoggingLogFileClosedHandler, DataLoggingSessionStopHandler);
                if (!errorCode.IsError)
                {
                    // The session did start, so it is stopped here; otherwise it would keep
                    // logging without handlers. Its result is ignored.
                    _gatewayBindingManager.StopDataLoggingSession(_sessionName, out _); // Started, but not activated in time
                }
                _logFilePostProcessor.Dispose();
                _stateManager.ELNELIOState = ELNELIOCaptureState.eCONFIGURED;
                throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
            }
        }

        /// <summary>
        /// Stops capturing.
        /// From ASAM specification:
        /// Results are available after the methods. The results are available in memory and also undefined file.
        /// </summary>
        /// <exception cref="TestbenchPortException"> Thrown when the VeriStand returns an unspecified
        ///                                           error for a testbench standard error
        ///                                           condition that has no defined error code.</exception>
        public void Stop()
        {
            ELNELIOTrace.Instance.TraceMsg("User called Stop");
            bool stopLogging, wait;
            // Stop is rejected in eCONFIGURED and eACTIVATING with an invalid state error.
            lock (_capturingStateLock)
            {
                // MA-Port requires that Stop should work for all states but disposed
                _stateManager.CheckCaptureState(ELNELIOCaptureState.eACTIVATED, ELNELIOCaptureState.eFINISHED, ELNELIOCaptureState.eRUNNING, ELNELIOCaptureState.eSTOPPING);
                _userRequestedStop = true;

                // In eFINISHED the stop handler has already run, so only the state is moved back.
                if (_stateManager.ELNELIOState == ELNELIOCaptureState.eFINISHED)
                {
                    // ELNELIOCaptureState.eFINISHED => note that logging session	already was stopped
                    stopLogging = false;
                    wait = false;
                    _stateManager.ELNELIOState = ELNELIOCaptureState.eCONFIGURED;
                }
                else
                {
                    wait = true;

                    // A stop is already in progress from an automatic completion or another Stop
                    // call, so this call only waits.
                    if (_stateManager.ELNELIOState == ELNELIOCaptureState.eSTOPPING)
                    {
                        stopLogging = false;
                    }
                    else
                    {
                        stopLogging = true;
                        _stateManager.ELNELIOState = ELNELIOCaptureState.eSTOPPING;
                    }
                }
            }

            if (stopLogging)
            {
                this.StopLoggingSession();
                ELNELIOTrace.Instance.TraceMsg("Logging session is now stopped");
            }

            // eCONFIGURED is set by DataLoggingSessionStopHandler because _userRequestedStop is
            // now true; no report within 1000 ms is a failure.
            if (wait && _stateManager.WaitForStateConfigured(StateManager.DefaultStateChangeTimeoutMS) == false)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
            }
        }

        /// <summary>
        /// Requires eCONFIGURED. The constructor calls it after creating the state manager, which
        /// starts in that state.
        /// </summary>
        public void ClearConfiguration()
        {
            lock (_capturingStateLock)
            {
                _stateManager.CheckCaptureState(ELNELIOCaptureState.eCONFIGURED);

                // The setters take _capturingStateLock again on this thread, which Monitor allows.
                // Setting Variables to null leaves an empty group dictionary.
                Retriggering = 0;
                Variables = null;
                DurationUnit = DurationUnit.eSECONDS;
                Downsampling = 1;

                _startTrigger = null;
                _stopTrigger = null;
                _startTriggerDelayS = 0;
                _stopTriggerDelayS = 0;
            }
        }

        /// <summary>
        /// Fetches the given when finished.
        /// From ASAM specification:
        /// The method provides the result of a capture either after a trigger event has occurred or without waiting for a trigger event to occur.
        /// </summary>
        /// <exception cref="TestbenchPortException"> Thrown when one of the VeriStand state is
        ///                                           invalid</exception>
        /// <exception cref="TestbenchPortException"> Thrown when the VeriStand returns an unspecified
        ///                                           error for a testbench standard error
        ///                                           condition that has no defined error code.</exception>
        /// <exception cref="TestbenchPortException"> Thrown when when the capture can not fetch any data (eCAPTURE_COULD_NOT_FETCH_DATA)</exception>
        /// <param name="whenFinished">True to when finished.</param>
        /// <returns>A ICaptureResult.</returns>

        public ICaptureResult Fetch(bool whenFinished)
        {
            ELNELIOCaptureResultMemoryWriter memoryWriter;
            lock (_capturingStateLock)
            {
                ELNELIOTrace.Instance.TraceMsg($"Start fetching");
                // Only a memory writer can be fetched from; an MDF capture fails with an invalid
                // method call.
                memoryWriter = _captureResultWriter as ELNELIOCaptureResultMemoryWriter;
                if (memoryWriter == null)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_METHODCALL_FETCH();
                }
                _stateManager.CheckCaptureState(new[] { ELNELIOCaptureState.eACTIVATED, ELNELIOCaptureState.eRUNNING, ELNELIOCaptureState.eFINISHED, ELNELIOCaptureState.eSTOPPING });  // eFINISHED is also needed
            }

            if (whenFinished)
            {
                ELNELIOTrace.Instance.TraceMsg("Waiting for capture to finish");
                // Blocks with no timeout until eFINISHED or eCONFIGURED is reached; both events
                // were reset when this capture entered eACTIVATING.
                _stateManager.WaitForStoppedState(Timeout.Infinite);
                ELNELIOTrace.Instance.TraceMsg("Capture has finished");
            }

            // Set by the post-processor error event and cleared only when Start begins a new
            // capture.
            if (_postProcessingError)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_CAPTURE_COULD_NOT_FETCH_DATA();
            }
            ICaptureResult ret = memoryWriter.FetchCaptureResult();
            ELNELIOTrace.Instance.TraceMsg("Fetching is ready to return");
            return ret;
        }

        /// <summary>
        /// Disposes of this object.
        /// </summary>
        ///
        /// <exception cref="ObjectDisposedException">Thrown when the requested operation is called after the object is disposed.</exception>
        public void Dispose()
        {
            // No exception, if stop fails
            // e.g. Model is deactivated (active state) and then disposed.
            // There can e.g. not performa a stop in the model
            try
            {
                Stop();
            }
            catch
            {
                // ignored
            }

            lock (_capturingStateLock)
            {
                // A second Dispose reaches this point because the Stop failure above is swallowed,
                // and it throws ObjectDisposedException.
                if (_stateManager.ELNELIOState == ELNELIOCaptureState.eDISPOSED)
                {
                    throw new ObjectDisposedException(GetType().FullName);
                }
                _stateManager.ELNELIOState = ELNELIOCaptureState.eDISPOSED;
                _stateManager.Dispose();

                if (_logFilePostProcessor != null)
                {
                    _logFilePostProcessor.Dispose(); // Asynchronous object (note: use Null pattern in this object instead)
                    _logFilePostProcessor = null;
                }
            }
        }
        // 1 - 1 mapping between ASAMState and ELNELIOState with the addition of eDISPOSE 	
        private enum ELNELIOCaptureState
        {
            eCONFIGURED = 0,
            eACTIVATING = 1,
            eACTIVATED = 2,
            eRUNNING = 3,
            eFINISHED = 4,
            eSTOPPING = 5,
            eDISPOSED = 6,
        }
        
        // Handles the state of the NI Logging session and the World
        private sealed class StateManager : IDisposable
        {
            public StateManager(ELNELIOCaptureState elnelioState)
            {
                // All events start unsignaled; setting the initial state below signals the
                // configured event at once.
                _stateChangeActivatedEvent = new ManualResetEvent(false);
                _stateChangeConfiguredEvent = new ManualResetEvent(false);
                _stateChangeFinishedEvent = new ManualResetEvent(false);
                _stateChangeRunningEvent = new ManualResetEvent(false);
                ELNELIOState = elnelioState;
            }
            public ELNELIOCaptureState ELNELIOState
            {
                get => _elnelioState;

                set
                {
                    // Trace message (Note: state changes made in consecutive order, ok to trace here)
                    ELNELIOTrace.Instance.TraceMsg($"New ELNELIOCapture State: {value}");
                    _elnelioState = value;
                    // The events are manual-reset, so each stays set until the next eACTIVATING.
                    // eACTIVATING, eSTOPPING and eDISPOSED leave ASAMState at its previous value,
                    // e.g. eRUNNING while stopping.
                    switch (value)
                    {	
                        case ELNELIOCaptureState.eCONFIGURED:
                            ASAMState = CaptureState.eCONFIGURED;
                            _stateChangeConfiguredEvent.Set();
                            break;
                        case ELNELIOCaptureState.eACTIVATED:
                            ASAMState = CaptureState.eACTIVATED;
                            _stateChangeActivatedEvent.Set();
                            break;
                        case ELNELIOCaptureState.eRUNNING:
                            ASAMState = CaptureState.eRUNNING;
                            _stateChangeRunningEvent.Set();
                            break;
                        case ELNELIOCaptureState.eFINISHED:
                            ASAMState = CaptureState.eFINISHED;
                            _stateChangeFinishedEvent.Set();
                            break;

                        // NI-LoggingSession may report 'stop' in eACTIVATING_STATE, e.g. data loss, set above ELNELIOCaptureState.eSTOPPING and handled in StopLoggingSession();
                        case ELNELIOCaptureState.eACTIVATING: 
                            _stateChangeActivatedEvent.Reset();
                            _stateChangeConfiguredEvent.Reset();
                            _stateChangeFinishedEvent.Reset();
                            _stateChangeRunningEvent.Reset();
                            break;

                        case ELNELIOCaptureState.eSTOPPING:
                        case ELNELIOCaptureState.eDISPOSED:
                        default:
                            break;
                    }
                }
            }

            public CaptureState ASAMState { get; private set; }	

            // Add optional timeout input with default value 1000 ms
            public const int DefaultStateChangeTimeoutMS = 1000;
            public bool WaitForStateConfigured(int timeout = DefaultStateChangeTimeoutMS) => _stateChangeConfiguredEvent.WaitOne(timeout);
            public bool WaitForStateActivated(int timeout = DefaultStateChangeTimeoutMS) => _stateChangeActivatedEvent.WaitOne(timeout);
            public bool WaitForStoppedState(int timeout = DefaultStateChangeTimeoutMS)
            {
                // Either a normal finish or a return to eCONFIGURED after a user stop ends the
                // wait; only whether one occurred is returned.
                WaitHandle[] waitHandles = new WaitHandle[] { _stateChangeFinishedEvent, _stateChangeConfiguredEvent };
                var i = WaitHandle.WaitAny(waitHandles, timeout);
                var success = i != WaitHandle.WaitTimeout;
                return success;
            }
            
            public void CheckCaptureState(params ELNELIOCaptureState[] allowedStates)
            {
                // Checked first, so a disposed capture always throws ObjectDisposedException
                // whatever states are allowed.
                if (_elnelioState == ELNELIOCaptureState.eDISPOSED) throw new ObjectDisposedException(string.Empty);
                if (!Array.Exists(allowedStates, p => p == _elnelioState)) throw TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_STATE();
            }

            public void Dispose()
            {
                _stateChangeActivatedEvent.Dispose();
                _stateChangeConfiguredEvent.Dispose();
                _stateChangeFinishedEvent.Dispose();
                _stateChangeRunningEvent.Dispose();
            }

            private ELNELIOCaptureState _elnelioState;
            
            /// State events, eg wait for eACTIVATED event
            /// Added these because it simplifies deadlock handling vs MA-Port test suite
            private ManualResetEvent _stateChangeConfiguredEvent;
            private ManualResetEvent _stateChangeActivatedEvent;
            private ManualResetEvent _stateChangeRunningEvent;
            private ManualResetEvent _stateChangeFinishedEvent;
        }

        // Helper class to make capture session names unique
        private static class CaptureSessionNameGenerator
        {
            public static string NewCaptureSessionName()
            {
                lock (_sessionNameLock)
                {
                    // Names have millisecond resolution; further names in the same millisecond get
                    // 1, 2, ... appended to that base.
                    string name = String.Format("{0:yyyy_MM_dd_HH_mm_ss_fff}", DateTime.Now);
                    if (name != _lastSessionNameBase)
                    {
                        _lastSessionNameBase = name;
                        _lastSessionNameIndex = 0;
                    }
                    else
                    {
                        name = name + ++_lastSessionNameIndex;
                    }

                    return name;
                }
            }
            private static string _lastSessionNameBase = String.Empty;
            private static uint _lastSessionNameIndex = 0;
            private static object _sessionNameLock = new object();
        }

        /// <summary>
        /// Any exception from the channel lookup counts as not a channel.
        /// </summary>
        private bool IsChannelName(string channel)
        {
            try
            {
                _gatewayBindingManager.GetChannelData(channel);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private bool AreConditionVariablesValid(IConditionWatcher conditionWatcher, out string invalidVariable)
        {
            foreach (var conditionVariable in GetConditionVariables(conditionWatcher)) // Note: IConditionWatcher also includes the defines options
            {
                // A variable with a define is checked through its mapped channel, otherwise by its
                // own name as a channel path.
                if (!conditionWatcher.Defines.TryGetValue(conditionVariable, out var channel))
                {
                    channel = conditionVariable;
                }

                if (!IsChannelName(channel))
                {
                    invalidVariable = conditionVariable;
                    return false;
                }
            }

            invalidVariable = null;
            return true;
        }

        private void StopLoggingSession(object stateInfo = null)
        {
            ELNELIOTrace.Instance.TraceMsg("Stopping logging session");
            var errorCode = _gatewayBindingManager.StopDataLoggingSession(_sessionName, out var allLogFilePaths);
            // A failure is thrown with the vendor error code attached, and the state stays
            // eSTOPPING.
            if (errorCode.ErrorCode != 0)
            {
                // Stop presumed ok, but this is checked before return to user
                var ex = TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
                throw new TestbenchPortException_impl(null, ex.Code, ex.CodeDescription, (ulong)errorCode.ErrorCode, string.Empty);
            }
            
            // Don't move to 'stopped' here, wait for state report checked in bool WaitForStopped()
        }

        private void DataLoggingSessionStopHandler(object sender, DataLoggingSessionStopEventArgs e)
        {
            ELNELIOTrace.Instance.TraceMsg($"DataLoggingSessionStopHandler is called");
            if (e.SessionName == _sessionName)
            {
                lock (_capturingStateLock)
                {
                    // Must be first
                    _gatewayBindingManager.UnregisterDataLoggingEventHandlers(DataLoggingSessionStateChangeHandler, DataLoggingLogFileClosedHandler, DataLoggingSessionStopHandler);

                    // Must finish before the result is taken, so every closed file has been
                    // written into the result.
                    _logFilePostProcessor.Close(); // Waits for queue to be empty

                    _logFilePostProcessor.ErrorEvent -= LogFilePostProcessorErrorEventHandler;
                    _captureResult = _captureResultWriter.CaptureResult;
                    // A user stop goes to eCONFIGURED, which releases the wait in Stop; an
                    // automatic completion goes to eFINISHED, which Fetch and a later Stop expect.
                    if (_userRequestedStop)
                    {
                        _stateManager.ELNELIOState = ELNELIOCaptureState.eCONFIGURED;
                    }
                    else
                    {
                        _stateManager.ELNELIOState = ELNELIOCaptureState.eFINISHED;
                    }
                }
            }
        }

        private void DataLoggingLogFileClosedHandler(object sender, LogFileClosedEventArgs e)
        {
            ELNELIOTrace.Instance.TraceMsg($"DataLoggingLogFileClosedHandler is called");
            if (e.SessionName == _sessionName)
            {
                // Each file closed by the session is queued for post-processing; this runs without
                // taking the capture lock.
                _logFilePostProcessor.AddClosedFile(e.LogFilePath);
            }
        }

        private void DataLoggingSessionStateChangeHandler(object sender, DataLoggingSessionStateChangeEventArgs e)
        {
            if (e.SessionName == _sessionName)
            {
                ELNELIOTrace.Instance.TraceMsg($"New data logging state: {e.State}");
                lock (_capturingStateLock)
                {
                    switch (e.State)
                    {
                        case DataLoggingSessionState.eLOGGING_IN_PROGRESS:
                            break;
                        case DataLoggingSessionState.eASYNC_ACTION_IN_PROGRESS:
                            break;
                        // Completion stops the session on a pool thread, so this handler does not
                        // wait on StopDataLoggingSession while holding the capture lock.
                        case DataLoggingSessionState.eLOG_COMPLETE_BUT_TRIGGER_ALLOW_RETRIGGER:
                            StopCaptureInNewThread();
                            break;
                        case DataLoggingSessionState.eLOG_SEGMENT_COMPLETE:
                            // Only the first completed segment after activation moves to eRUNNING.
                            if (_stateManager.ELNELIOState == ELNELIOCaptureState.eACTIVATED)
                            {
                                _stateManager.ELNELIOState = ELNELIOCaptureState.eRUNNING;
                            }
                            break;
                        case DataLoggingSessionState.eWAITING_FOR_TRIGGER:
                            // From eACTIVATING this sets the event Start waits on; from eRUNNING
                            // it is a return to waiting for the next trigger.
                            if (_stateManager.ELNELIOState == ELNELIOCaptureState.eACTIVATING ||
                                    _stateManager.ELNELIOState == ELNELIOCaptureState.eRUNNING)
                            {
                                _stateManager.ELNELIOState = ELNELIOCaptureState.eACTIVATED;
                            }
                            break;
                        case DataLoggingSessionState.eLOG_COMPLETE:
                            StopCaptureInNewThread();
                            break;
                    }
                }
            }
        }

        private void StopCaptureInNewThread()
        {
            // Skipped when a user or earlier completion stop is already in progress, so the
            // session is stopped only once.
            if (_stateManager.ELNELIOState != ELNELIOCaptureState.eSTOPPING)
            {
                _stateManager.ELNELIOState = ELNELIOCaptureState.eSTOPPING;
                ThreadPool.QueueUserWorkItem(stateInfo =>
                {
                    try
                    {
                        StopLoggingSession(stateInfo);
                    }
                    catch (TestbenchPortException e)
                    {
                        // Stop state is not reached, the user's Stop() reports the failure
                        ELNELIOTrace.Instance.TraceMsg($"Stopping logging session failed: {e.VendorCode}");
                    }
                });
            }
        }

        private double UnitsToSeconds(double units)
        {
            double retSec;
            switch (DurationUnit)
            {
                case DurationUnit.eSECONDS:
                    retSec = units;
                    break;
                case DurationUnit.eTICKS:
                    // Truncate: Duration should never be less than what the user expects
                    retSec = (int)units * 1.0 / _logRateHz;
                    break;
                default:
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
            }
            return retSec;
        }
        private static IEnumerable<string> GetConditionVariables(IConditionWatcher conditionWatcher)
        {
            if (!(conditionWatcher is INIVSConditionWatcher elnelioConditionWatcher))
            {
                // Watchers not implementing INIVSConditionWatcher are wrapped so that the
                // condition variables can be listed.
                elnelioConditionWatcher = new ELNELIOConditionWatcher(conditionWatcher.Condition, conditionWatcher.Defines);
            }

            return elnelioConditionWatcher.ConditionVariables;
        }

        private Trigger CreateTriggerFromIConditionWatcher(IConditionWatcher conditionWatcher)
        {
            Trigger trigger = null;
            // A timeout of 0 ignores the condition and starts at once; a negative timeout keeps
            // the condition alone with no time limit.
            if (conditionWatcher.TimeOut == 0)
            {
                trigger = new DefaultTrigger(true); // set to auto start
            }
            else
            {
                var formulaTrigger = new FormulaTrigger();

                formulaTrigger.Formula = conditionWatcher.Condition;

                // Setup variable names in condition
                foreach (var conditionVariable in GetConditionVariables(conditionWatcher))
                {
                    // Variables without a define are left unmapped and used by name in the
                    // formula.
                    if (conditionWatcher.Defines.TryGetValue(conditionVariable, out var channel))
                    {
                        formulaTrigger.AddVariableMapping(conditionVariable, channel);
                    }

                    // else not needed, ...e.g. 'Time' was used in formulation and so have no corresponding channel
                }

                if (conditionWatcher.TimeOut > 0)
                {
                    var conditionTimeoutSec = UnitsToSeconds(conditionWatcher.TimeOut);
                    // E.g. condition "a > 1" with a 5 s timeout gives "(a > 1 || seqtime() > 5)";
                    // an empty condition gives the timeout alone.
                    if (formulaTrigger.Formula != string.Empty)
                    {
                        formulaTrigger.Formula =
                            $"({formulaTrigger.Formula} || seqtime() > {conditionTimeoutSec.ToString(CultureInfo.InvariantCulture)})";
                    }
                    else
                    {
                        formulaTrigger.Formula =
                            $"seqtime() > {conditionTimeoutSec.ToString(CultureInfo.InvariantCulture)}";
                    }
                }

                trigger = formulaTrigger;
            }

            return trigger;
        }

        private string GetControllerNameFromChannelPath(string channelPath)
        {
            // Example of channel path == "Targets\\INCA-EVE\\Controller\\SYSTEM\\<channel>"
            var pathArray = StringArrayToNodePathUtils.NodePathToStringArray(channelPath);
            // Needs at least three path elements starting with "Targets"; any other path gives an
            // empty controller name.
            if (pathArray.Length > 2 && pathArray[0] == "Targets")
            {
                return pathArray[1];
            }
            return string.Empty; // Fail safe
        }

        private TdmsLogFile CreateTdmsLoggingFile()
        {
            var directory = _veristandConfiguration.LogFilePath;
            if (!Directory.Exists(directory))
            {
                Directory.CreateDirectory(directory);
            }

            try
            {
                // Work around. No check prior to call, other than no NullPointerException in .NET library if passing by null
                using (File.Create(Path.Combine(directory, Path.GetRandomFileName()), 1, FileOptions.DeleteOnClose)) { }
            }
            catch (UnauthorizedAccessException e)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_INVALID_PORT_SETTING(e, ErrorCode.SuppliedFolderDoesNotHaveWritePermission, WritePermissionError); // e.g. in linux
            }
            
            // An existing file with the session name is overwritten.
            var file = new TdmsLogFile(Path.Combine(directory, _sessionName) + ".tdms",  FileConflictOperation.eCREATE_OR_OVERWRITE);
            // Each log file gets a new GUID stored under the SessionGUID property.
            var property = new TdmsProperty(SessionGUIDPropertyName, TdmsPropertyDataType.eSTRING, Guid.NewGuid().ToString());
            file.AddProperty(property);

            foreach (var group in _groupsAndVariables)
            {
                var groupElement = new TdmsChannelGroup(group.Key);
                // The implicit time channel supplies the "Time" entry held as the placeholder at
                // index 0.
                groupElement.TimeChannelOptions = TimeChannelOptions.eIMPLICIT | TimeChannelOptions.ePROVIDE_INFO;
                groupElement.TimeChannelName = TimeChannelName;
                // time channel not to be added to  _groupsAndVariables, which is a config structure in this plugin
                var list = group.Value;
                // Relies on the time placeholder at index 0; an empty list would make the count -1
                // and GetRange would throw.
                foreach(var v in list.GetRange(1,list.Count-1))
                {
                    groupElement.AddChannel(v.Name, v.Name);
                }
                file.AddChannelGroup(groupElement);
            }
            
            return file;
        }

        private DataLoggingSpecification CreateDataLoggingSpecification(TdmsLogFile tdmsLogFile)
        {
            var spec = new DataLoggingSpecification(tdmsLogFile);

            if (_startTrigger != null)
            {
                spec.StartTrigger = _startTrigger;
                // Negative pre trigger duration delays the start after the trigger
                spec.PreTriggerDuration = -_startTriggerDelayS;
            }

            spec.RetriggerCount = Retriggering;

            if (_stopTrigger != null)
            {
                spec.StopTrigger = _stopTrigger;
                spec.PostTriggerDuration = _stopTriggerDelayS;
            }

            spec.SegmentFileOnTrigger = false;
            spec.LogDataAtTargetRate = false;
            // E.g. 1000 Hz with Downsampling 4 logs at 250 Hz; Downsampling 0 gives an infinite
            // rate in double division.
            spec.CustomRate = _logRateHz / Downsampling;
            // -1 means unset and falls back to a fifth of the log rate, e.g. 1000 Hz gives 200;
            // the int cast truncates, so 12 Hz gives 2.
            spec.MinimumBufferSize = (int)(MinBufferSize > -1 ? MinBufferSize : _logRateHz / 5);

            if (_veristandConfiguration.LogPostProcessPeriodMS > 0)
            {
                // The period is converted from ms to s, e.g. 500 ms gives 0.5; a period of 0 or
                // less sets no time segmenting.
                spec.SegmentingSpecification = new TimeSegmentingSpecification(-1, _veristandConfiguration.LogPostProcessPeriodMS / 1000.0);
            }

            // A data loss stop is reported through the stop handler like any other session stop,
            // which can happen while still in eACTIVATING.
            spec.StopLogOnDataLoss = true;
            return spec;
        }

        private PostProcessingConfiguration CreatePostProcessingParams()
        {
            return new PostProcessingConfiguration
            {
                ResultWriter = _captureResultWriter,
                GroupsAndChannels = _groupsAndVariables
            };
        }

        private void LogFilePostProcessorErrorEventHandler(object sender, EventArgs e)
        {
            _postProcessingError = true;
        }

        // Cannot be given as input, allocated directly after construction by an internal call.
        private bool _userRequestedStop;
        private const string WritePermissionError = "The specified folder does not have write permission.";

        // The base unit to use when calling the capture. When “Ticks” is used, the specified value shall be rounded to an
        // integer multiple of the sample rate from the simulation. When “Seconds” is used, the specified value shall be in
        // seconds.
        private DurationUnit _durationUnit;
        private long _retriggering;

        private Trigger _startTrigger;
        private Trigger _stopTrigger;
        // Make a copy of the duration in seconds
        private double _startTriggerDelayS;
        private double _stopTriggerDelayS;

        /// <summary>
        /// Dictionary of data groups and corresponding channel file groups.
        /// In VeriStand each group corresponds to a specific controller.
        /// Each group use its own time base, which depend on this.
        /// </summary>
        private IDictionary<string, List<MAPortVariableInfo>> _groupsAndVariables;

        /// <summary>
        /// Guards the capture state and configuration against the logging event handlers, which run
        /// on other threads.
        /// </summary>
        private object _capturingStateLock = new object();

        private GatewayBindingManager _gatewayBindingManager;

        private VeriStandConfiguration _veristandConfiguration;

        /// <summary> The log rate Hz. </summary>
        private double _logRateHz;

        private string _sessionName;

        // Post processing, i.e. 'out of the box' operation
        private PostProcessingLogFile _logFilePostProcessor;
        private ELNELIOCaptureResultWriter _captureResultWriter;
        private bool _postProcessingError;

        private ELNELIOCaptureResult _captureResult;

        /// <summary> Name of the task. </summary>
        private string _taskName;

        private StateManager _stateManager;
    }
}
