using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using Xunit;

namespace TestBench.Tests
{
    public class SignalTests
    {
        private readonly ASAM.XIL.Implementation.VeriStand.TestBench.TestBench _testBench = new ASAM.XIL.Implementation.VeriStand.TestBench.TestBench();

        [Fact]
        public void RampSegmentNeedsAPositiveDuration()
        {
            var symbols = _testBench.SymbolFactory;
            var ramp = _testBench.SignalFactory.CreateRampSegmentBySymbols(symbols.CreateConstSymbolByValue(2.0), symbols.CreateConstSymbolByValue(0.0), symbols.CreateConstSymbolByValue(10.0));
            Assert.Equal(SegmentTypes.Ramp, ramp.Type);

            var error = Assert.ThrowsAny<TestbenchPortException>(() => _testBench.SignalFactory.CreateRampSegmentBySymbols(symbols.CreateConstSymbolByValue(0.0), symbols.CreateConstSymbolByValue(0.0), symbols.CreateConstSymbolByValue(10.0)));
            Assert.Equal(1002ul, error.Code);
        }
    }
}
