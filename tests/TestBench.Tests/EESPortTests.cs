/*
 * Tests the error-simulation port of the test bench. The constructor builds a fresh bench, an
 * error configuration named "Faults" with its factory, and a port named "EES", and Dispose
 * releases the port after each test. Errors come from the factory's fluent chain: create, then
 * AsSimple or AsDynamic, optionally WithFrequency and WithResistor, then ToBaseError. The errors
 * are grouped into error sets, added to the configuration, written to a file and read back. The
 * port is then driven through Configure, SetErrorConfiguration, Download, Activate, Trigger,
 * Update, Deactivate, Unload and Disconnect. Effects on the hardware side are checked by reading
 * fault channels through a separate model-access port, and every expected failure is compared by
 * its numeric exception code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.EESPort;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using Xunit;

namespace TestBench.Tests
{
    /// <summary>
    /// xUnit creates a new instance of this class for every test, so no test sees error sets or
    /// port state left behind by another test.
    /// </summary>
    public class EESPortTests : IDisposable
    {
        private const string Pin1 = "Targets/Controller/Hardware/Pin 1";
        private const string Pin2 = "Targets/Controller/Hardware/Pin 2";
        /// <summary>
        /// The folder sits beside the test binaries and holds PortConfig.xml and the sample project
        /// and system definition that the port tests load or copy.
        /// </summary>
        private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "data", "maport");
        private readonly ASAM.XIL.Implementation.VeriStand.TestBench.TestBench _testBench = new ASAM.XIL.Implementation.VeriStand.TestBench.TestBench();
        private readonly IErrorConfiguration _configuration;
        private readonly IErrorFactory _factory;
        private readonly IEESPort _port;

        public EESPortTests()
        {
            // The name "Faults" matters to the round-trip test, which loads this configuration
            // into one created as "Empty" and expects the name "Faults" back.
            _configuration = _testBench.EESPortFactory.CreateErrorConfiguration("Faults");
            _factory = _configuration.GetErrorFactory();
            _port = _testBench.EESPortFactory.CreateEESPort("EES");
        }

        public void Dispose()
        {
            // Only the EES port is released here; the tests that create model-access ports
            // disconnect them in their own finally blocks.
            _port.Dispose();
        }

        private static ulong Code(Action action)
        {
            // ThrowsAny also accepts exceptions derived from TestbenchPortException, and it fails
            // the test when the action throws nothing, so every use both requires a failure and
            // returns its code.
            return Assert.ThrowsAny<TestbenchPortException>(action).Code;
        }

        [Fact]
        public void BuildersMakeEachErrorTypeAndRejectBadArguments()
        {
            // Two load types for the two-pin multi-pin errors below; the list length has to match
            // the pin count, as the mismatch check with code 7001 further down shows.
            var loads = new List<LoadType> { LoadType.eWITH_LOAD, LoadType.eWITHOUT_LOAD };
            // Which steps of the chain are used decides the ErrorType checked below: AsSimple
            // alone gives SIMPLE, adding WithResistor gives SIMPLE_RESISTOR, AsDynamic gives
            // DYNAMIC, and so on.
            IBaseError simple = _factory.CreateErrorToGround(Pin1, LoadType.eWITH_LOAD).AsSimple().ToBaseError();
            var resistor = (IResistorError)_factory.CreateErrorToUbatt(Pin1, LoadType.eWITHOUT_LOAD).AsSimple().WithResistor(4.7).ToBaseError();
            var dynamic = (IDynamicError)_factory.CreateInterruptError(Pin1).AsDynamic(500).ToBaseError();
            var dynamicResistor = (IDynamicResistorError)_factory.CreateErrorToPotential(3, Pin1, LoadType.eWITH_LOAD).AsDynamic(500).WithResistor(10.0).ToBaseError();
            var looseContactResistor = (ILooseContactResistorError)_factory.CreateInterruptAtPositionError(Pin1, "X1").AsDynamic(500).WithFrequency(20.0, 40.0).WithResistor(2.0).ToBaseError();
            var multiLooseContact = (ILooseContactError)_factory.CreateErrorMultiPin2Pin(new[] { Pin1, Pin2 }, loads).AsDynamic(100).WithFrequency(5.0, 50.0).ToBaseError();
            IBaseError multiSimple = _factory.CreateErrorMultiToGround(new[] { Pin1, Pin2 }, loads).AsSimple().ToBaseError();
            // The interchanged-pins error skips AsSimple and AsDynamic, yet it still reports
            // SIMPLE and gets eWITHOUT_LOAD on both pins.
            IBaseError interchanged = _factory.CreateErrorInterchangedPins(Pin1, Pin2).ToBaseError();

            IBaseError[] errors = { simple, resistor, dynamic, dynamicResistor, looseContactResistor, multiLooseContact, multiSimple, interchanged };
            // The expected types and categories line up by index with the errors array; both
            // multi-pin simple and interchanged errors report plain SIMPLE.
            Assert.Equal(new[] { ErrorType.SIMPLE, ErrorType.SIMPLE_RESISTOR, ErrorType.DYNAMIC, ErrorType.DYNAMIC_RESISTOR, ErrorType.DYNAMIC_LOOSE_CONTACT_RESISTOR, ErrorType.DYNAMIC_LOOSE_CONTACT, ErrorType.SIMPLE, ErrorType.SIMPLE },
                errors.Select(error => error.ErrorType));
            Assert.Equal(new[] { ErrorCategory.SHORT_CIRCUIT_GROUND, ErrorCategory.SHORT_CIRCUIT_UBATT, ErrorCategory.INTERRUPT, ErrorCategory.SHORT_CIRCUIT_POTENTIAL, ErrorCategory.INTERRUPT_AT_POSITION, ErrorCategory.MULTI_PIN_2_PIN, ErrorCategory.MULTI_SHORT_CIRCUIT_GROUND, ErrorCategory.INTERCHANGED },
                errors.Select(error => error.ErrorCategory));
            // A single-pin error stores its one load type as a one-element LoadTypeList, and
            // PotentialType keeps the 3 passed as the first argument to CreateErrorToPotential.
            Assert.Equal((4.7, LoadType.eWITHOUT_LOAD, 500L, 10.0, 3L), (resistor.Resistor, resistor.LoadTypeList[0], dynamic.Duration, dynamicResistor.Resistor, dynamicResistor.PotentialType));
            // WithFrequency's two arguments land in Frequency and DutyCycle in that order: here
            // 20.0 and 40.0.
            Assert.Equal((500L, 20.0, 40.0, 2.0, "X1"), (looseContactResistor.Duration, looseContactResistor.Frequency, looseContactResistor.DutyCycle, looseContactResistor.Resistor, looseContactResistor.InterruptPosition));
            Assert.Equal((100L, 5.0, 50.0), (multiLooseContact.Duration, multiLooseContact.Frequency, multiLooseContact.DutyCycle));
            Assert.Equal(new[] { Pin1, Pin2 }, multiLooseContact.SignalList);
            Assert.Equal(loads, multiLooseContact.LoadTypeList);
            Assert.Equal(new[] { LoadType.eWITHOUT_LOAD, LoadType.eWITHOUT_LOAD }, interchanged.LoadTypeList);
            // The set ends up with one element only if two errors built from identical arguments
            // are equal and share a hash code, so errors compare by value.
            Assert.Single(new HashSet<IBaseError> { resistor, _factory.CreateErrorToUbatt(Pin1, LoadType.eWITHOUT_LOAD).AsSimple().WithResistor(4.7).ToBaseError() });

            // Two pins with a single load type are rejected with 7001 as soon as the multi-pin
            // error is created.
            Assert.Equal(7001ul, Code(() => _factory.CreateErrorMultiToUbatt(new[] { Pin1, Pin2 }, new[] { LoadType.eWITH_LOAD })));
            // An empty pin list, an empty signal name, an undefined load type value of 7 and a
            // null interrupt position all fail with 1999 at creation.
            Assert.Equal(1999ul, Code(() => _factory.CreateErrorMultiToGround(new string[0], new LoadType[0])));
            Assert.Equal(1999ul, Code(() => _factory.CreateInterruptError(string.Empty)));
            Assert.Equal(1999ul, Code(() => _factory.CreateErrorToGround(Pin1, (LoadType)7)));
            Assert.Equal(1999ul, Code(() => _factory.CreateInterruptAtPositionError(Pin1, null)));
            // Range checks on the builder steps fail with 1002: a negative resistor, a negative
            // frequency, a duty cycle of 101, and a negative resistor applied after a valid
            // frequency (duty cycles of 40 and 50 pass).
            Assert.Equal(1002ul, Code(() => _factory.CreateErrorToGround(Pin1, LoadType.eWITH_LOAD).AsSimple().WithResistor(-1.0)));
            Assert.Equal(1002ul, Code(() => _factory.CreateInterruptError(Pin1).AsDynamic(10).WithFrequency(-1.0, 50.0)));
            Assert.Equal(1002ul, Code(() => _factory.CreateErrorMultiPin2Pin(new[] { Pin1, Pin2 }, loads).AsDynamic(10).WithFrequency(1.0, 101.0)));
            Assert.Equal(1002ul, Code(() => _factory.CreateInterruptError(Pin1).AsDynamic(10).WithFrequency(1.0, 50.0).WithResistor(-1.0)));
        }

        [Fact]
        public void ErrorSetsKeepSignalsAndNamesUnique()
        {
            IErrorSet set = _configuration.CreateErrorSet("Shorts", TriggerType.MANUAL);
            set.AddError(_factory.CreateErrorToGround(Pin1, LoadType.eWITH_LOAD).AsSimple().ToBaseError());
            // A second error on Pin1 is refused with 7002 even though its category differs, so a
            // set holds at most one error per signal.
            Assert.Equal(7002ul, Code(() => set.AddError(_factory.CreateInterruptError(Pin1).AsSimple().ToBaseError())));
            set.AddErrors(new List<IBaseError> { _factory.CreateInterruptError(Pin2).AsSimple().ToBaseError() });
            // The copy is taken while the set holds the Pin1 and Pin2 errors; it still counts 2
            // after the original loses one, so the copy does not share the original's error list,
            // and it keeps the MANUAL trigger type.
            IErrorSet copy = set.Copy("Copy");
            // Index 2 equals Count here, which is out of range and gives 1003.
            Assert.Equal(1003ul, Code(() => set.RemoveAt(2)));
            set.RemoveAt(0);
            Assert.Equal((1L, Pin2, 2L, TriggerType.MANUAL), (set.Count, set.Errors[0].SignalList[0], copy.Count, copy.TriggerType));

            _configuration.AddErrorSets(new List<IErrorSet> { set, copy });
            // CreateErrorSet checks names against the sets already in the configuration, so "Copy"
            // is refused with 7003.
            Assert.Equal(7003ul, Code(() => _configuration.CreateErrorSet("Copy", TriggerType.SOFTWARE)));
            IErrorSet foreign = _configuration.CreateErrorSet("Foreign", TriggerType.SOFTWARE);
            // This error comes from the factory of another configuration, and a set holding it
            // cannot be added here (1999).
            foreign.AddError(_testBench.EESPortFactory.CreateErrorConfiguration("Other").GetErrorFactory().CreateInterruptError(Pin1).AsSimple().ToBaseError());
            Assert.Equal(1999ul, Code(() => _configuration.AddErrorSet(foreign)));
            // Removing index 0 drops "Shorts" and leaves only "Copy", so index 1 is now out of
            // range.
            _configuration.RemoveAt(0);
            Assert.Equal(new[] { "Copy" }, _configuration.ErrorSets.Select(errorSet => errorSet.Name));
            Assert.Equal(1003ul, Code(() => _configuration.RemoveAt(1)));
            _configuration.Clear();
            Assert.Equal(0L, _configuration.Count);
        }

        [Fact]
        public void EESFileRoundTripGivesBackTheConfiguration()
        {
            // The three sets together cover every builder shape and all three trigger types, so
            // the round trip touches each kind of error the file format must hold.
            var loads = new List<LoadType> { LoadType.eWITHOUT_LOAD, LoadType.eWITH_LOAD };
            IErrorSet manual = _configuration.CreateErrorSet("Manual", TriggerType.MANUAL);
            manual.AddErrors(new List<IBaseError>
            {
                _factory.CreateErrorToGround("A", LoadType.eWITH_LOAD).AsSimple().ToBaseError(),
                _factory.CreateErrorToUbatt("B", LoadType.eWITHOUT_LOAD).AsSimple().WithResistor(4.7).ToBaseError(),
                _factory.CreateErrorToPotential(2, "C", LoadType.eWITH_LOAD).AsDynamic(250).ToBaseError(),
                _factory.CreateInterruptError("D").AsDynamic(300).WithResistor(12.5).ToBaseError()
            });
            IErrorSet hardware = _configuration.CreateErrorSet("Hardware", TriggerType.HARDWARE);
            hardware.AddErrors(new List<IBaseError>
            {
                _factory.CreateInterruptAtPositionError("A", "X2").AsDynamic(100).WithFrequency(10.0, 25.0).ToBaseError(),
                _factory.CreateErrorPin2Pin("B", "C", LoadType.eWITH_LOAD, LoadType.eWITHOUT_LOAD).AsDynamic(100).WithFrequency(10.0, 25.0).WithResistor(1.5).ToBaseError(),
                _factory.CreateErrorInterchangedPins("D", "E").ToBaseError()
            });
            IErrorSet software = _configuration.CreateErrorSet("Software", TriggerType.SOFTWARE);
            software.AddErrors(new List<IBaseError>
            {
                _factory.CreateErrorMultiPin2Pin(new[] { "A", "B" }, loads).AsDynamic(50).ToBaseError(),
                _factory.CreateErrorMultiToPotential(5, new[] { "C", "D" }, loads).AsSimple().ToBaseError()
            });
            _configuration.AddErrorSets(new List<IErrorSet> { manual, hardware, software });
            // The same temp file name is used on every run and is overwritten; it is deleted near
            // the end to test the missing-file case.
            string file = Path.Combine(Path.GetTempPath(), "EESPortTests.xml");

            // The writer and the reader are created by a configuration for a path, then handed to
            // Save and Load.
            _configuration.Save(_configuration.CreateEESConfigurationFileWriter(file));
            IErrorConfiguration loaded = _testBench.EESPortFactory.CreateErrorConfiguration("Empty");
            loaded.Load(loaded.CreateEESConfigurationFileReader(file));

            // Equality holds across the whole configuration, and the name check shows that Load
            // replaces "Empty" with the name stored in the file.
            Assert.Equal(_configuration, loaded);
            Assert.Equal("Faults", loaded.Name);
            Assert.Contains("http://www.asam.net/XILAPI/EESConfiguration/2.0", File.ReadAllText(file));

            // Renaming the resistor attribute makes the file unreadable to Load (1999); after the
            // file is deleted, loading it gives 1013 instead.
            File.WriteAllText(file, File.ReadAllText(file).Replace("resistor=\"4.7\"", "resistance=\"4.7\""));
            Assert.Equal(1999ul, Code(() => loaded.Load(loaded.CreateEESConfigurationFileReader(file))));
            File.Delete(file);
            Assert.Equal(1013ul, Code(() => loaded.Load(loaded.CreateEESConfigurationFileReader(file))));
        }

        [Fact]
        public void PortConfiguresOnTheSampleProjectTakesAnErrorConfigurationAndDisconnects()
        {
            string portConfig = Path.Combine(DataFolder, "PortConfig.xml");
            // Only loaded, not configured, so SetErrorConfiguration is refused with 1008 in this
            // state.
            IEESPortConfig config = _port.LoadConfiguration(portConfig);
            Assert.Equal(1008ul, Code(() => _port.SetErrorConfiguration(_configuration)));
            string badTrigger = Path.Combine(Path.GetTempPath(), "EESPortTestsConfig.xml");
            // The temp copy cannot find the project by its relative name, so the path is made
            // absolute; the trigger reference "Trigger In" is replaced by "Pin 3", which Configure
            // rejects with 1011.
            File.WriteAllText(badTrigger, File.ReadAllText(portConfig).Replace("Sample.nivsproj", Path.Combine(DataFolder, "Sample.nivsproj")).Replace("Trigger In", "Pin 3"));
            Assert.Equal(1011ul, Code(() => _port.Configure(_port.LoadConfiguration(badTrigger))));
            File.Delete(badTrigger);

            // The valid configuration moves the port to Initialized; configuring again gives 1008
            // and a null error configuration gives 1001.
            _port.Configure(config);
            Assert.Equal(EESPortState.Initialized, _port.State);
            Assert.Equal(1008ul, Code(() => _port.Configure(config)));
            Assert.Equal(1001ul, Code(() => _port.SetErrorConfiguration(null)));
            _port.SetErrorConfiguration(_configuration);
            Assert.Same(_configuration, _port.ErrorConfiguration);
            // The configuration holds no error sets here, so nothing becomes active after
            // Activate.
            _port.Download();
            _port.Activate();
            Assert.Null(_port.GetActiveErrorSet());
            _port.Deactivate();
            _port.Unload();

            // Disconnect sets the state to Invalid and clears both the error configuration and the
            // port configuration.
            _port.Disconnect();
            Assert.Equal(EESPortState.Invalid, _port.State);
            Assert.Null(_port.ErrorConfiguration);
            Assert.Null(_port.Configuration);
        }

        [Fact]
        public void AnUpdatedErrorSetWaitsForTheEarlierSetsOnEveryTarget()
        {
            // A second target is needed, so the first <Target> element of the system definition is
            // duplicated with Controller renamed to Rear and written into a temp folder.
            string folder = Directory.CreateTempSubdirectory().FullName;
            string systemDefinition = File.ReadAllText(Path.Combine(DataFolder, "Sample.nivssdf"));
            // end points just past "</Target>"; for example, with "<Target " at index 100 and
            // "</Target>" at index 500, end is 509 and the copied element is 409 characters,
            // inserted right after the original.
            int start = systemDefinition.IndexOf("<Target "), end = systemDefinition.IndexOf("</Target>") + "</Target>".Length;
            File.WriteAllText(Path.Combine(folder, "Sample.nivssdf"), systemDefinition.Insert(end, systemDefinition.Substring(start, end - start).Replace("Controller", "Rear")));
            File.Copy(Path.Combine(DataFolder, "Sample.nivsproj"), Path.Combine(folder, "Sample.nivsproj"));
            const string rearTrigger = "Targets/Rear/User Channels/Software Trigger";
            string portConfig = Path.Combine(folder, "PortConfig.xml");
            // The Rear software trigger channel is appended to the trigger channel list of the
            // copied port configuration.
            File.WriteAllText(portConfig, File.ReadAllText(Path.Combine(DataFolder, "PortConfig.xml")).Replace("</SWTriggerChannelList>", $"<SWTriggerChannel>{rearTrigger}</SWTriggerChannel></SWTriggerChannelList>"));
            IErrorSet manual = _configuration.CreateErrorSet("Manual", TriggerType.MANUAL);
            manual.AddError(_factory.CreateErrorToGround(Pin1, LoadType.eWITH_LOAD).AsSimple().ToBaseError());
            _configuration.AddErrorSet(manual);
            // The EES port and the model-access port are configured from the same file, so both
            // see the Rear target.
            _port.Configure(_port.LoadConfiguration(portConfig));
            IMAPort maPort = _testBench.MAPortFactory.CreateMAPort("Host");
            maPort.Configure(maPort.LoadConfiguration(portConfig), false);
            try
            {
                _port.SetErrorConfiguration(_configuration);
                _port.Download();
                _port.Activate();
                IErrorSet software = _configuration.CreateErrorSet("Software", TriggerType.SOFTWARE);
                software.AddError(_factory.CreateInterruptError("Targets/Rear/Hardware/Pin 1").AsSimple().ToBaseError());
                _configuration.AddErrorSet(software);
                // Update adds the SOFTWARE set on Rear while the port is active, and the MANUAL
                // set before it has not been triggered yet.
                _port.Update();
                // After the Rear trigger is written and 200 ms pass, the Rear fault channel still
                // reads 0.0 and no set is active, so the later set does not fire ahead of the
                // earlier one.
                maPort.Write(rearTrigger, _testBench.ValueFactory.CreateFloatValue(1.0));
                Thread.Sleep(200);
                Assert.Equal(0.0, ((IFloatValue)maPort.Read("Targets/Rear/Hardware/Pin 1/Fault")).Value);
                Assert.Null(_port.GetActiveErrorSet());
                _port.Deactivate();
                _port.Unload();
                _port.Disconnect();
            }
            finally
            {
                // The model-access port and the temp folder are cleaned up even when an assertion
                // fails; the EES port is left to Dispose.
                maPort.Disconnect();
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void DownloadedErrorSetsFireOnTheirTriggersAndShowOnTheFaultChannels()
        {
            IErrorSet manual = _configuration.CreateErrorSet("Manual", TriggerType.MANUAL);
            manual.AddErrors(new List<IBaseError>
            {
                _factory.CreateErrorToGround(Pin1, LoadType.eWITH_LOAD).AsSimple().ToBaseError(),
                _factory.CreateErrorToUbatt(Pin2, LoadType.eWITHOUT_LOAD).AsSimple().WithResistor(4.7).ToBaseError()
            });
            _configuration.AddErrorSet(manual);
            IEESPortConfig config = _port.LoadConfiguration(Path.Combine(DataFolder, "PortConfig.xml"));
            _port.Configure(config);
            IMAPort maPort = _testBench.MAPortFactory.CreateMAPort("Host");
            maPort.Configure(maPort.LoadConfiguration(Path.Combine(DataFolder, "PortConfig.xml")), false);
            Func<string, double> read = path => ((IFloatValue)maPort.Read(path)).Value;
            try
            {
                // Activate before any download is refused with 1008.
                Assert.Equal(1008ul, Code(() => _port.Activate()));
                _port.SetErrorConfiguration(_configuration);
                _port.Download();
                Assert.Equal(EESPortState.Downloaded, _port.State);
                // While downloaded, the set and the configuration refuse to add, remove or clear
                // with 1999; after Unload, manual.RemoveAt(0) succeeds again.
                Assert.Equal(1999ul, Code(() => manual.AddError(_factory.CreateInterruptError("Other").AsSimple().ToBaseError())));
                Assert.Equal(1999ul, Code(() => manual.RemoveAt(0)));
                Assert.Equal(1999ul, Code(() => _configuration.RemoveAt(0)));
                Assert.Equal(1999ul, Code(() => _configuration.Clear()));

                _port.Activate();
                Assert.Null(_port.GetActiveErrorSet());
                // The first Trigger fires the MANUAL set, which then becomes the active set.
                _port.Trigger();
                Assert.Same(manual, _port.GetActiveErrorSet());
                // Pin2's resistor channel shows the 4.7 from WithResistor, and Pin1's reads 0.0
                // because its error has no resistor.
                Assert.Equal((3.0, 104.0, 4.7, 0.0), (read(Pin1 + "/Fault"), read(Pin2 + "/Fault"), read(Pin2 + "/Fault Resistor"), read(Pin1 + "/Fault Resistor")));
                // No manual set follows, so a second Trigger fails; it still fails after the
                // SOFTWARE set is added, because that set waits for its software trigger.
                Assert.Equal(1999ul, Code(() => _port.Trigger()));

                IErrorSet software = _configuration.CreateErrorSet("Software", TriggerType.SOFTWARE);
                software.AddError(_factory.CreateInterruptError(Pin1).AsSimple().ToBaseError());
                _configuration.AddErrorSet(software);
                _port.Update();
                Assert.Equal(1999ul, Code(() => _port.Trigger()));
                // The thread writes the software trigger after 300 ms, so WaitForTrigger blocks
                // until then, well within its 5000 ms limit.
                var host = new Thread(() =>
                {
                    Thread.Sleep(300);
                    maPort.Write("Targets/Controller/User Channels/Software Trigger", _testBench.ValueFactory.CreateFloatValue(1.0));
                });
                host.Start();
                _port.WaitForTrigger(5000);
                host.Join();
                Assert.Same(software, _port.GetActiveErrorSet());
                // After firing, the software trigger channel reads 0.0 again, while Pin1's fault
                // channel shows the interrupt.
                Assert.Equal((1.0, 0.0), (read(Pin1 + "/Fault"), read("Targets/Controller/User Channels/Software Trigger")));
                // No set is left to fire, so a 100 ms wait ends with 7004.
                Assert.Equal(7004ul, Code(() => _port.WaitForTrigger(100)));

                _port.Deactivate();
                Assert.Null(_port.GetActiveErrorSet());
                _port.Unload();
                manual.RemoveAt(0);
                _port.Disconnect();
                Assert.Equal(EESPortState.Invalid, _port.State);
            }
            finally
            {
                maPort.Disconnect();
            }
        }
    }
}
