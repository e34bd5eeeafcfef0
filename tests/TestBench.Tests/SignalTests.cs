/*
 * Checks the argument rules of the signal and symbol factories, and the name and index rules of a
 * signal description set. Almost every case expects a TestbenchPortException whose Code identifies
 * the broken rule; one empty-string argument raises ArgumentNullException instead.
 */
using System;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using Xunit;

namespace TestBench.Tests
{
    public class SignalTests
    {
        private readonly ASAM.XIL.Implementation.VeriStand.TestBench.TestBench _testBench = new ASAM.XIL.Implementation.VeriStand.TestBench.TestBench();

        [Fact]
        public void SegmentsRejectConstantsOutOfTheirRange()
        {
            var signals = _testBench.SignalFactory;
            var symbols = _testBench.SymbolFactory;
            var one = symbols.CreateConstSymbolByValue(1.0);
            var zero = symbols.CreateConstSymbolByValue(0.0);
            var two = symbols.CreateConstSymbolByValue(2.0);
            // Each entry pairs an expected error code with a call that breaks a rule. The calls
            // use zero or negative constants, out-of-range constants such as 2 or 3e9, null
            // values, an index into an empty loop, and a zero loop count.
            var outOfRange = new (ulong Code, Action Create)[]
            {
                (1002, () => signals.CreateConstSegmentBySymbols(zero, null, one)),
                (1002, () => signals.CreateRampSegmentBySymbols(zero, zero, one)),
                (1002, () => signals.CreateRampSlopeSegmentBySymbols(symbols.CreateConstSymbolByValue(-1.0), one, one, null)),
                (1002, () => signals.CreateSineSegmentBySymbols(one, one, one, one, two, null)),
                (1002, () => signals.CreateSineSegmentBySymbols(one, one, one, zero, one, null)),
                (1002, () => signals.CreateSawSegmentBySymbols(one, one, one, one, two, zero, null)),
                (1002, () => signals.CreateSawSegmentBySymbols(one, one, one, zero, one, zero, null)),
                (1002, () => signals.CreatePulseSegmentBySymbols(one, one, one, one, one, symbols.CreateConstSymbolByValue(-2.0), null)),
                (1002, () => signals.CreateExpSegmentBySymbols(one, one, zero, null, zero)),
                (1002, () => signals.CreateNoiseSegmentBySymbols(one, zero, one, symbols.CreateConstSymbolByValue(3e9), null)),
                (1002, () => signals.CreateIdleSegmentByDuration(zero, null)),
                (1009, () => signals.CreateDataFileSegment().Duration = zero),
                (1001, () => signals.CreateSignalValueSegmentByValueAndInterpolation(null, InterpolationTypes.Linear)),
                (1003, () => signals.CreateLoopSegmentByLoopCount(2).GetByIndex(0)),
                (1002, () => signals.CreateSegmentSignalDescription().LoopCount = 0),
                (1001, () => symbols.CreateSignalSymbolBySignalDescription(null)),
            };
            // ThrowsAny also accepts subclasses of TestbenchPortException, so only the code tells
            // the cases apart.
            foreach (var (code, create) in outOfRange)
            {
                Assert.Equal(code, Assert.ThrowsAny<TestbenchPortException>(create).Code);
            }
            // An empty string as the eighth argument of the data file segment is reported as
            // ArgumentNullException, not through a port exception code.
            Assert.Throws<ArgumentNullException>(() => signals.CreateDataFileSegmentByParameters("data.mf4", "Time", "Speed", "source", "path", "Group", "source", "", one, InterpolationTypes.Linear, one, null));

            // A signal symbol is accepted as the sine's phase, and the segment keeps that same
            // instance.
            var signal = symbols.CreateSignalSymbolBySignalDescription(signals.CreateSegmentSignalDescriptionByName("Phase"));
            var sine = signals.CreateSineSegmentBySymbols(one, one, one, one, signal, null);
            Assert.Same(signal, sine.Phase);
        }

        [Fact]
        public void DescriptionSetKeepsUniqueNamesInOrder()
        {
            var signals = _testBench.SignalFactory;
            var set = signals.CreateSignalDescriptionSet();
            var speed = signals.CreateSegmentSignalDescriptionByName("Speed");
            set.Add(speed);
            // Inserting at index 0 puts Sum ahead of Speed. Sum refers to Speed twice, but that
            // does not change the list of names.
            set.Insert(signals.CreateOperationSignalDescriptionBySignalDescriptionAndOperationTypes("Sum", speed, speed, OperationTypes.Addition), 0);

            Assert.Equal(new[] { "Sum", "Speed" }, set.Names);
            Assert.Same(speed, set.GetByIndex(1));
            // A second description named Speed is rejected, and so is an insert at index 3 when
            // the set holds two. Looking up a missing name fails with a code of its own.
            Assert.Equal(1004ul, Assert.ThrowsAny<TestbenchPortException>(() => set.Add(signals.CreateSegmentSignalDescriptionByName("Speed"))).Code);
            Assert.Equal(1003ul, Assert.ThrowsAny<TestbenchPortException>(() => set.Insert(signals.CreateSegmentSignalDescriptionByName("Load"), 3)).Code);
            Assert.Equal(1005ul, Assert.ThrowsAny<TestbenchPortException>(() => set.GetByName("Load")).Code);
            // RemoveByName returns the removed instance. Afterwards one description remains, so
            // index 1 is out of range.
            Assert.Same(speed, set.RemoveByName("Speed"));
            Assert.False(set.Contains("Speed"));
            Assert.Equal(1003ul, Assert.ThrowsAny<TestbenchPortException>(() => set.RemoveByIndex(1)).Code);
        }
    }
}
