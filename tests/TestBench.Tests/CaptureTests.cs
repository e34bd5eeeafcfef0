/*
 * Tests the capture feature of the VeriStand-backed ASAM XIL test bench through an MA port. xUnit
 * builds a new instance for each test, so each test gets its own test bench and port, and Dispose
 * runs after it. Each test loads a port configuration from the data folder and creates a capture
 * on Task100 over the Throttle inport and the Speed outport. It then drives Throttle with writes
 * and checks capture states, sample times, values and error codes. Sample times are expected to
 * start at zero and advance by 0.01 s.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using ASAM.XIL.Interfaces.Testbench.MAPort.Enum;
using Xunit;

namespace TestBench.Tests
{
    public class CaptureTests : IDisposable
    {
        private const string Throttle = "Targets/Controller/Models/Engine/Inports/Throttle";
        private const string Speed = "Targets/Controller/Models/Engine/Outports/Speed";
        private const string Task = "Task100";
        /// <summary>
        /// Resolved next to the test assembly; the port configurations sit in its capture and
        /// maport subfolders.
        /// </summary>
        private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "data");
        private readonly ASAM.XIL.Implementation.VeriStand.TestBench.TestBench _testBench = new ASAM.XIL.Implementation.VeriStand.TestBench.TestBench();
        private readonly IMAPort _port;
        /// <summary>
        /// Kept in a field so Dispose can release it even when an assertion fails partway through a
        /// test; CreateCapture sets it.
        /// </summary>
        private ICapture _capture;

        public CaptureTests()
        {
            _port = _testBench.MAPortFactory.CreateMAPort("MA");
        }

        /// <summary>
        /// Releases the capture before the port and disconnects the port only when it is not
        /// already disconnected.
        /// </summary>
        public void Dispose()
        {
            _capture?.Dispose();
            if (_port.State != MAPortState.eDISCONNECTED)
            {
                _port.Disconnect();
            }
        }

        /// <summary>
        /// Configures the port before creating the capture from it, and sets the variables while
        /// the capture is still unstarted; the last test shows that setting Variables after Start
        /// fails with 1008.
        /// </summary>
        private ICapture CreateCapture(string portConfig)
        {
            _port.Configure(_port.LoadConfiguration(Path.Combine(DataFolder, portConfig)), false);
            _capture = _port.CreateCapture(Task);
            _capture.Variables = new[] { Throttle, Speed };
            return _capture;
        }

        private void WriteThrottle(double value)
        {
            _port.Write(Throttle, _testBench.ValueFactory.CreateFloatValue(value));
        }

        /// <summary>
        /// The formula's variable "throttle" is mapped to a channel path, so passing an unknown
        /// path lets a test check rejection. The value is interpolated with the current culture;
        /// every value used here is a whole number, so ThrottleAbove(5.0) gives "throttle &gt; 5"
        /// with no decimal separator.
        /// </summary>
        private IConditionWatcher ThrottleAbove(double value, string channel = Throttle)
        {
            return _testBench.WatcherFactory.CreateConditionWatcher($"throttle > {value}", new Dictionary<string, string> { { "throttle", channel } });
        }

        /// <summary>
        /// Assumes a float vector; any other vector type makes the cast throw InvalidCastException.
        /// </summary>
        private static IList<double> Values(IVectorValue vector)
        {
            return ((IFloatVectorValue)vector).Value;
        }

        /// <summary>
        /// Zip pairs times[i + 1] with times[i], so [0, 0.01, 0.02] yields the steps 0.01 and 0.01,
        /// each compared to 6 decimal places. An empty list fails at times[0].
        /// </summary>
        private static void AssertSampleTimes(IList<double> times)
        {
            Assert.Equal(0.0, times[0], 6);
            Assert.All(times.Skip(1).Zip(times, (next, previous) => next - previous), step => Assert.Equal(0.01, step, 6));
        }

        [Fact]
        public void MemoryCaptureFetchesTheChannelSamplesLoggedWhileAChannelChanges()
        {
            // There is no start trigger, yet the capture only reports eACTIVATED right after
            // Start; after the fetch below it reports eRUNNING.
            CreateCapture(Path.Combine("capture", "PortConfig.xml")).Start(_testBench.CapturingFactory.CreateCaptureResultMemoryWriter());
            Assert.Equal(CaptureState.eACTIVATED, _capture.State);
            WriteThrottle(10.0);
            // At 0.01 s per sample, the two sleeps leave roughly 25 and 30 samples for each
            // throttle value.
            Thread.Sleep(250);
            WriteThrottle(20.0);
            Thread.Sleep(300);

            // Fetch(false) returns the samples logged so far without waiting for the capture to
            // end, and logging carries on.
            ICaptureResult fetched = _capture.Fetch(false);
            Assert.Equal(CaptureState.eRUNNING, _capture.State);
            Assert.Equal(new[] { Task }, fetched.SignalGroupNames);
            Assert.Equal(new[] { Throttle, Speed }, fetched.GetVariableNames(Task));
            ISignalGroupValue group = fetched.GetSignalGroupValue(Task);
            AssertSampleTimes(Values(group.XVector));
            IList<double> throttle = Values(fetched.ExtractSignalValue(Task, Throttle).FcnValues);
            // Zeros from samples logged before the first write are filtered out. The ordering
            // check fails if a 10 ever follows a 20.
            Assert.Equal(new[] { 10.0, 20.0 }, throttle.Where(value => value != 0.0).Distinct());
            Assert.Equal(throttle.OrderBy(value => value), throttle);
            // YVectors follows the order of Variables, so index 1 is Speed, which stays at 800
            // throughout.
            Assert.All(Values(group.YVectors[1]), speed => Assert.Equal(800.0, speed));
            // CaptureStartTime is checked as Unix seconds falling within the two seconds before
            // now.
            Assert.InRange(fetched.CaptureStartTime, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0 - 2, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0);

            _capture.Stop();
            Assert.Equal(CaptureState.eCONFIGURED, _capture.State);
            // After Stop, CaptureResult holds the whole capture: it has more samples than the
            // earlier fetch, and that fetch is its prefix.
            IList<double> all = Values(_capture.CaptureResult.ExtractSignalValue(Task, Throttle).FcnValues);
            Assert.True(all.Count > throttle.Count);
            Assert.Equal(throttle, all.Take(throttle.Count));
        }

        [Fact]
        public void StartTriggerByConditionAndStopTriggerByDurationBoundTheCapture()
        {
            CreateCapture(Path.Combine("maport", "PortConfig.xml"));
            _capture.SetStartTriggerCondition(ThrottleAbove(5.0));
            _capture.SetStopTriggerCondition(_testBench.WatcherFactory.CreateDurationWatcher(0.2));
            _capture.Start(_testBench.CapturingFactory.CreateCaptureResultMemoryWriter());
            // Throttle has not been written yet, so the start condition has not fired and the
            // capture is still only activated.
            Thread.Sleep(150);
            Assert.Equal(CaptureState.eACTIVATED, _capture.State);
            WriteThrottle(10.0);

            // Fetch(true) waits until the stop trigger ends the capture, which then reports
            // eFINISHED.
            ICaptureResult result = _capture.Fetch(true);
            Assert.Equal(CaptureState.eFINISHED, _capture.State);
            IList<double> times = Values(result.GetSignalGroupValue(Task).XVector);
            AssertSampleTimes(times);
            // A last time of 0.21 at 0.01 s steps from zero means 22 samples were logged.
            Assert.Equal(0.21, times.Last(), 6);
            // Logging began only once the write made the condition true, so every logged throttle
            // sample is 10.
            Assert.All(Values(result.ExtractSignalValue(Task, Throttle).FcnValues), throttle => Assert.Equal(10.0, throttle));
            _capture.Stop();
            Assert.Equal(CaptureState.eCONFIGURED, _capture.State);
        }

        [Fact]
        public void TriggerDelaysAndRetriggeringShapeTheCapture()
        {
            CreateCapture(Path.Combine("maport", "PortConfig.xml"));
            // The expected result holds two windows of 15 samples each. Each window spans 0.14 s,
            // and the second starts 0.06 s after the first ends.
            _capture.Retriggering = 1;
            _capture.SetStartTriggerCondition(ThrottleAbove(5.0), 0.05);
            _capture.SetStopTriggerCondition(_testBench.WatcherFactory.CreateDurationWatcher(0.1), 0.03);
            _capture.Start(_testBench.CapturingFactory.CreateCaptureResultMemoryWriter());
            WriteThrottle(10.0);

            IList<double> times = Values(_capture.Fetch(true).GetSignalGroupValue(Task).XVector);
            Assert.Equal(30, times.Count);
            AssertSampleTimes(times.Take(15).ToList());
            Assert.Equal(0.06, times[15] - times[14], 6);
            Assert.Equal(0.14, times[29] - times[15], 6);
            _capture.Stop();
        }

        [Fact]
        public void CaptureStartsAgainAfterItsLoggingSessionFailedToStart()
        {
            CreateCapture(Path.Combine("maport", "PortConfig.xml"));
            // The formula "throttle >" is incomplete, so Start fails with code 1999; the test then
            // checks that the same capture can still be started with a valid trigger.
            _capture.SetStartTriggerCondition(_testBench.WatcherFactory.CreateConditionWatcher("throttle >", new Dictionary<string, string> { { "throttle", Throttle } }));
            Assert.Equal(1999ul, Assert.ThrowsAny<TestbenchPortException>(() => _capture.Start(_testBench.CapturingFactory.CreateCaptureResultMemoryWriter())).Code);

            _capture.SetStartTriggerCondition(ThrottleAbove(5.0));
            _capture.Start(_testBench.CapturingFactory.CreateCaptureResultMemoryWriter());
            WriteThrottle(10.0);
            Thread.Sleep(200);
            _capture.Stop();
            // The trigger fired only after the write, so 10 is the only throttle value captured.
            Assert.Equal(new[] { 10.0 }, Values(_capture.CaptureResult.ExtractSignalValue(Task, Throttle).FcnValues).Distinct());
        }

        [Fact]
        public void MDFWriterWritesTheCaptureThatTheMDFReaderReadsBack()
        {
            // A fresh GUID name keeps runs from sharing a file, and the finally block deletes it
            // even when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".mf4");
            try
            {
                CreateCapture(Path.Combine("maport", "PortConfig.xml")).Start(_testBench.CapturingFactory.CreateCaptureResultMDFWriterByFileName(file));
                // With the MDF file writer, Fetch is rejected with code 1029 while the capture is
                // logging.
                Assert.Equal(1029ul, Assert.ThrowsAny<TestbenchPortException>(() => _capture.Fetch(false)).Code);
                WriteThrottle(30.0);
                Thread.Sleep(300);
                _capture.Stop();
                ICaptureResult captured = _capture.CaptureResult;

                ICaptureResultMDFReader reader = _testBench.CapturingFactory.CreateCaptureResultMDFReaderByFileName(file);
                reader.Load(out ICaptureResult read);
                Assert.Equal("4.0", reader.Version);
                Assert.Equal(new[] { Task }, read.SignalGroupNames);
                Assert.Equal(new[] { Throttle, Speed }, read.GetVariableNames(Task));
                // The start time read back must match the in-memory result to 3 decimal places,
                // and the throttle samples must match exactly.
                Assert.Equal(captured.CaptureStartTime, read.CaptureStartTime, 3);
                IList<double> times = Values(read.GetSignalGroupValue(Task).XVector);
                AssertSampleTimes(times);
                Assert.True(times.Count > 10);
                Assert.Equal(Values(captured.ExtractSignalValue(Task, Throttle).FcnValues), Values(read.ExtractSignalValue(Task, Throttle).FcnValues));
                // The write came before the sleep, so the last sample in the file holds 30.
                Assert.Equal(30.0, Values(read.ExtractSignalValue(Task, Throttle).FcnValues).Last());
                Assert.All(Values(read.ExtractSignalValue(Task, Speed).FcnValues), speed => Assert.Equal(800.0, speed));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void CaptureRejectsUnknownVariablesAndCallsInTheWrongState()
        {
            CreateCapture(Path.Combine("maport", "PortConfig.xml"));
            // Both an unknown variable and a watcher mapped to an unknown channel give 1006; Stop
            // before Start gives 1008, the wrong-state code.
            Assert.Equal(1006ul, Assert.ThrowsAny<TestbenchPortException>(() => _capture.Variables = new[] { Throttle, "Targets/Controller/Nowhere" }).Code);
            Assert.Equal(1006ul, Assert.ThrowsAny<TestbenchPortException>(() => _capture.SetStartTriggerCondition(ThrottleAbove(1.0, "Targets/Controller/Nowhere"))).Code);
            Assert.Equal(1008ul, Assert.ThrowsAny<TestbenchPortException>(() => _capture.Stop()).Code);

            // A threshold of 1000 is never reached, so the capture stays waiting for its trigger,
            // and the calls below are checked in that state.
            _capture.SetStartTriggerCondition(ThrottleAbove(1000.0));
            _capture.Start(_testBench.CapturingFactory.CreateCaptureResultMemoryWriter());
            Assert.Equal(1008ul, Assert.ThrowsAny<TestbenchPortException>(() => _capture.Variables = new[] { Speed }).Code);
            Assert.Equal(1008ul, Assert.ThrowsAny<TestbenchPortException>(() => _capture.Start(_testBench.CapturingFactory.CreateCaptureResultMemoryWriter())).Code);
            Assert.Equal(1008ul, Assert.ThrowsAny<TestbenchPortException>(() => _capture.CaptureResult).Code);

            _capture.Stop();
            Assert.Equal(CaptureState.eCONFIGURED, _capture.State);
            // The trigger never fired, so the stopped capture holds no throttle samples.
            Assert.Empty(Values(_capture.CaptureResult.ExtractSignalValue(Task, Throttle).FcnValues));
        }
    }
}
