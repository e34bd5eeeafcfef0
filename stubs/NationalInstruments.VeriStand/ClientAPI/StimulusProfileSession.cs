// Stand-in for NI VeriStand's stimulus profile sessions: sequences compiled against the gateway's channels and run by the
// sequence virtual machine in a background thread at the first target's rate, reading and writing the channel store.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities;
using NationalInstruments.VeriStand.SystemStorage;
using NationalInstruments.VeriStand.VirtualMachine;

namespace NationalInstruments.VeriStand.ClientAPI
{
    internal class StimulusProfileSession : IStimulusProfileSession, IGetChannelInfo
    {
        // the deployed sessions of every gateway by name
        private static readonly ConcurrentDictionary<(Gateway, string), StimulusProfileSession> Sessions = new ConcurrentDictionary<(Gateway, string), StimulusProfileSession>();
        private readonly object _lock = new object();
        private readonly Gateway _gateway;
        private readonly SequenceCallInfo[] _calls;
        private readonly SequenceControl[] _controls;
        private readonly List<string> _channelPaths = new List<string>();
        private ChannelStore _store;
        private double _rate;
        private CompiledInstance[] _compiled;
        private Thread _thread;
        private ManualResetEventSlim _stop;
        private bool _active;

        internal StimulusProfileSession(Gateway gateway, string name, SequenceCallInfo[] calls)
        {
            _gateway = gateway;
            Name = name;
            _calls = calls;
            _controls = calls.Select((call, index) => new SequenceControl(this, call.Name ?? Path.GetFileNameWithoutExtension(call.SequenceFilePath), index)).ToArray();
            Sequence = _controls.ToDictionary(control => control.Name, control => (ISequenceControl)control);
        }

        public string Name { get; }

        public bool Deployed { get; private set; }

        public string[] SequenceNames => _controls.Select(control => control.Name).ToArray();

        public IDictionary<string, ISequenceControl> Sequence { get; }

        internal static StimulusProfileSession Find(Gateway gateway, string name)
        {
            return Sessions.TryGetValue((gateway, name), out var session) ? session : null;
        }

        public void Deploy(bool autoStart, out string sessionGuid, out Error error)
        {
            sessionGuid = Guid.NewGuid().ToString();
            lock (_lock)
            {
                if (!Deployed)
                {
                    try
                    {
                        _store = _gateway.Channels;
                        _rate = _store.SystemDefinition.Root.GetTargets().GetTargetList()[0].TargetRate;
                        _channelPaths.Clear();
                        _compiled = _calls.Select(Compile).ToArray();
                    }
                    catch (Exception ex)
                    {
                        var events = (ex as StimulusProfileCompilationException)?.Events.Select(item => item.Message);
                        error = new Error(ErrorCode.SequenceCompilationFailed, events == null ? ex.Message : string.Join("; ", events));
                        return;
                    }
                    Deployed = true;
                    Sessions[(_gateway, Name)] = this;
                }
            }
            error = Error.NoError;
            if (autoStart)
            {
                Run(out error);
            }
        }

        // returns once the sequences have run their first step, as an engine that has started them
        public void Run(out Error error)
        {
            var started = new ManualResetEventSlim();
            lock (_lock)
            {
                error = Deployed ? Error.NoError : new Error(ErrorCode.StimulusProfileSessionNotDeployed, Name);
                // a session with no sequences starts and ends at once
                if (!Deployed || _active || _compiled.Length == 0)
                {
                    return;
                }
                if (_thread != null && _thread != Thread.CurrentThread)
                {
                    _thread.Join();
                }
                var machine = new VirtualMachine.VMWrapper();
                long[] instances = _compiled.Select(compiled => machine.DeployInstance(compiled, false, _rate, -1)).ToArray();
                var stop = _stop = new ManualResetEventSlim();
                string[] paths = _channelPaths.ToArray();
                _active = true;
                _thread = new Thread(() => Execute(machine, instances, paths, stop, started)) { IsBackground = true, Name = "Stimulus profile " + Name };
                _thread.Start();
            }
            started.Wait();
        }

        public void Stop(out Error error)
        {
            Thread thread;
            lock (_lock)
            {
                _stop?.Set();
                thread = _thread;
            }
            if (thread != null && thread != Thread.CurrentThread)
            {
                thread.Join();
            }
            error = Error.NoError;
        }

        public void Undeploy(out Error error)
        {
            Stop(out error);
            lock (_lock)
            {
                Deployed = false;
                Sessions.TryRemove((_gateway, Name), out _);
            }
        }

