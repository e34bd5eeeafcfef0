// Stand-in for NI VeriStand's ClientAPI: data logging on the in-process gateway. A session samples the channels of its
// log file's channel groups from the gateway's channel store on a background thread, in real time at the specification's
// custom rate, and evaluates its triggers on each sample: formulas by the sequence VM's expression parser, their variables
// mapped to channels and seqtime() counting from the sample at which the trigger was armed (the session start for the start
// trigger, the logging start for the stop trigger); no start trigger starts at once, no stop trigger logs until stopped.
// Log file format: a UsiFile "TDMS" per logged stretch (a start-to-stop segment or a time segment; the first at the log
// file's path, the next ones with "_1", "_2"... added), one group per channel group holding its channels' samples; the
// file timestamp is the LabVIEW time of the file's first sample; with TimeChannelOptions.ePROVIDE_INFO the group's time
// channel holds one value, the sample increment in seconds (the sample times themselves are implicit).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using NationalInstruments.CBSCommon.UsiDotNetApi;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using NationalInstruments.VeriStand.VirtualMachine;
using NationalInstruments.VeriStand.VMWrapper;
using NI.USI;

namespace NationalInstruments.VeriStand.ClientAPI.Logging
{
    internal class DataLogging : IDataLogging
    {
        private readonly Gateway _gateway;
        private readonly Dictionary<string, Session> _sessions = new Dictionary<string, Session>();

        internal DataLogging(Gateway gateway)
        {
            _gateway = gateway;
        }

        public event EventHandler<DataLoggingSessionStateChangeEventArgs> DataLoggingSessionStateChange;

        public event EventHandler<LogFileClosedEventArgs> LogFileClosed;

        public event EventHandler<DataLoggingSessionStopEventArgs> DataLoggingSessionStop;

        public Error StartDataLoggingSession(string sessionName, DataLoggingSpecification specification)
        {
            var session = new Session { Name = sessionName, Specification = specification, Rate = specification.CustomRate };
            try
            {
                session.StartTrigger = new TriggerCondition(specification.StartTrigger, true);
                session.StopTrigger = new TriggerCondition(specification.StopTrigger, false);
            }
            catch (FormatException e)
            {
                return new Error(ErrorCode.ConfigurationNotCorrect, e.Message);
            }
            lock (_sessions)
            {
                if (_gateway.Channels == null || !(session.Rate > 0) || _sessions.ContainsKey(sessionName))
                {
                    return new Error(ErrorCode.ConfigurationNotCorrect, $"Data logging session '{sessionName}' cannot start.");
                }
                _sessions.Add(sessionName, session);
            }
            session.Thread = new Thread(() => Run(session)) { IsBackground = true, Name = "Data logging " + sessionName };
            session.Thread.Start();
            return Error.NoError;
        }

        public Error StopDataLoggingSession(string sessionName, out string[] logFilePaths)
        {
            Session session;
            lock (_sessions)
            {
                _sessions.Remove(sessionName, out session);
            }
            logFilePaths = new string[0];
            if (session == null)
            {
                return new Error(ErrorCode.ConfigurationNotCorrect, $"No data logging session '{sessionName}'.");
            }
            session.Stopping.Set();
            session.Thread.Join();
            logFilePaths = session.Files.ToArray();
            return Error.NoError;
        }

        private void Run(Session session)
        {
            DataLoggingSpecification specification = session.Specification;
            double rate = session.Rate;
            int preCount = (int)Math.Round(Math.Max(specification.PreTriggerDuration, 0) * rate);
            int delayCount = (int)Math.Round(Math.Max(-specification.PreTriggerDuration, 0) * rate);
            int postCount = (int)Math.Round(specification.PostTriggerDuration * rate);
            int segmentCount = specification.SegmentingSpecification == null ? 0 : Math.Max(1, (int)Math.Round(specification.SegmentingSpecification.SegmentDuration * rate));
            long retriggers = specification.RetriggerCount;
            string[] paths = specification.LogFile.ChannelGroups.SelectMany(group => group.Channels.Values).ToArray();
            var preTrigger = new Queue<double[]>();
            List<double[]> rows = null;
            long first = 0;
            int delay = -1;
            int post = -1;
            session.T0 = TimeConvertor.UnixTimestampToLabVIEWTimestamp(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0);
            var clock = Stopwatch.StartNew();
            session.StartTrigger.Arm(rate);
            RaiseState(session, DataLoggingSessionState.eWAITING_FOR_TRIGGER);
            for (long k = 0; !session.Stopping.WaitOne((int)Math.Max(0, k * 1000 / rate - clock.ElapsedMilliseconds)); k++)
            {
                ChannelStore store = _gateway.Channels;
                if (store == null)
                {
                    if (specification.StopLogOnDataLoss)
                    {
                        break;
                    }
                    continue;
                }
                var sample = new Dictionary<string, double>();
                // Logged values come from the stub's channel store, which holds only defaults and
                // written values. In VeriStand, logged channels carry the live data produced by
                // the engine.
                Func<string, double> read = path => sample.TryGetValue(path, out double value) ? value : sample[path] = Read(store, path);
                double[] row = paths.Select(read).ToArray();
                if (rows == null)
                {
                    if (delay < 0 && session.StartTrigger.Fires(read))
                    {
                        delay = delayCount;
                    }
                    if (delay != 0)
                    {
                        if (delay > 0)
                        {
                            delay--;
                        }
                        else
                        {
                            preTrigger.Enqueue(row);
                            if (preTrigger.Count > preCount)
                            {
                                preTrigger.Dequeue();
                            }
                        }
                        continue;
                    }
                    rows = preTrigger.ToList();
                    first = k - rows.Count;
                    preTrigger.Clear();
                    delay = -1;
                    post = -1;
                    session.StopTrigger.Arm(rate);
                    RaiseState(session, DataLoggingSessionState.eLOGGING_IN_PROGRESS);
                }
                rows.Add(row);
                if (post < 0 && session.StopTrigger.Fires(read))
                {
                    post = postCount;
                }
                if (post >= 0 && post-- == 0)
                {
                    WriteLogFile(session, rows, first);
                    rows = null;
                    RaiseState(session, DataLoggingSessionState.eLOG_SEGMENT_COMPLETE);
                    if (retriggers-- > 0)
                    {
                        session.StartTrigger.Arm(rate);
                        RaiseState(session, DataLoggingSessionState.eWAITING_FOR_TRIGGER);
                    }
                    else
                    {
                        RaiseState(session, DataLoggingSessionState.eLOG_COMPLETE);
                        session.Stopping.WaitOne();
                    }
                }
                else if (rows.Count == segmentCount)
                {
                    WriteLogFile(session, rows, first);
                    rows = new List<double[]>();
                    first = k + 1;
                    RaiseState(session, DataLoggingSessionState.eLOG_SEGMENT_COMPLETE);
                }
            }
            if (rows != null && rows.Count > 0)
            {
                WriteLogFile(session, rows, first);
            }
            DataLoggingSessionStop?.Invoke(this, new DataLoggingSessionStopEventArgs { SessionName = session.Name });
        }

