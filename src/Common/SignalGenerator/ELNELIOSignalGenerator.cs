/*
 * Signal generator that holds signal descriptions, signal-name-to-alias assignments and custom
 * properties, and uses the inherited script machinery to turn them into a VeriStand real-time
 * sequence. Every public member takes StateLock and calls CheckDisposed before touching state. The
 * assignments and the description set can only be replaced while the script is Idle. Load fills
 * this instance from an STI or STZ stimulus file, and Save hands the instance to a writer.
 * CreateRealTimeSequences builds the sequence from the current descriptions and the inverted
 * assignments, and DoDispose drops the fields and deletes that sequence's file.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Script.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator.Enum;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Script;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ASAM.XIL.Implementation.Testbench.Common.Error;


namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator
{
    using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities;
    using ASAM.XIL.Interfaces.Testbench.Common.Script;
    using ASAM.XIL.Interfaces.Testbench.Common.Signal;
    using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

    /// <summary>
    /// Signal generator implementation.
    /// </summary>
    internal class ELNELIOSignalGenerator :
#pragma warning disable CS0618 // Type or member is obsolete
        ELNELIOScript,
#pragma warning restore CS0618 // Type or member is obsolete
        ISignalGenerator
    {
        /// <summary>
        /// There are no signal descriptions with assigned output channels.
        /// </summary>
        private const string NoSignalDescriptionsMappedToChannelsErrMsg = "There are no signal descriptions with assigned output channels.";

        /// <summary>
        /// Holds the assignments (pairs of signal name and signal alias)
        /// </summary>
        IDictionary<string, string> _assignments;

        /// <summary>
        /// Hold the signal definitions.
        /// </summary>
        ISignalDescriptionSet _signalDescriptionSet;

        /// <summary>
        /// Holds the custom properties.
        /// </summary>
        IDictionary<string, string> _customProperties;

        /// <summary>
        /// Creates a new instance of <see cref="ELNELIOSignalGenerator"/>.
        /// </summary>
        /// <param name="gatewayBindingManager">Gateway binding manager</param>
        public ELNELIOSignalGenerator(GatewayBindingManager gatewayBindingManager)
            : base(gatewayBindingManager)
        {
            // All three collections get fresh instances, so the getters return non-null values
            // until the generator is disposed.
            _assignments = new Dictionary<string, string>();
            _customProperties = new Dictionary<string, string>();
            _signalDescriptionSet = new ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal.ELNELIOSignalDescriptionSet();
        }

        /// <inheritdoc/>
        public IDictionary<string, string> Assignments
        {
            get
            {
                lock (StateLock)
                {
                    CheckDisposed();
                    // The live dictionary is returned, not a copy, so callers can edit its entries
                    // in any state; only replacing the whole dictionary is limited by the setter's
                    // Idle check.
                    return _assignments;
                }
            }

            set
            {
                lock (StateLock)
                {
                    CheckDisposed();
                    // Replacement is limited to the Idle state, before the assignments are used to
                    // generate a sequence.
                    CheckState(ScriptState.Idle);

                    _assignments = value;
                }
            }
        }

        /// <inheritdoc/>
        public IDictionary<string, string> CustomProperties
        {
            get
            {
                lock (StateLock)
                {
                    CheckDisposed();
                    return _customProperties;
                }
            }

            set
            {
                lock (StateLock)
                {
                    CheckDisposed();
                    // Unlike Assignments and SignalDescriptionSet, custom properties can be
                    // replaced in any script state.
                    _customProperties = value;
                }
            }
        }

        /// <inheritdoc/>
        public double ElapsedTime
        {
            get
            {
                lock (StateLock)
                {
                    CheckDisposed();

                    // Stays 0 while TopLevelSequenceControl is null, so reading the time before a
                    // sequence control exists does not fail.
                    double elapsedTime = 0;
                    if (TopLevelSequenceControl != null)
                    {
                        NationalInstruments.VeriStand.Error error;
                        elapsedTime = TopLevelSequenceControl.GetSequenceTime(out error);

                        // A VeriStand error from GetSequenceTime becomes an ELAPSEDTIME_FAILED
                        // exception instead of returning the partially read time.
                        if (error.IsError)
                        {
                            throw TestbenchPortExceptionFactory.Create_eCOMMON_ELAPSEDTIME_FAILED();
                        }
                    }

                    return elapsedTime;
                }
            }
        }

        /// <inheritdoc/>
        public ISignalDescriptionSet SignalDescriptionSet
        {
            get
            {
                lock (StateLock)
                {
                    CheckDisposed();
                    return _signalDescriptionSet;
                }
            }

            set
            {
                lock (StateLock)
                {
                    CheckDisposed();
                    CheckState(ScriptState.Idle);

                    _signalDescriptionSet = value;
                }
            }
        }

        /// <inheritdoc/>
        public SignalGeneratorState State
        {
            get
            {
                lock (StateLock)
                {
                    CheckDisposed();

                    // Each script state maps to the matching generator state, except that both
                    // Stopped and Terminated report Stopped; any unmapped value raises OTHER_FAIL.
                    switch (ScriptState)
                    {
                        case ScriptState.Idle:
                            return SignalGeneratorState.Idle;
                        case ScriptState.Initialized:
                            return SignalGeneratorState.Initialized;
                        case ScriptState.PrePocessed:
                            return SignalGeneratorState.PrePocessed;
                        case ScriptState.ScriptStateRunning:
                            return SignalGeneratorState.Running;
                        case ScriptState.ScriptStatePaused:
                            return SignalGeneratorState.Paused;
                        case ScriptState.ScriptStateStopped:
                        case ScriptState.ScriptStateTerminated:
                            return SignalGeneratorState.Stopped;
                        default:
                            throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
                    }
                }
            }
        }

        /// <inheritdoc/>
        public IErrorInfo CheckConsistency()
        {
            throw new NotImplementedException();
        }

        /// <inheritdoc/>
        void ISignalGenerator.Save(ISignalGeneratorWriter writer)
        {
            lock (StateLock)
            {
                CheckDisposed();

                // Forwards to the public Save; StateLock is entered a second time on the same
                // thread, which a C# lock allows.
                Save(writer);
            }
        }

        /// <inheritdoc />
        public void Save(ISignalGeneratorWriter writer)
        {
            lock (StateLock)
            {
                CheckDisposed();

                if (writer == null)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("writer");
                }

                try
                {
                    // Any exception from the writer becomes SAVE_FAILED with only the original
                    // message. This includes the STI and STZ writers refusing a file that already
                    // exists.
                    writer.Save(this);
                }
                catch (Exception ex)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_SAVE_FAILED(ex.Message);
                }
            }
        }

        /// <inheritdoc/>
        void IScript.Dispose()
        {
            lock (StateLock)
            {
                // Both Dispose entry points run the same DoDispose under the lock.
                DoDispose();
            }
        }

        /// <inheritdoc/>
        void IDisposable.Dispose()
        {
            lock (StateLock)
            {
                DoDispose();
            }
        }

        /// <inheritdoc />
        public void Load(ISignalGeneratorReader reader)
        {
            lock (StateLock)
            {
                CheckDisposed();
                // Loading writes into this instance, so it is restricted to Idle like the other
                // setters of generator content.
                CheckState(ScriptState.Idle);

                if (reader == null)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("reader");
                }

                // STI format requested?
                if (reader is ISignalGeneratorSTIReader)
                {
                    // load signal generator from the specified stimulus file

                    try
                    {
                        // The STI file is read straight into this instance. Read errors surface as
                        // LOAD_FAILED carrying the inner message.
                        STIFileIO.Read(((ISignalGeneratorSTIReader)reader).FileName, this);
                    }
                    catch (Exception ex)
                    {
                        throw TestbenchPortExceptionFactory.Create_eCOMMON_LOAD_FAILED(ex.Message);
                    }
                }
                else if (reader is ISignalGeneratorSTZReader)
                {
                    // uncompress specified file and load the signal generator from the stimulus file (STI format)
                    try
                    {
                        // The STZ path uses StzFileIO but follows the same LOAD_FAILED wrapping as
                        // the STI path.
                        StzFileIO.Read(((ISignalGeneratorSTZReader)reader).FileName, this);
                    }
                    catch (Exception ex)
                    {
                        throw TestbenchPortExceptionFactory.Create_eCOMMON_LOAD_FAILED(ex.Message);
                    }
                }
                else
                {
                    // Readers implementing neither STI nor STZ interfaces are rejected outright
                    // rather than wrapped as LOAD_FAILED.
                    throw new NotImplementedException("Not supported reader type.");
                }
            }
        }

        /// <inheritdoc/>
        protected override void CreateRealTimeSequences()
        {
            // Assignments are stored as name to alias but passed to the code generator inverted,
            // alias to name. For example, {"Speed": "S1"} becomes {"S1": "Speed"}. ToDictionary
            // throws if two names share one alias.
            var codeGen = new CodeGenSignalDescriptionSet(SignalDescriptionSet, _assignments.ToDictionary(item => item.Value, item => item.Key));
            codeGen.GenerateCode();

            var realTimeSequence = codeGen.RealTimeSequence;
            // The generated sequence is saved to the temporary directory before being stored in
            // RealTimeSequence. DoDispose later deletes the file at RealTimeSequence.FilePath.
            CodeGenUtilities.SaveRealTimeSequenceToTempDir(realTimeSequence);

            RealTimeSequence = realTimeSequence;
        }

        /// <inheritdoc/>
        protected override void DoDispose()
        {
            // Fields are cleared first so that later member access sees nulls even if the file
            // deletion below fails.
            _signalDescriptionSet = null;
            _assignments = null;
            _customProperties = null;

            try
            {
                // Any exception here is swallowed, including the case where RealTimeSequence is
                // null because no sequence was generated, so base disposal always runs.
                File.Delete(RealTimeSequence.FilePath);
            }
            catch
            {
                // No need to handle this.
            }

            // Base disposal runs last, after this class has released its own state.
            base.DoDispose();
        }
    }
}
