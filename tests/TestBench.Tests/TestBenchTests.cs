/*
 * A single xUnit test builds a VeriStand test bench, checks its reported name, version and port
 * types, then calls nine of its factories once each, comparing values where the created object
 * exposes one.
 */
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using Xunit;

namespace TestBench.Tests
{
    public class TestBenchTests
    {
        [Fact]
        public void TestBenchDescribesItselfAndHandsOutWorkingFactories()
        {
            var testBench = new ASAM.XIL.Implementation.VeriStand.TestBench.TestBench();

            Assert.Equal("VeriStand ASAM XIL Interface", testBench.ProductName);
            Assert.Equal("2.1", testBench.ProductVersion);
            // Assert.Equal compares sequences element by element, so this passes only when IMAPort
            // is the sole available port type.
            Assert.Equal(new[] { typeof(IMAPort) }, testBench.AvailablePortTypes);
            IFloatVectorValue vector = testBench.ValueFactory.CreateFloatVectorValue(new[] { 1.0, 2.0 });
            Assert.Equal(new[] { 1.0, 2.0 }, vector.Value);
            Assert.Equal(4.0, testBench.SymbolFactory.CreateConstSymbolByValue(4.0).Value);
            Assert.Equal(2.5, testBench.WatcherFactory.CreateDurationWatcher(2.5).Duration);
            // From here the test checks only that each factory returns a non-null object; the
            // passed names and file name are never inspected.
            Assert.NotNull(testBench.SignalFactory.CreateSignalDescriptionSet());
            Assert.NotNull(testBench.CapturingFactory.CreateCaptureResultMemoryWriter());
            Assert.NotNull(testBench.SignalGeneratorFactory.CreateSignalGenerator());
            Assert.NotNull(testBench.EESPortFactory.CreateEESPort("EES"));
            Assert.NotNull(testBench.TargetScriptFactory.CreateTargetScriptFileReaderByFileName("script.nivsseq"));
            Assert.NotNull(testBench.MAPortFactory.CreateMAPort("MA"));
        }
    }
}
