/*
 * Drives a real-time sequence script through the Idle, Initialized, Running, Paused, Stopped and
 * Terminated states by wrapping a VeriStand stimulus profile session obtained from a gateway
 * binding manager. LoadToTarget lets a derived class build the sequence. Start turns the stored
 * parameter values into assignments and then creates, deploys and runs a session, and
 * DestroyOnTarget undeploys it. Sequence events arrive as gateway callbacks and are queued to
 * SequentialEventHandlingThread; the handlers then update the state under StateLock, which also
 * guards every public member. Each state change releases any waiter registered by Stop or
 * WaitForState whose wanted states include the new state.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Script;
using ASAM.XIL.Interfaces.Testbench.Common.Script.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.ClientAPI;
using NationalInstruments.VeriStand.Data;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Script
{
    using Error = NationalInstruments.VeriStand.Error;

    internal abstract class ELNELIOScript : IScript
    {
        /// <summary>
        /// Stop waits at most this many milliseconds, ten seconds, for the sequence to report
        /// Stopped or Terminated.
        /// </summary>
        private const int DefaultStateChangeTimeout = 10000;

        /// <summary>
        /// Guards the state, the waiter list, the parameter table and the session fields. It is
        /// protected so that derived classes can take the same lock.
        /// </summary>
        protected readonly object StateLock = new object();

        private GatewayBindingManager _gatewayBindingManager;

        /// <summary>
        /// Pending waits: the ScriptState setter removes and signals each entry once the new state
        /// is one it waits for, and DoDispose signals all that remain.
        /// </summary>
        private List<WaitForScriptStateInfo> _waitingForScriptStates;

        private ScriptState _scriptState;

        private bool _disposed;

        /// <summary>
        /// Written only when a sequence completes aborted, just before the state becomes Stopped;
        /// StopInfo exposes it.
        /// </summary>
        private IErrorInfo _stopInfo;

        /// <summary>
        /// Starts in Idle with null session objects and an empty parameter table; the protected
        /// setters let a derived class fill ParametersData and RealTimeSequence.
        /// </summary>
        protected ELNELIOScript(GatewayBindingManager gatewayBindingManager)
        {
            ELNELIOTrace.Instance.TraceMsg("Create ELNELIOScript");
            _gatewayBindingManager = gatewayBindingManager;
            _waitingForScriptStates = new List<WaitForScriptStateInfo>();
            _scriptState = ScriptState.Idle;
            _disposed = false;
            StimulusProfileSession = null;
            RealTimeSequence = null;
            ParametersData = new Dictionary<string, ParameterData>();
            TopLevelSequenceControl = null;
        }

        public IList<IScriptParameterInfo> ParameterInfos
        {
            get
            {
                lock (StateLock)
                {
                    CheckDisposed();
                    // Builds a new list from the current table, so callers can't change the
                    // parameter table through it; the order follows dictionary enumeration.
                    return ParametersData.Values.Select(val => val.ScriptParameterInfo).ToList();
                }
            }
        }

        public ScriptState ScriptState
        {
            get
            {
                lock (StateLock)
                {
                    CheckDisposed();
                    return _scriptState;
                }
            }

            // Every caller in this class holds StateLock when setting the state, which keeps the
            // state and the waiter list consistent with each other.
            private set
            {
                ELNELIOTrace.Instance.TraceMsg($"Enter Set ScriptState ({value})");
                _scriptState = value;
                // RemoveAll records the new state in each matching waiter, sets its handle and
                // drops it, so a waiter is released at most once. For example, Stop's waiter for
                // Terminated or Stopped is released when an aborted completion sets Stopped.
                _waitingForScriptStates.RemoveAll(
                    (waitForScriptStateInfo) =>
                    {
                        if (waitForScriptStateInfo.WaitStates.Contains(value))
                        {
                            waitForScriptStateInfo.ScriptState = value;
                            waitForScriptStateInfo.EventWaitHandle.Set();
                            return true;
                        }

                        return false;
                    });
                ELNELIOTrace.Instance.TraceMsg("Exit Set ScriptState");
            }
        }

        public IErrorInfo StopInfo
        {
            get
            {
                lock (StateLock)
                {
                    CheckDisposed();
                    // Readable only in Stopped; in any other state CheckState throws an
                    // invalid-state error.
                    CheckState(ScriptState.ScriptStateStopped);
                    return _stopInfo;
                }
            }
        }

        /// <summary>
        /// Null until Start creates a session, and null again after a successful undeploy or a
        /// failed first start; TopLevelSequenceControl follows the same lifetime.
        /// </summary>
        protected IStimulusProfileSession StimulusProfileSession { get; private set; }
        protected RealTimeSequence       RealTimeSequence { get; set; }
        protected Dictionary<string, ParameterData> ParametersData { get; set; }
        protected ISequenceControl TopLevelSequenceControl { get; private set; }

        public IBaseValue GetParameterValue(string name)
        {
            ELNELIOTrace.Instance.TraceMsg("Enter GetParameterValue");
            IBaseValue retVal;
            lock (StateLock)
            {
                CheckDisposed();
                ParameterData parameterData;
                if (!ParametersData.TryGetValue(name, out parameterData))
                {
                    ELNELIOTrace.Instance.TraceMsg("Throw from GetParameterValue");
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_NAME_NOT_FOUND(name);
                }

                var parameterValue = parameterData.ScriptParameterValue as DataValue;
                // Fails when no value is set yet or the value isn't a DataValue. A return
                // parameter can be read only in Terminated, because only a normal completion
                // copies the return value in.
                if (parameterValue == null || (parameterData.ScriptParameterInfo.Type == ScriptParameterType.ScriptParameterTypeReturn && ScriptState != ScriptState.ScriptStateTerminated))
                {
                    ELNELIOTrace.Instance.TraceMsg("Throw from GetParameterValue");
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_SCRIPT_READ_PARAMETER_FAILED(name);
                }

                retVal = parameterValue.ToBaseValue();
            }
            ELNELIOTrace.Instance.TraceMsg("Exit GetParameterValue");
            return retVal;
        }

        public void LoadToTarget()
        {
            ELNELIOTrace.Instance.TraceMsg("Enter LoadToTarget");
            // Checked before the lock: DoDispose nulls the manager, so a disposed script fails
            // here with a general error instead of through CheckDisposed.
            if (_gatewayBindingManager == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
            }

            lock (StateLock)
            {
                CheckDisposed();
                // Loading is allowed only from Idle, and success moves the script to Initialized.
                CheckState(ScriptState.Idle);

                // Runs the derived class's CreateRealTimeSequences; an exception from there
                // propagates and leaves the state at Idle.
                NationalInstruments.VeriStand.Error result = LoadToTargetInternal();
                if (result.IsError)
                {
                    ELNELIOTrace.Instance.TraceMsg("Throw from LoadToTarget");
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_LOADTOTARGET_FAILED(result.Message);
                }

                ScriptState = ScriptState.Initialized;
            }
            ELNELIOTrace.Instance.TraceMsg("Exit LoadToTarget");
        }

        public void Start()
        {
            ELNELIOTrace.Instance.TraceMsg("Enter Start");
            lock (StateLock)
            {
                CheckDisposed();
                // A Stopped or Terminated script may be started again. The state is not set here:
                // it changes only when the Started event is handled later, so it keeps its old
                // value until then.
                CheckState(ScriptState.Initialized, ScriptState.ScriptStateStopped, ScriptState.ScriptStateTerminated);
                Error result = StartInternal();
                if (result.IsError)
                {
                    ELNELIOTrace.Instance.TraceMsg("Throw from Start");
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, result.Message, result.Code, result.ResolvedErrorMessage);
                }
            }
            ELNELIOTrace.Instance.TraceMsg("Exit Start");
        }

        public void SetParameterValue(string name, IBaseValue value)
        {
            ELNELIOTrace.Instance.TraceMsg("Enter SetParameterValue");
            lock (StateLock)
            {
                CheckDisposed();
                ParameterData parameterData;
                if (!ParametersData.TryGetValue(name, out parameterData))
                {
                    ELNELIOTrace.Instance.TraceMsg("Throw from SetParameterValue");
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_NAME_NOT_FOUND(name);
                }

                // Writes are allowed only before a session exists, in Idle or Initialized. The
                // declaration's default value is passed to the conversion, and the stored value
                // takes effect when Start builds a session.
                CheckParameterWriteState(name, ScriptState.Idle, ScriptState.Initialized);
                parameterData.ScriptParameterValue = value.ToDataResource(parameterData.RTSequenceParameterInfo.DefaultValue);
            }
            ELNELIOTrace.Instance.TraceMsg("Exit SetParameterValue");
        }

        public void DestroyOnTarget()
        {
            ELNELIOTrace.Instance.TraceMsg("Enter DestroyOnTarget");
            lock (StateLock)
            {
                CheckDisposed();
                // Success returns the script to Idle so that LoadToTarget can run again; on an
                // undeploy error the state and session are kept.
                CheckState(ScriptState.Initialized, ScriptState.ScriptStateStopped, ScriptState.ScriptStateTerminated);
                Error result = DestroyOnTargetInternal();
                if (result.IsError)
                {
                    ELNELIOTrace.Instance.TraceMsg("Throw from DestroyOnTarget");
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, result.Message, result.Code, result.ResolvedErrorMessage);
                }

                ScriptState = ScriptState.Idle;
            }
            ELNELIOTrace.Instance.TraceMsg("Exit DestroyOnTarget");
        }

        public void Stop()
        {
            ELNELIOTrace.Instance.TraceMsg("Enter Stop");
            using (ManualResetEvent waitHandle = new ManualResetEvent(false))
            {
                // The waiter is created outside the lock but registered inside it, right after the
                // stop request. A completion handled later under the same lock therefore finds the
                // waiter already registered.
                var waitForScriptStateInfo = new WaitForScriptStateInfo()
                {
                    EventWaitHandle = waitHandle,
                    WaitStates = new[] {ScriptState.ScriptStateTerminated, ScriptState.ScriptStateStopped}
                };

                lock (StateLock)
                {
                    // Only a Running or Paused script can be stopped.
                    CheckState(ScriptState.ScriptStateRunning, ScriptState.ScriptStatePaused);
                    NationalInstruments.VeriStand.Error result;
                    StimulusProfileSession.Stop(out result);
                    if (result.IsError)
                    {
                        ELNELIOTrace.Instance.TraceMsg("Throw from Stop");
                        throw TestbenchPortExceptionFactory.Create_eCOMMON_STOP_FAILED(result.Message);
                    }

                    RegisterForScriptStateChangeEvent(waitForScriptStateInfo);
                }

                ELNELIOTrace.Instance.TraceMsg($"Wait for state change");
                // Waits outside the lock so that the event thread can take StateLock and set
                // Stopped or Terminated. On timeout the waiter is removed and a stop failure is
                // thrown, even though the sequence may still stop later.
                if (!waitHandle.WaitOne(DefaultStateChangeTimeout))
                {
                    lock (StateLock)
                    {
                        UnregisterForScriptStateChangeEvent(waitForScriptStateInfo);
                    }
                    ELNELIOTrace.Instance.TraceMsg("Throw from Stop");
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_STOP_FAILED(Properties.Resources.GatewayReplyTimeout);
                }
            }
            ELNELIOTrace.Instance.TraceMsg("Exit Stop");
        }

        public ScriptState WaitForState(IList<ScriptState> states, double timeout)
        {
            // A zero timeout is rejected; negative and positive values are handled below.
            if (Equals(timeout, 0.0))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("timeout", "non zero");
            }
            
            if (!states.Any())
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE(nameof(states), "non empty IList<ScriptState>");
            }
            
            using (var waitHandle = new ManualResetEvent(false))
            {
                var waitForStateInfo = new WaitForScriptStateInfo()
                {
                    EventWaitHandle = waitHandle,
                    WaitStates = states
                };
                lock (StateLock)
                {
                    CheckDisposed();
                    // Returns at once if the script is already in a wanted state. The check and
                    // the registration share one lock, so no state change can fall between them.
                    if (states.Contains(ScriptState))
                    {
                        return ScriptState;
                    }
                    RegisterForScriptStateChangeEvent(waitForStateInfo);
                }
                // A negative timeout waits without limit (-1), and a positive one is in seconds,
                // truncated to milliseconds: 2.5 becomes 2500 and 0.0004 becomes 0, which only
                // polls.
                var timeoutMilliseconds = timeout < 0 ? -1 : (int)(timeout * 1000);
                if (!waitHandle.WaitOne(timeoutMilliseconds))
                {
                    lock (StateLock)
                    {
                        UnregisterForScriptStateChangeEvent(waitForStateInfo);
                    }
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_TIMEOUT_OCCURED();
                }
                // DoDispose also sets every waiting handle, so a wake after disposal throws the
                // disposed error instead of returning a state.
                lock (StateLock)
                {
                    CheckDisposed();
                }
                // The state the setter recorded in this waiter when it released it.
                return waitForStateInfo.ScriptState;
            }
        }
        
        /// <summary>
        /// Both dispose entry points run the same routine under the lock, and the _disposed flag
        /// makes a second call do nothing.
        /// </summary>
        void IScript.Dispose()
        {
            lock (StateLock)
            {
                DoDispose();
            }
        }
        
        void IDisposable.Dispose()
        {
            lock (StateLock)
            {
                DoDispose();
            }
        }

        protected virtual void DoDispose()
        {
            if (!_disposed)
            {
                // Undeploys and ignores any error. The handlers are detached again here because
                // DestroyOnTargetInternal keeps them when undeploy fails.
                DestroyOnTargetInternal();
                if (TopLevelSequenceControl != null)
                {
                    TopLevelSequenceControl.StateChange     -= TopLevelSequenceControlOnStateChange;
                    TopLevelSequenceControl.SequenceComplete -= TopLevelSequenceControlOnSequenceComplete;
                    TopLevelSequenceControl = null;
                }

                StimulusProfileSession = null;
                RealTimeSequence = null;
                _gatewayBindingManager = null;

                if (_waitingForScriptStates != null)
                {
                    // Wakes every pending Stop or WaitForState caller so that none blocks until
                    // its timeout; WaitForState then reports the disposed error.
                    _waitingForScriptStates.ForEach(waitForScriptStateInfo => waitForScriptStateInfo.EventWaitHandle.Set());
                    _waitingForScriptStates.Clear();
                    _waitingForScriptStates = null;
                }

                if (ParametersData != null)
                {
                    ParametersData.Clear();
                    ParametersData = null;
                }

                _disposed = true;
            }
        }

        protected void CheckState(params ScriptState[] allowedStates)
        {
            // Reads the state through the ScriptState getter, which takes StateLock again (Monitor
            // is reentrant for the same thread) and throws if the script is disposed.
            if (!Array.Exists(allowedStates, p => p == ScriptState))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_STATE();
            }
        }

        protected void CheckDisposed()
        {
            if (_disposed)
            {
                // A disposed script is reported as a general failure that wraps an
                // ObjectDisposedException with an empty message.
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(new ObjectDisposedException(string.Empty));
            }
        }

        private void CheckParameterWriteState(string parameterName, params ScriptState[] allowedStates)
        {
            // Uses the same state test as CheckState but throws a parameter-write failure whose
            // message names the parameter and the current state.
            if (!Array.Exists(allowedStates, p => p == ScriptState))
            {
                string stateMessage = string.Format(Properties.Resources.ParameterNotWritableInCurrentState, parameterName, ScriptState);
                throw TestbenchPortExceptionFactory.Create_eCOMMON_SCRIPT_WRITE_PARAMETER_FAILED(parameterName, stateMessage);
            }
        }

        private Error LoadToTargetInternal()
        {
            CreateRealTimeSequences();
            return Error.NoError;
        }
        
        private Error DestroyOnTargetInternal()
        {
            var res = Error.NoError;
            // Undeploys only a deployed session. With no session, or one that isn't deployed, res
            // stays NoError and the fields are simply cleared.
            if ((StimulusProfileSession != null) && (StimulusProfileSession.Deployed))
            {
                StimulusProfileSession.Undeploy(out res);
            }

            // The handlers are detached and the session is dropped only when undeploy succeeded;
            // on error both are kept.
            if (!res.IsError)
            {
                if (TopLevelSequenceControl != null)
                {
                    TopLevelSequenceControl.StateChange     -= TopLevelSequenceControlOnStateChange;
                    TopLevelSequenceControl.SequenceComplete -= TopLevelSequenceControlOnSequenceComplete;
                    TopLevelSequenceControl = null;
                }
                
                StimulusProfileSession = null;
            }
            return res;
        }

        private Error StartInternal()
        {
            bool createdStimulusProfile = false;
            Error result = Error.NoError;
            // A session is built only when none exists. Restarting after Stopped or Terminated
            // therefore reruns the existing session with the assignments it was created with.
            if (StimulusProfileSession == null)
            {
                List<SequenceParameterAssignmentInfo> parametersAssignment = new List<SequenceParameterAssignmentInfo>();
                foreach (KeyValuePair<string, ParameterData> parameterData in ParametersData)
                {
                    DataResource parameter = parameterData.Value.ScriptParameterValue;
                    // Return parameters and parameters without a value are left out of the
                    // assignments.
                    if ((parameter != null) && (parameterData.Value.ScriptParameterInfo.Type != ScriptParameterType.ScriptParameterTypeReturn))
                    {
                        var scriptParameterInfo = parameterData.Value.ScriptParameterInfo;
                        parametersAssignment.Add(new SequenceParameterAssignmentInfo(scriptParameterInfo.Name, parameter));
                    }
                }

                var sequenceCallInfo = 
                    new SequenceCallInfo(RealTimeSequence.FilePath, null, parametersAssignment.ToArray(), false, 1000);
                // Each session gets a unique name from a new GUID in 32-digit form without
                // hyphens; IsEventSenderValid later matches events to the session by that name.
                StimulusProfileSession = _gatewayBindingManager.CreateStimulusProfileSession(Guid.NewGuid().ToString("N"), new[] { sequenceCallInfo });
                createdStimulusProfile = true;

                // The first sequence name selects the top-level control. Its handlers are attached
                // before Deploy and Run, so events raised from then on reach them.
                TopLevelSequenceControl = StimulusProfileSession.Sequence[StimulusProfileSession.SequenceNames[0]];

                TopLevelSequenceControl.StateChange         +=   TopLevelSequenceControlOnStateChange;
                TopLevelSequenceControl.SequenceComplete    +=   TopLevelSequenceControlOnSequenceComplete;

                string guid;
                StimulusProfileSession.Deploy(false, out guid, out result);
            }

            if (!result.IsError)
            {
                StimulusProfileSession.Run(out result);
            }

            // Rolls back only a session created in this call: it undeploys if needed (ignoring
            // that result), detaches the handlers and clears the fields so that the next Start
            // builds a new session. A failing Run on a reused session leaves that session in
            // place.
            if (result.IsError && createdStimulusProfile)
            {
                if (StimulusProfileSession.Deployed)
                {
                    StimulusProfileSession.Undeploy(out _);
                }

                TopLevelSequenceControl.StateChange     -= TopLevelSequenceControlOnStateChange;
                TopLevelSequenceControl.SequenceComplete -= TopLevelSequenceControlOnSequenceComplete;
                TopLevelSequenceControl = null;
                StimulusProfileSession = null;
            }

            return result;
        }

        private void TopLevelSequenceControlOnStateChange(object sender, SequenceStateChangeEventArgs e)
        {
            // The callback only queues the sender and arguments; the state work happens in the
            // handler below, which takes StateLock itself.
            SequentialEventHandlingThread.QueueWorkItem(TopLevelSequenceControlOnStateChangeAsyncHandler, sender, e);
        }

        private void TopLevelSequenceControlOnStateChangeAsyncHandler(object sender, object eventArgs)
        {
            SequenceStateChangeEventArgs stateChangeEventArgs = (SequenceStateChangeEventArgs)eventArgs;
            ISequenceControl sequenceControl = sender as ISequenceControl;
            ELNELIOTrace.Instance.TraceMsg($"Got StateChange event from {sequenceControl.InstanceNumber}:{sequenceControl.Name}! New state is {stateChangeEventArgs.state} - (aborted: {stateChangeEventArgs.aborted})");
            // Aborted changes are ignored, and only Started and Paused change the state here;
            // Stopped and Terminated come from SequenceComplete.
            if (!stateChangeEventArgs.aborted)
            {
                switch (stateChangeEventArgs.state)
                {
                    case SequenceState.SequenceStateStarted:
                        {
                            lock (StateLock)
                            {
                                // Events whose owner isn't the current session are dropped, such
                                // as a late event after the session was cleared.
                                if (IsEventSenderValid(sequenceControl))
                                {
                                    ScriptState = ScriptState.ScriptStateRunning;
                                }
                            }

                            break;
                        }

                    case SequenceState.SequenceStatePaused:
                        {
                            lock (StateLock)
                            {
                                if (IsEventSenderValid(sequenceControl))
                                {
                                    ScriptState = ScriptState.ScriptStatePaused;
                                }
                            }

                            break;
                        }
                }
            }
        }

        private void TopLevelSequenceControlOnSequenceComplete(object sender, SequenceCompleteEventArgs sequenceCompleteEventArgs)
        {
            SequentialEventHandlingThread.QueueWorkItem(TopLevelSequenceControlOnSequenceCompleteAsyncHandler, sender, sequenceCompleteEventArgs);
        }

        private void TopLevelSequenceControlOnSequenceCompleteAsyncHandler(object sender, object eventArgs)
        {
            SequenceCompleteEventArgs sequenceCompleteEventArgs = eventArgs as SequenceCompleteEventArgs;
            // Events with no sender, or with arguments of another type, are ignored.
            if ((sender == null) || (sequenceCompleteEventArgs == null))
            {
                return;
            }

            lock (StateLock)
            {
                ISequenceControl sequenceControl = sender as ISequenceControl;
                if (!IsEventSenderValid(sequenceControl))
                {
                    return;
                }

                // An aborted completion stores a stop info that pairs the client-triggered-stop
                // code with the sequence's own error code and message, then moves the script to
                // Stopped.
                if (sequenceCompleteEventArgs.Aborted)
                {
                    TestbenchPortException  e = TestbenchPortExceptionFactory.Create_eCOMMON_SCRIPT_CLIENT_TRIGGERED_STOP();
                    var error = sequenceCompleteEventArgs.Error;
                    _stopInfo = new ELNELIOErrorInfo(e.Code, e.CodeDescription, null, error.Code, error.Message);
                    ScriptState = ScriptState.ScriptStateStopped;
                }
                else
                {
                    // On normal completion the return value is stored under the return variable's
                    // identifier, but only if that entry is marked as a return parameter.
                    // GetParameterValue reads this value in Terminated.
                    string name = RealTimeSequence.Variables.ReturnType.Identifier;
                    ParameterData parameterData;
                    if (ParametersData.TryGetValue(name, out parameterData))
                    {
                        if (parameterData.ScriptParameterInfo.Type == ScriptParameterType.ScriptParameterTypeReturn)
                        {
                            parameterData.ScriptParameterValue = sequenceCompleteEventArgs.ReturnValue;
                        }
                    }

                    ScriptState = ScriptState.ScriptStateTerminated;
                }
            }
        }

        /// <summary>
        /// Events are matched by owner name against the current session; with no session or no
        /// owner, the event can't belong to this script.
        /// </summary>
        private bool IsEventSenderValid(ISequenceControl sequenceControl)
        {
            if (StimulusProfileSession == null)
            {
                return false;
            }

            if (sequenceControl.Owner == null)
            {
                return false;
            }
            
            if (StimulusProfileSession.Name != sequenceControl.Owner.Name)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Both helpers run with StateLock held. Unregistering tolerates the list having been
        /// nulled by DoDispose.
        /// </summary>
        private void RegisterForScriptStateChangeEvent(WaitForScriptStateInfo waitForScriptStateInfo)
        {
            _waitingForScriptStates.Add(waitForScriptStateInfo);
        }

        private void UnregisterForScriptStateChangeEvent(WaitForScriptStateInfo waitForScriptStateInfo)
        {
            _waitingForScriptStates?.Remove(waitForScriptStateInfo);
        }

        /// <summary>
        /// One ParametersData entry: the public parameter info, the current value, and the sequence
        /// declaration. The value is null until set, or holds the return value after completion;
        /// the declaration's default value is passed to the conversion in SetParameterValue.
        /// </summary>
        protected class ParameterData
        {
            public IScriptParameterInfo                   ScriptParameterInfo { get; set; }
            public DataResource                           ScriptParameterValue { get; set; }
            public AbstractDeclaration RTSequenceParameterInfo { get; set; }
        }

        /// <summary>
        /// One pending wait: the handle to signal, the states that release it, and the state that
        /// actually did.
        /// </summary>
        private class WaitForScriptStateInfo
        {
            public EventWaitHandle EventWaitHandle { get; set; }
            public IList<ScriptState> WaitStates { get; set; }
            public ScriptState ScriptState { get; set; }
        }

        /// <summary>
        /// Called by LoadToTarget under StateLock. StartInternal later reads
        /// RealTimeSequence.FilePath and completion reads its return variable, so RealTimeSequence
        /// must be set by then.
        /// </summary>
        protected abstract void CreateRealTimeSequences();
    }
}
