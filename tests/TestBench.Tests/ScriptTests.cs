/*
 * Exercises script execution on a configured model-access port. Signal generators built from a
 * one-segment ramp, and target scripts loaded from a sequence file, are loaded to the target,
 * started, polled and stopped, and their effect is checked by reading the throttle inport. xUnit
 * builds a new instance for each test, so every test gets its own port from the constructor, and
 * Dispose disconnects that port afterwards. Most tests follow the order: load or build,
 * LoadToTarget, Start, wait, then inspect. The last test checks which calls fail when that order
 * is broken.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Script.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.TargetScript;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using Xunit;

namespace TestBench.Tests
{
    public class ScriptTests : IDisposable
    {
        /// <summary>
        /// Model inport that the tests read back. The first test drives an alias rather than this
        /// path and still expects the ramp to show up here.
        /// </summary>
        private const string Throttle = "Targets/Controller/Models/Engine/Inports/Throttle";
        private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "data");
        private readonly ASAM.XIL.Implementation.VeriStand.TestBench.TestBench _testBench = new ASAM.XIL.Implementation.VeriStand.TestBench.TestBench();
        private readonly IMAPort _port;

        public ScriptTests()
        {
            _port = _testBench.MAPortFactory.CreateMAPort("MA");
            // The port configuration comes from data/maport under the test output folder.
            _port.Configure(_port.LoadConfiguration(Path.Combine(DataFolder, "maport", "PortConfig.xml")), false);
        }

        public void Dispose()
        {
            _port.Disconnect();
        }

        /// <summary>
        /// Casts to IFloatValue, so a channel holding any other value type throws
        /// InvalidCastException here.
        /// </summary>
        private double ReadThrottle() => ((IFloatValue)_port.Read(Throttle)).Value;

        /// <summary>
        /// Builds a generator with one signal named Ramp that rises linearly from 0 to 10 over
        /// duration seconds. The assignment key matches that signal name, which is how the given
        /// channel is bound to the signal.
        /// </summary>
        private ISignalGenerator RampGenerator(double duration, string channel)
        {
            var signals = _testBench.SignalFactory;
            var ramp = signals.CreateSegmentSignalDescriptionByName("Ramp");
            ramp.Add(signals.CreateRampSegmentBySymbols(_testBench.SymbolFactory.CreateConstSymbolByValue(duration),
                _testBench.SymbolFactory.CreateConstSymbolByValue(0.0), _testBench.SymbolFactory.CreateConstSymbolByValue(10.0)));
            ISignalDescriptionSet set = signals.CreateSignalDescriptionSet();
            set.Add(ramp);
            ISignalGenerator generator = _port.CreateSignalGenerator();
            generator.SignalDescriptionSet = set;
            generator.Assignments = new Dictionary<string, string> { ["Ramp"] = channel };
            return generator;
        }

        [Fact]
        public void SignalGeneratorDrivesItsChannelAlongTheRampUntilItTerminates()
        {
            using ISignalGenerator generator = RampGenerator(0.5, "Aliases/Pedal");
            generator.LoadToTarget();
            Assert.Equal(SignalGeneratorState.Initialized, generator.State);

            generator.Start();
            Assert.Equal(ScriptState.ScriptStateRunning, generator.WaitForState(new[] { ScriptState.ScriptStateRunning }, 2));
            var seen = new List<double>();
            // Samples the throttle every 20 ms for as long as the script runs, which gives about
            // 25 samples for the 0.5 s ramp.
            while (generator.ScriptState == ScriptState.ScriptStateRunning)
            {
                seen.Add(ReadThrottle());
                Thread.Sleep(20);
            }

            Assert.Equal(ScriptState.ScriptStateTerminated, generator.WaitForState(new[] { ScriptState.ScriptStateTerminated }, 2));
            Assert.Equal(SignalGeneratorState.Stopped, generator.State);
            // At least one sample must fall mid-ramp. Comparing the samples with their sorted copy
            // requires that they never decrease.
            Assert.Contains(seen, value => value > 1 && value < 9);
            Assert.Equal(seen.OrderBy(value => value), seen);
            // After termination the channel holds a value near the ramp's end value of 10.
            Assert.InRange(ReadThrottle(), 9.5, 10.0);
            Assert.InRange(generator.ElapsedTime, 0.5, 0.6);
        }

        [Fact]
        public void StopEndsARunningSignalGeneratorWhereItIs()
        {
            using ISignalGenerator generator = RampGenerator(20.0, Throttle);
            generator.LoadToTarget();
            generator.Start();
            generator.WaitForState(new[] { ScriptState.ScriptStateRunning }, 2);
            Thread.Sleep(100);

            generator.Stop();
            double stoppedAt = ReadThrottle();
            // Waiting 50 ms and then reading again shows that the channel keeps the value it had
            // when stopped.
            Thread.Sleep(50);

            Assert.Equal(ScriptState.ScriptStateStopped, generator.ScriptState);
            Assert.Equal(1022ul, generator.StopInfo.Code);
            Assert.Equal(stoppedAt, ReadThrottle());
            Assert.InRange(generator.ElapsedTime, 0.05, 10.0);
            // Ties the frozen value to the 0.5 per second slope: for an elapsed time of 0.21 s the
            // expected value is (0.21 - 0.01) / 2 = 0.1, compared to nine decimal places.
            Assert.Equal((generator.ElapsedTime - 0.01) / 2, stoppedAt, 9);
        }

        [Fact]
        public void TargetScriptRunsASequenceFileWithItsParameterAndReturnsItsResult()
        {
            ITargetScript script = _port.CreateTargetScript();
            script.Load(_testBench.TargetScriptFactory.CreateTargetScriptFileReaderByFileName(Path.Combine(DataFolder, "scripts", "Throttle.nivsseq")));
            // The sequence file declares exactly these two parameters, in this order: an input
            // named Target and a return value named Result. Target reads 1.0 until it is set.
            Assert.Equal(new[] { ("Target", ScriptParameterType.eINPUT), ("Result", ScriptParameterType.ScriptParameterTypeReturn) },
                script.ParameterInfos.Select(info => (info.Name, info.Type)));
            Assert.Equal(1.0, ((IFloatValue)script.GetParameterValue("Target")).Value);

            // Parameter values are set before LoadToTarget.
            script.SetParameterValue("Target", _testBench.ValueFactory.CreateFloatValue(5.0));
            script.LoadToTarget();
            script.Start();

            // After the run the throttle holds the Target value, and Result reads 10.0 for a
            // Target of 5.0.
            Assert.Equal(ScriptState.ScriptStateTerminated, script.WaitForState(new[] { ScriptState.ScriptStateTerminated }, 2));
            Assert.Equal(5.0, ReadThrottle());
            Assert.Equal(10.0, ((IFloatValue)script.GetParameterValue("Result")).Value);

            // DestroyOnTarget returns the script to Idle, and Dispose comes after it.
            script.DestroyOnTarget();
            Assert.Equal(ScriptState.Idle, script.ScriptState);
            script.Dispose();
        }

        [Fact]
        public void DisposeEndsTheWaitsOfOtherThreadsWithAnError()
        {
            ITargetScript script = _port.CreateTargetScript();
            script.Load(_testBench.TargetScriptFactory.CreateTargetScriptFileReaderByFileName(Path.Combine(DataFolder, "scripts", "Throttle.nivsseq")));
            // A timeout of -1 makes this background wait unbounded, so only the Dispose scheduled
            // 200 ms later can end it.
            Task<ScriptState> endless = Task.Factory.StartNew(() => script.WaitForState(new[] { ScriptState.ScriptStateRunning }, -1), TaskCreationOptions.LongRunning);
            Task.Factory.StartNew(() => { Thread.Sleep(200); script.Dispose(); }, TaskCreationOptions.LongRunning);

            // The main thread's 1 s wait outlasts the Dispose, so it fails with a port exception
            // wrapping ObjectDisposedException instead of timing out. The background wait's error
            // arrives wrapped one level deeper, inside the AggregateException thrown by Task.Wait.
            Assert.IsType<ObjectDisposedException>(Assert.ThrowsAny<TestbenchPortException>(() => script.WaitForState(new[] { ScriptState.ScriptStateRunning }, 1)).InnerException);
            Assert.IsType<ObjectDisposedException>(Assert.Throws<AggregateException>(() => endless.Wait(2000)).InnerException.InnerException);
        }

        [Fact]
        public void ScriptsRejectCallsOutOfStateAndReportWhatFailsToRun()
        {
            ITargetScript script = _port.CreateTargetScript();
            script.Load(_testBench.TargetScriptFactory.CreateTargetScriptFileReaderByFileName(Path.Combine(DataFolder, "scripts", "Throttle.nivsseq")));
            // Before LoadToTarget, Start and Stop are rejected with the same code. An unknown
            // parameter name, a return value that has not been produced yet, and a wait that runs
            // past 0.05 s each fail with a code of their own.
            Assert.Equal(1008ul, Assert.ThrowsAny<TestbenchPortException>(() => script.Start()).Code);
            Assert.Equal(1008ul, Assert.ThrowsAny<TestbenchPortException>(() => script.Stop()).Code);
            Assert.Equal(1005ul, Assert.ThrowsAny<TestbenchPortException>(() => script.SetParameterValue("Nope", _testBench.ValueFactory.CreateFloatValue(1.0))).Code);
            Assert.Equal(1023ul, Assert.ThrowsAny<TestbenchPortException>(() => script.GetParameterValue("Result")).Code);
            Assert.Equal(1018ul, Assert.ThrowsAny<TestbenchPortException>(() => script.WaitForState(new[] { ScriptState.ScriptStateRunning }, 0.05)).Code);

            // The following asserts expect the script to still be running with a Target of 1000.
            // While it runs, a parameter cannot be changed and Result is still unavailable.
            script.SetParameterValue("Target", _testBench.ValueFactory.CreateFloatValue(1000.0));
            script.LoadToTarget();
            script.Start();
            script.WaitForState(new[] { ScriptState.ScriptStateRunning }, 2);
            Assert.Equal(1024ul, Assert.ThrowsAny<TestbenchPortException>(() => script.SetParameterValue("Target", _testBench.ValueFactory.CreateFloatValue(1.0))).Code);
            Assert.Equal(1023ul, Assert.ThrowsAny<TestbenchPortException>(() => script.GetParameterValue("Result")).Code);
            script.Stop();
            script.Dispose();

            using ISignalGenerator generator = RampGenerator(0.5, "Targets/Controller/Nope");
            generator.LoadToTarget();
            var error = Assert.ThrowsAny<TestbenchPortException>(() => generator.Start());
            Assert.Contains("Nope", error.VendorCodeDescription);
            Assert.Equal(SignalGeneratorState.Initialized, generator.State);
        }
    }
}
