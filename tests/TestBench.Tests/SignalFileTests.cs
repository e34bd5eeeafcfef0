/*
 * Checks that signal description sets and signal generators survive being saved and read back
 * through the STI and STZ writers and readers. It also checks that malformed or self-referencing
 * content is rejected with a port exception code. Each test instance works in a fresh temporary
 * folder, which Dispose deletes together with its contents. Equality after a round trip is judged
 * on the text built by Describe, which walks an object's public ASAM interfaces by reflection. Two
 * objects therefore match when all their readable properties and items render the same way.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using Xunit;

namespace TestBench.Tests
{
    public class SignalFileTests : IDisposable
    {
        private readonly ASAM.XIL.Implementation.VeriStand.TestBench.TestBench _testBench = new ASAM.XIL.Implementation.VeriStand.TestBench.TestBench();
        /// <summary>
        /// Created once per test instance, because xUnit constructs the class anew for each test.
        /// </summary>
        private readonly string _folder = Directory.CreateTempSubdirectory("signals").FullName;

        public void Dispose()
        {
            Directory.Delete(_folder, true);
        }

        [Fact]
        public void DescriptionSetKeepsEverySegmentKindThroughStiAndStz()
        {
            var signals = _testBench.SignalFactory;
            var symbols = _testBench.SymbolFactory;
            var watchers = _testBench.WatcherFactory;
            // These constant symbols are reused across many segments, and the round trip has to
            // reproduce every use of them.
            var one = symbols.CreateConstSymbolByValue(1.0);
            var half = symbols.CreateConstSymbolByValue(0.5);

            var basis = signals.CreateSegmentSignalDescriptionByName("Basis");
            // Adds const, ramp, slope, sine, saw, pulse, exp, noise, idle, data file, signal
            // value, loop and operation segments. Condition and duration watchers, null watchers
            // and a string symbol are mixed in, so that each kind's fields pass through both
            // writers.
            basis.Add(signals.CreateConstSegmentBySymbols(one, watchers.CreateConditionWatcher("Time > 0.5", null), symbols.CreateStringSymbolByValue("Targets/Controller/Aliases/Speed")));
            basis.Add(signals.CreateRampSegmentBySymbols(one, symbols.CreateConstSymbolByValue(-2.0), symbols.CreateConstSymbolByValue(3.25)));
            basis.Add(signals.CreateRampSlopeSegmentBySymbols(one, half, symbols.CreateConstSymbolByValue(0.1), watchers.CreateDurationWatcher(0.75)));
            basis.Add(signals.CreateSineSegmentBySymbols(one, half, one, half, symbols.CreateConstSymbolByValue(-0.25), null));
            basis.Add(signals.CreateSawSegmentBySymbols(one, half, one, half, half, half, null));
            basis.Add(signals.CreatePulseSegmentBySymbols(one, half, one, half, symbols.CreateConstSymbolByValue(0.2), half, null));
            basis.Add(signals.CreateExpSegmentBySymbols(one, one, half, null, symbols.CreateConstSymbolByValue(0.3)));
            basis.Add(signals.CreateNoiseSegmentBySymbols(one, half, half, symbols.CreateConstSymbolByValue(7.0), null));
            basis.Add(signals.CreateIdleSegmentByDuration(one, null));
            basis.Add(signals.CreateDataFileSegmentByParameters("data.mf4", "Time", "Speed", "source", "path", "Group", "source", "path", one, InterpolationTypes.Backward, half, null));
            // The sample values include 2/3, so the text written for this signal value must keep a
            // full-precision double; the .mat check below relies on that.
            var signalValue = _testBench.ValueFactory.CreateSignalValue(_testBench.ValueFactory.CreateFloatVectorValue(new[] { 0.0, 0.5, 1.0 }), _testBench.ValueFactory.CreateFloatVectorValue(new[] { 3.0, -1.5, 2.0 / 3.0 }));
            basis.Add(signals.CreateSignalValueSegmentByValueAndInterpolation(signalValue, InterpolationTypes.Linear));
            var loop = signals.CreateLoopSegmentByLoopCount(3);
            loop.Add(signals.CreateIdleSegmentByDuration(half, null));
            basis.Add(loop);
            // An empty loop is added as well, to check that a loop with no children survives.
            basis.Add(signals.CreateLoopSegmentByLoopCount(2));
            var operation = signals.CreateOperationSegmentBySignalSegmentsAndOperationTypes(signals.CreateIdleSegmentByDuration(one, null), signals.CreateRampSegmentBySymbols(one, half, one), OperationTypes.Multiplication);
            // Custom properties on a segment, and the LoopCount and Comment of the description,
            // are all part of what Describe compares.
            operation.CustomProperties = new Dictionary<string, string> { { "Unit", "V" } };
            basis.Add(operation);
            basis.LoopCount = 4;
            basis.Comment = "every segment kind";

            var follower = signals.CreateSegmentSignalDescriptionByName("Follower");
            // Follower takes its value from Basis through a signal symbol, so the files have to
            // keep a reference between descriptions. Describe prints that reference as @Basis
            // instead of expanding it.
            follower.Add(signals.CreateConstSegmentBySymbols(one, null, symbols.CreateSignalSymbolBySignalDescription(basis)));
            var set = signals.CreateSignalDescriptionSet();
            set.Name = "Stimuli";
            set.Comment = "round trip";
            set.CustomProperties = new Dictionary<string, string> { { "Owner", "test" } };
            // The compared order is Sum, Basis, Follower, so insertion order has to survive even
            // though Sum refers to descriptions listed after it.
            set.Add(signals.CreateOperationSignalDescriptionBySignalDescriptionAndOperationTypes("Sum", basis, follower, OperationTypes.Addition));
            set.Add(basis);
            set.Add(follower);

            string stiFile = Path.Combine(_folder, "set.sti");
            set.Save(signals.CreateSignalDescriptionSetSTIWriterByFileName(stiFile));
            var fromSti = signals.CreateSignalDescriptionSetByReader(signals.CreateSignalDescriptionSetSTIReaderByFileName(stiFile));
            string stzFile = Path.Combine(_folder, "set.stz");
            // Saving an empty set to the STZ path and then saving the full set checks that the
            // second save replaces the first archive's content.
            signals.CreateSignalDescriptionSet().Save(signals.CreateSignalDescriptionSetSTZWriterByFileName(stzFile));
            set.Save(signals.CreateSignalDescriptionSetSTZWriterByFileName(stzFile));
            var fromStz = signals.CreateSignalDescriptionSet();
            fromStz.Load(signals.CreateSignalDescriptionSetSTZReaderByFileName(stzFile));

            foreach (var read in new[] { fromSti, fromStz })
            {
                // Custom properties are rendered sorted by key, so the expected text is
                // Owner=test.
                Assert.Equal(new[] { "Stimuli", "round trip", "Owner=test" }, new[] { read.Name, read.Comment, Describe(read.CustomProperties) });
                // Each description is compared expanded, while references inside it still print
                // only the referenced name.
                Assert.Equal(set.Select(s => Describe(s, true)), read.Select(s => Describe(s, true)));
            }
            // Only set.sti matches *.sti, so writing the STZ archive leaves no extra .sti file
            // next to it.
            Assert.Equal(new[] { "set.sti" }, Directory.GetFiles(_folder, "*.sti").Select(Path.GetFileName));
            // Exactly one .mat file must exist in the folder, and its text holds the signal
            // value's samples with 2/3 written out in full.
            Assert.Contains("3 -1.5 0.6666666666666666", File.ReadAllText(Directory.GetFiles(_folder, "*.mat").Single()));
        }

        [Fact]
        public void SignalGeneratorKeepsAssignmentsThroughStiAndStz()
        {
            var generators = _testBench.SignalGeneratorFactory;
            var signal = _testBench.SignalFactory.CreateSegmentSignalDescriptionByName("Speed");
            signal.Add(_testBench.SignalFactory.CreateIdleSegmentByDuration(_testBench.SymbolFactory.CreateConstSymbolByValue(2.0), null));
            var generator = generators.CreateSignalGenerator();
            generator.SignalDescriptionSet.Add(signal);
            generator.Assignments = new Dictionary<string, string> { { "Speed", "Targets/Controller/Aliases/Speed" } };
            generator.CustomProperties = new Dictionary<string, string> { { "Owner", "test" } };

            // Four readers cover the STI and STZ formats. For each format, one writer is given a
            // file name and one is created without a name, and that writer's FileName is read
            // after saving.
            var readers = new List<ISignalGeneratorReader>();
            generator.Save(generators.CreateSignalGeneratorSTIWriterByFileName(Path.Combine(_folder, "generator.sti")));
            readers.Add(generators.CreateSignalGeneratorSTIReaderByFileName(Path.Combine(_folder, "generator.sti")));
            generator.Save(generators.CreateSignalGeneratorSTZWriterByFileName(Path.Combine(_folder, "generator.stz")));
            readers.Add(generators.CreateSignalGeneratorSTZReaderByFileName(Path.Combine(_folder, "generator.stz")));
            var stiWriter = generators.CreateSignalGeneratorSTIWriter();
            generator.Save(stiWriter);
            readers.Add(generators.CreateSignalGeneratorSTIReaderByFileName(stiWriter.FileName));
            var stzWriter = generators.CreateSignalGeneratorSTZWriter();
            generator.Save(stzWriter);
            readers.Add(generators.CreateSignalGeneratorSTZReaderByFileName(stzWriter.FileName));

            foreach (var reader in readers)
            {
                var read = generators.CreateSignalGenerator();
                read.Load(reader);
                // Each loaded generator must reproduce the assignment, the custom property and the
                // Speed description.
                Assert.Equal("Speed=Targets/Controller/Aliases/Speed", Describe(read.Assignments));
                Assert.Equal("Owner=test", Describe(read.CustomProperties));
                Assert.Equal(Describe(signal, true), Describe(read.SignalDescriptionSet.GetByName("Speed"), true));
            }
            // Dispose deletes only _folder, so the files named by the default writers are removed
            // here.
            File.Delete(stiWriter.FileName);
            File.Delete(stzWriter.FileName);
        }

        [Fact]
        public void EmptySetLoadsButAFileOutsideTheSchemaDoesNot()
        {
            string file = Path.Combine(_folder, "empty.sti");
            var signals = _testBench.SignalFactory;
            // An empty set is written, and when read back it has zero entries.
            signals.CreateSignalDescriptionSet().Save(signals.CreateSignalDescriptionSetSTIWriterByFileName(file));
            var set = signals.CreateSignalDescriptionSet();
            set.Load(signals.CreateSignalDescriptionSetSTIReaderByFileName(file));
            Assert.Equal(0ul, set.Count);

            // Relies on the writer emitting the empty set as a self-closing SignalDescriptionSet
            // element. A bare Signal element placed inside it is then rejected on load with code
            // 1014.
            File.WriteAllText(file, File.ReadAllText(file).Replace("<SignalDescriptionSet />", "<SignalDescriptionSet><Signal /></SignalDescriptionSet>"));
            var error = Assert.ThrowsAny<TestbenchPortException>(() => set.Load(signals.CreateSignalDescriptionSetSTIReaderByFileName(file)));
            Assert.Equal(1014ul, error.Code);
        }

        [Fact]
        public void SelfReferencingSignalIsNotSaved()
        {
            var signals = _testBench.SignalFactory;
            var signal = signals.CreateSegmentSignalDescriptionByName("Echo");
            // The Const segment takes its value from a symbol that points at its own description.
            signal.Add(signals.CreateConstSegmentBySymbols(_testBench.SymbolFactory.CreateConstSymbolByValue(1.0), null, _testBench.SymbolFactory.CreateSignalSymbolBySignalDescription(signal)));
            var set = signals.CreateSignalDescriptionSet();
            set.Add(signal);

            // Save refuses the self-reference with code 1015, and no file is left at the target
            // path.
            var error = Assert.ThrowsAny<TestbenchPortException>(() => set.Save(signals.CreateSignalDescriptionSetSTIWriterByFileName(Path.Combine(_folder, "echo.sti"))));
            Assert.Equal(1015ul, error.Code);
            Assert.False(File.Exists(Path.Combine(_folder, "echo.sti")));
        }

        /// <summary>
        /// Renders a value as comparable text. Null, strings, enums and primitives use
        /// invariant-culture formatting. String dictionaries become key=value pairs sorted by key
        /// and joined by commas, so {Owner: test} gives Owner=test. A signal description reached as
        /// a property value becomes @ plus its name unless expand is set, which stops references
        /// between descriptions from being followed. Anything else becomes its runtime type name
        /// followed by its properties and items in parentheses.
        /// </summary>
        private static string Describe(object value, bool expand = false)
        {
            if (value == null || value is string || value is Enum || value.GetType().IsPrimitive)
            {
                return Convert.ToString(value, CultureInfo.InvariantCulture);
            }
            if (value is IDictionary<string, string> dictionary)
            {
                return string.Join(",", dictionary.OrderBy(e => e.Key).Select(e => e.Key + "=" + e.Value));
            }
            if (value is ISignalDescription description && !expand)
            {
                return "@" + description.Name;
            }
            // Collects properties from every public interface in an ASAM namespace, skipping
            // Attributes and indexers. Property values are rendered with expand false, so a nested
            // description prints only as a reference.
            var parts = value.GetType().GetInterfaces().Where(i => i.IsPublic && i.Namespace.StartsWith("ASAM")).SelectMany(i => i.GetProperties())
                .Where(p => p.Name != "Attributes" && p.GetIndexParameters().Length == 0).Select(p => p.Name + "=" + Describe(p.GetValue(value)));
            if (value is IEnumerable items)
            {
                // Items of a collection, such as the segments of a description, are expanded and
                // kept in their order.
                parts = parts.Concat(items.Cast<object>().Select(item => Describe(item, true)));
            }
            // Distinct drops the duplicate entries produced when several interfaces expose the
            // same property.
            return value.GetType().Name + "(" + string.Join(";", parts.Distinct()) + ")";
        }
    }
}