        private CompiledInstance Compile(SequenceCallInfo call)
        {
            var compiled = CompilerUtilities.GetCompiledInstance(new Compiler(call.SequenceFilePath, false, null, this, true));
            foreach (var assignment in call.ParameterAssignments ?? new SequenceParameterAssignmentInfo[0])
            {
                compiled.AssignParameter(assignment.Name, assignment.Value);
            }
            return compiled;
        }

        // Each step copies the referenced channels in, steps every running sequence, writes the changed channels back (one
        // change notification for all of them, as one engine step) and then reports the sequences that ended; it then sleeps until the next step is due.
        private void Execute(VirtualMachine.VMWrapper machine, long[] instances, string[] paths, ManualResetEventSlim stop, ManualResetEventSlim started)
        {
            var running = Enumerable.Range(0, _controls.Length).ToList();
            var channels = new double[paths.Length];
            var clock = Stopwatch.StartNew();
            foreach (var control in _controls)
            {
                control.Time = 0;
                control.Started();
            }
            for (long step = 1; running.Count > 0; step++)
            {
                var ended = new List<(int, SequenceCompleteEventArgs)>();
                if (stop.IsSet)
                {
                    ended.AddRange(running.Select(index => (index, new SequenceCompleteEventArgs { Aborted = true, Error = Error.NoError })));
                }
                else
                {
                    for (int i = 0; i < paths.Length; i++)
                    {
                        channels[i] = _store.TryGet(paths[i], out double[] values) ? values[0] : channels[i];
                    }
                    var read = (double[])channels.Clone();
                    foreach (int index in running)
                    {
                        ulong status = 0;
                        long result = machine.RunUntilNextTimeStepInEngine(instances[index], ref status, channels, new uint[0], new double[0]);
                        machine.GetSequenceTime(instances[index], ref _controls[index].Time);
                        if (result != 0)
                        {
                            ended.Add((index, new SequenceCompleteEventArgs { Aborted = true, Error = new Error(ErrorCode.SequenceRunTimeError, _controls[index].Name) }));
                        }
                        else if (status == VirtualMachine.VMWrapper.Completed)
                        {
                            ended.Add((index, new SequenceCompleteEventArgs { Error = Error.NoError, ReturnValue = machine.GetReturnValue(instances[index]) }));
                        }
                    }
                    bool changed = false;
                    for (int i = 0; i < paths.Length; i++)
                    {
                        if (channels[i] != read[i])
                        {
                            changed |= _store.TrySet(paths[i], new[] { channels[i] }, false);
                        }
                    }
                    if (changed)
                    {
                        _store.NotifyValuesChanged();
                    }
                }
                started.Set();
                running.RemoveAll(index => ended.Any(item => item.Item1 == index));
                if (running.Count == 0)
                {
                    lock (_lock)
                    {
                        _active = false;
                    }
                }
                foreach (var (index, args) in ended)
                {
                    machine.UndeployInstance(instances[index]);
                    _controls[index].Complete(args);
                }
                // Steps are paced by a stopwatch on a background thread, not by a target's
                // real-time engine. A late step is not skipped: its wait is zero. For example, at
                // 100 Hz step 3 is due at 0.03 s; if 0.05 s has already passed, it runs at once.
                stop.Wait(TimeSpan.FromSeconds(Math.Max(0, step / _rate - clock.Elapsed.TotalSeconds)));
            }
        }

        public bool DoesChannelExist(string channelPath)
        {
            return _store?.FindChannel(channelPath) != null;
        }

        public int GetChannelDataIndex(string channelPath)
        {
            if (!_channelPaths.Contains(channelPath))
            {
                _channelPaths.Add(channelPath);
            }
            return _channelPaths.IndexOf(channelPath);
        }

        private class SequenceControl : ISequenceControl
        {
            public double Time;

            public SequenceControl(IStimulusProfileSession owner, string name, int instanceNumber)
            {
                Owner = owner;
                Name = name;
                InstanceNumber = instanceNumber;
            }

            public event EventHandler<SequenceStateChangeEventArgs> StateChange;

            public event EventHandler<SequenceCompleteEventArgs> SequenceComplete;

            public string Name { get; }

            public int InstanceNumber { get; }

            public IStimulusProfileSession Owner { get; }

            public double GetSequenceTime(out Error error)
            {
                error = Error.NoError;
                return Time;
            }

            public void Started()
            {
                StateChange?.Invoke(this, new SequenceStateChangeEventArgs { state = SequenceState.SequenceStateStarted });
            }

            public void Complete(SequenceCompleteEventArgs args)
            {
                SequenceComplete?.Invoke(this, args);
            }
        }
    }
}