        private static double Read(ChannelStore store, string path)
        {
            return store.TryGet(path, out double[] values) ? values[0] : double.NaN;
        }

        private void RaiseState(Session session, DataLoggingSessionState state)
        {
            DataLoggingSessionStateChange?.Invoke(this, new DataLoggingSessionStateChangeEventArgs { SessionName = session.Name, State = state });
        }

        private void WriteLogFile(Session session, List<double[]> rows, long first)
        {
            TdmsLogFile logFile = session.Specification.LogFile;
            string path = session.Files.Count == 0 ? logFile.FilePath : Path.Combine(Path.GetDirectoryName(logFile.FilePath),
                $"{Path.GetFileNameWithoutExtension(logFile.FilePath)}_{session.Files.Count}{Path.GetExtension(logFile.FilePath)}");
            using (var file = new UsiFile(path, "TDMS", tUsiOpenMode.USI_FILE_NEW_READ_WRITE))
            {
                int column = 0;
                file.SetChannelGroups(logFile.ChannelGroups.Select(group =>
                {
                    var channels = new List<UsiChannel>();
                    if ((group.TimeChannelOptions & TimeChannelOptions.ePROVIDE_INFO) != 0)
                    {
                        channels.Add(new UsiChannel(group.TimeChannelName, tUsiType.USI_DOUBLE, "s"));
                        channels[0].AppendDoubleData(new[] { 1 / session.Rate });
                    }
                    foreach (string name in group.Channels.Keys)
                    {
                        int index = column++;
                        channels.Add(new UsiChannel(name, tUsiType.USI_DOUBLE, string.Empty));
                        channels[channels.Count - 1].AppendDoubleData(rows.Select(row => row[index]).ToArray());
                    }
                    var usiGroup = new UsiChannelGroup(group.Name);
                    usiGroup.SetChannels(channels.ToArray());
                    return usiGroup;
                }).ToArray());
                file.FileTimestamp = session.T0 + first / session.Rate;
                file.CommitTransaction();
            }
            session.Files.Add(path);
            LogFileClosed?.Invoke(this, new LogFileClosedEventArgs { SessionName = session.Name, LogFilePath = path });
        }

        private class Session
        {
            public string Name;
            public DataLoggingSpecification Specification;
            public double Rate;
            public double T0;
            public TriggerCondition StartTrigger;
            public TriggerCondition StopTrigger;
            public Thread Thread;
            public readonly ManualResetEvent Stopping = new ManualResetEvent(false);
            public readonly List<string> Files = new List<string>();
        }

        // A trigger compiled once; each Arm starts a fresh machine whose channels are the values of the mapped channels.
        private class TriggerCondition : IExpressionScope
        {
            private readonly Node _node;
            private readonly string[] _variables = new string[0];
            private readonly string[] _channels = new string[0];
            private readonly bool _fires;
            private Machine _machine;

            public TriggerCondition(Trigger trigger, bool firesWhenAbsent)
            {
                _fires = trigger is DefaultTrigger defaultTrigger ? defaultTrigger.AutoStart : firesWhenAbsent;
                if (trigger is FormulaTrigger formula)
                {
                    _variables = formula.VariableMappings.Keys.ToArray();
                    _channels = formula.VariableMappings.Values.ToArray();
                    _node = ExpressionParser.Parse(formula.Formula, this);
                }
            }

            public void Arm(double rate)
            {
                _machine = new Machine(rate);
                _machine.Start(new SequenceCode(string.Empty, new ParameterDeclaration[0]), new Slot[0]);
            }

            public bool Fires(Func<string, double> read)
            {
                if (_node == null)
                {
                    return _fires;
                }
                _machine.RunStep(_channels.Select(read).ToArray());
                return _node.Eval(_machine.Top) != 0;
            }

            public Node Variable(string name)
            {
                int index = Array.IndexOf(_variables, name);
                if (index < 0)
                {
                    throw new FormatException($"'{name}' is not mapped to a channel.");
                }
                return new Node { Eval = frame => frame.Machine.Channels[index], Slot = frame => new ChannelSlot(frame.Machine, index) };
            }

            public Node Call(string name, Node[] arguments)
            {
                throw new FormatException($"Unknown function '{name}'.");
            }
        }
    }
}
