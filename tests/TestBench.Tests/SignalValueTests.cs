/*
 * Checks the samples produced when signal descriptions are evaluated at a sample rate, comparing
 * them with closed-form formulas. CreateSignalGroupValue evaluates a whole set onto one shared
 * time vector, while CreateSignalValue evaluates a single description. Every test uses a rate of
 * 10, so samples are 0.1 s apart. The helpers build constant symbols and segment descriptions, and
 * compare sampled vectors within 1e-9.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using Xunit;

namespace TestBench.Tests
{
    public class SignalValueTests
    {
        private readonly ASAM.XIL.Implementation.VeriStand.TestBench.TestBench _testBench = new ASAM.XIL.Implementation.VeriStand.TestBench.TestBench();

        private ISignalFactory Signals => _testBench.SignalFactory;

        private IConstSymbol C(double value) => _testBench.SymbolFactory.CreateConstSymbolByValue(value);

        private ISegmentSignalDescription Signal(string name, params ISignalSegment[] segments)
        {
            var signal = Signals.CreateSegmentSignalDescriptionByName(name);
            foreach (var segment in segments)
            {
                signal.Add(segment);
            }
            return signal;
        }

        /// <summary>
        /// Assumes a float vector; any other vector type throws InvalidCastException.
        /// </summary>
        private static double[] Values(IVectorValue vector) => ((IFloatVectorValue)vector).Value.ToArray();

        /// <summary>
        /// Compares the vectors pairwise within 1e-9, and on failure names the time along with both
        /// values.
        /// </summary>
        private static void AssertSamples(Func<double, double> formula, double[] times, double[] values)
        {
            Assert.Equal(times.Length, values.Length);
            for (int i = 0; i < times.Length; i++)
            {
                Assert.True(Math.Abs(formula(times[i]) - values[i]) < 1e-9, $"t={times[i]}: expected {formula(times[i])}, got {values[i]}");
            }
        }

        [Fact]
        public void SegmentSignalsSampleTheirFormulasAtTheRateUntilTheLongestEnds()
        {
            var set = Signals.CreateSignalDescriptionSet();
            set.Add(Signal("Const", Signals.CreateConstSegmentBySymbols(C(0.5), null, C(2.0))));
            set.Add(Signal("Ramp", Signals.CreateRampSegmentBySymbols(C(1.0), C(0.0), C(10.0))));
            set.Add(Signal("Sine", Signals.CreateSineSegmentBySymbols(C(1.0), C(1.0), C(2.0), C(0.4), C(0.25), null)));

            // The group spans the longest descriptions, Ramp and Sine at 1 s, with ten samples
            // from 0.0 to 0.9. Const ends at 0.5 s but is expected to stay at 2.0 for every
            // sample.
            var group = set.CreateSignalGroupValue(10.0);

            var times = Values(group.XVector);
            Assert.Equal(Enumerable.Range(0, 10).Select(k => k / 10.0), times);
            Assert.Equal(new[] { "Const", "Ramp", "Sine" }, group.YVectors.Select(y => y.Attributes.Name));
            AssertSamples(t => 2.0, times, Values(group.GetYVectorByIndex(0)));
            AssertSamples(t => 10.0 * t, times, Values(group.GetYVectorByIndex(1)));
            // At t = 0 the expected value is 1 + 2 * sin(2π * 0.25) = 3.
            AssertSamples(t => 1.0 + 2.0 * Math.Sin(2 * Math.PI * (t / 0.4 + 0.25)), times, Values(group.GetYVectorByIndex(2)));
        }

        [Fact]
        public void LoopsRepeatTheirSegmentsFromWhereTheLastEnded()
        {
            // One pass runs the loop's ramp twice over 0.2 s from 0 to 2, sampled as 0 and 1, then
            // holds 9 for 0.1 s, giving 0, 1, 0, 1, 9 over 0.5 s. The description's LoopCount of 2
            // repeats that pass, for ten samples in total.
            var loop = Signals.CreateLoopSegmentByLoopCount(2);
            loop.Add(Signals.CreateRampSegmentBySymbols(C(0.2), C(0.0), C(2.0)));
            var signal = Signal("Loop", loop, Signals.CreateConstSegmentBySymbols(C(0.1), null, C(9.0)));
            signal.LoopCount = 2;

            var value = signal.CreateSignalValue(10.0);

            Assert.Equal(Enumerable.Range(0, 10).Select(k => k / 10.0), Values(value.XVector));
            // Rounding to nine decimals absorbs floating-point error in the computed samples.
            Assert.Equal(new[] { 0.0, 1, 0, 1, 9, 0, 1, 0, 1, 9 }, Values(value.FcnValues).Select(v => Math.Round(v, 9)));
        }

        [Fact]
        public void OperationsCombineTheirOperandsSampleBySample()
        {
            var set = Signals.CreateSignalDescriptionSet();
            // Product multiplies Left, a constant 3 lasting 1 s, by Right, a ramp reaching 5 over
            // 0.5 s. The expectation holds Right at its t = 0.4 value from there on, so at t = 0.9
            // the product is 3 * 4 = 12.
            set.Add(Signals.CreateOperationSignalDescriptionBySignalDescriptionAndOperationTypes("Product",
                Signal("Left", Signals.CreateConstSegmentBySymbols(C(1.0), null, C(3.0))),
                Signal("Right", Signals.CreateRampSegmentBySymbols(C(0.5), C(0.0), C(5.0))), OperationTypes.Multiplication));
            // Sum adds a constant 2 to a slope segment that starts at 1 and rises by 10 per
            // second, both lasting 0.5 s. As with Product, the samples after t = 0.4 keep the last
            // value, 2 + 1 + 4 = 7.
            set.Add(Signal("Sum", Signals.CreateOperationSegmentBySignalSegmentsAndOperationTypes(
                Signals.CreateConstSegmentBySymbols(C(0.5), null, C(2.0)),
                Signals.CreateRampSlopeSegmentBySymbols(C(0.5), C(1.0), C(10.0), null), OperationTypes.Addition)));

            var group = set.CreateSignalGroupValue(10.0);

            var times = Values(group.XVector);
            // The ten samples come from Left's 1 s duration.
            Assert.Equal(10, times.Length);
            AssertSamples(t => 3.0 * 10.0 * Math.Min(t, 0.4), times, Values(group.GetYVectorByIndex(0)));
            AssertSamples(t => 2.0 + 1.0 + 10.0 * Math.Min(t, 0.4), times, Values(group.GetYVectorByIndex(1)));
        }

        [Fact]
        public void ValuesLinkedToAChannelReadItAndAnUnknownChannelFailsToCompile()
        {
            var set = Signals.CreateSignalDescriptionSet();
            set.Add(Signal("Ramp", Signals.CreateRampSegmentBySymbols(C(0.5), C(0.0), C(5.0))));
            // A string symbol naming another description in the set makes Copy sample the same
            // values as Ramp.
            set.Add(Signal("Copy", Signals.CreateConstSegmentBySymbols(C(0.5), null, _testBench.SymbolFactory.CreateStringSymbolByValue("Ramp"))));

            var group = set.CreateSignalGroupValue(10.0);

            Assert.Equal(Values(group.GetYVectorByIndex(0)), Values(group.GetYVectorByIndex(1)));
            // Naming a description that is not in the set fails when the group is evaluated, and
            // the missing name appears in the vendor description.
            set.Add(Signal("Broken", Signals.CreateConstSegmentBySymbols(C(0.5), null, _testBench.SymbolFactory.CreateStringSymbolByValue("Nowhere"))));
            var error = Assert.ThrowsAny<TestbenchPortException>(() => set.CreateSignalGroupValue(10.0));
            Assert.Equal(1021ul, error.Code);
            Assert.Contains("Nowhere", error.VendorCodeDescription);
        }

        [Fact]
        public void AnEmptySetGivesNoValue()
        {
            // A set with no descriptions produces null rather than an empty group.
            Assert.Null(Signals.CreateSignalDescriptionSet().CreateSignalGroupValue(10.0));
        }

        [Fact]
        public void AConditionTimeoutReadFromStiEndsItsSegmentUnderACommaCulture()
        {
            string folder = Directory.CreateTempSubdirectory("values").FullName;
            string file = Path.Combine(folder, "hold.sti");
            var set = Signals.CreateSignalDescriptionSet();
            // The condition 0 > 1 never holds, so the first segment can only end through its
            // timeout.
            set.Add(Signal("Hold", Signals.CreateConstSegmentBySymbols(C(1.0), _testBench.WatcherFactory.CreateConditionWatcher("0 > 1", null), C(2.0)), Signals.CreateConstSegmentBySymbols(C(0.5), null, C(5.0))));
            set.Save(Signals.CreateSignalDescriptionSetSTIWriterByFileName(file));
            // The written file holds a timeout of -1. Replacing it with 0.25 gives the condition
            // watcher a finite timeout that is only known from the file.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<Timeout>-1</Timeout>", "<Timeout>0.25</Timeout>"));
            var culture = CultureInfo.CurrentCulture;
            // Reading under German culture, where the decimal separator is a comma, checks that
            // the 0.25 in the file is still parsed as written.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                var value = Signals.CreateSignalDescriptionSetByReader(Signals.CreateSignalDescriptionSetSTIReaderByFileName(file)).GetByName("Hold").CreateSignalValue(10.0);
                // Samples at 0, 0.1 and 0.2 lie before the 0.25 s timeout and hold 2. The
                // following 0.5 s segment then gives five samples of 5.
                Assert.Equal(new[] { 2.0, 2, 2, 5, 5, 5, 5, 5 }, Values(value.FcnValues));
            }
            finally
            {
                // Restores the culture and removes the temporary folder even when an assertion
                // fails.
                CultureInfo.CurrentCulture = culture;
                Directory.Delete(folder, true);
            }
        }
    }
}
