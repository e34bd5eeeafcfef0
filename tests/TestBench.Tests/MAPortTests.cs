/*
 * Tests the model-access port against a sample project. Each test builds a fresh bench and a port
 * named "MA", the Configure helper loads the shared PortConfig.xml and configures the port, and
 * Dispose disconnects the port unless it is already disconnected. The assembly-level attribute
 * turns off parallel test runs for the whole test assembly, so tests in both classes, which deploy
 * the same project and write to the same temp paths, run one at a time. The tests cover state
 * changes, variable names, types and access rights, reads and writes, task names, the DAQ clock,
 * and failures once another port undeploys the project or the system definition changes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using ASAM.XIL.Interfaces.Testbench.MAPort.Enum;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace TestBench.Tests
{
    public class MAPortTests : IDisposable
    {
        private const string Engine = "Targets/Controller/Models/Engine/";
        private static readonly string DataFolder = Path.Combine(AppContext.BaseDirectory, "data", "maport");
        private readonly ASAM.XIL.Implementation.VeriStand.TestBench.TestBench _testBench = new ASAM.XIL.Implementation.VeriStand.TestBench.TestBench();
        private readonly IMAPort _port;

        public MAPortTests()
        {
            _port = _testBench.MAPortFactory.CreateMAPort("MA");
        }

        public void Dispose()
        {
            // Several tests disconnect the port themselves, so Dispose checks the state before
            // calling Disconnect.
            if (_port.State != MAPortState.eDISCONNECTED)
            {
                _port.Disconnect();
            }
        }

        private IMAPortConfig Configure()
        {
            IMAPortConfig config = _port.LoadConfiguration(Path.Combine(DataFolder, "PortConfig.xml"));
            // Every test configures with false as the second argument, and the configured port
            // starts in eSIMULATION_STOPPED.
            _port.Configure(config, false);
            return config;
        }

        [Fact]
        public void LoadConfigurationReadsTheProjectAndRejectsAMalformedFile()
        {
            IMAPortConfig config = _port.LoadConfiguration(Path.Combine(DataFolder, "PortConfig.xml"));
            // The project name is relative in the config file; ModelFile comes back as the
            // absolute path inside the data folder.
            Assert.Equal(Path.Combine(DataFolder, "Sample.nivsproj"), config.ModelFile);
            // Loading a configuration alone leaves the port disconnected.
            Assert.Equal(MAPortState.eDISCONNECTED, _port.State);

            var error = Assert.ThrowsAny<TestbenchPortException>(() => _port.LoadConfiguration(Path.Combine(DataFolder, "Malformed.xml")));
            Assert.Equal(1010ul, error.Code);
        }

        [Fact]
        public void ConfigureDeploysTheProjectWithItsModelsStopped()
        {
            IMAPortConfig config = Configure();
            Assert.Equal(MAPortState.eSIMULATION_STOPPED, _port.State);
            Assert.Same(config, _port.Configuration);
            // The Engine Status channel reads 1.0 while the models are stopped and 0.0 once the
            // simulation runs.
            Assert.Equal(1.0, ((IFloatValue)_port.Read(Engine + "Status")).Value);
        }

        [Fact]
        public void VariableNamesAndInfosComeFromTheSystemDefinition()
        {
            Configure();
            // VariableNames holds channels and aliases but not section nodes such as Outports.
            Assert.Contains(Engine + "Outports/Speed", _port.VariableNames);
            Assert.Contains("Aliases/Pedal", _port.VariableNames);
            Assert.DoesNotContain(Engine + "Outports", _port.VariableNames);

            Assert.True(_port.IsReadable(Engine + "Outports/Speed"));
            Assert.False(_port.IsWritable(Engine + "Outports/Speed"));
            Assert.True(_port.IsWritable("Aliases/Pedal"));
            IMAPortVariableInfo map = _port.GetVariableInfo(Engine + "Parameters/Map");
            // Map reports XSize 3 and YSize 2; Curve is a vector and Gain is a scalar.
            Assert.Equal((DataType.FloatMatrix, 3ul, 2ul), (map.DataType, map.XSize, map.YSize));
            Assert.Equal(DataType.FloatVector, _port.GetDataType(Engine + "Parameters/Curve"));
            Assert.Equal(DataType.Float, _port.GetDataType(Engine + "Parameters/Gain"));
        }

        [Fact]
        public void WrittenValuesReadBack()
        {
            Configure();
            IValueFactory values = _testBench.ValueFactory;
            _port.Write(Engine + "Inports/Throttle", values.CreateFloatValue(42.5));
            _port.Write(Engine + "Parameters/Curve", values.CreateFloatVectorValue(new[] { 4.0, 5.0, 6.0 }));
            var matrix = new List<IList<double>> { new[] { 1.5, 2.5, 3.5 }, new[] { 4.5, 5.5, 6.5 } };
            _port.Write(Engine + "Parameters/Map", values.CreateFloatMatrixValue(matrix));

            Assert.Equal(42.5, ((IFloatValue)_port.Read(Engine + "Inports/Throttle")).Value);
            // The alias Pedal reads back the value written to the Throttle inport, so both names
            // reach the same channel.
            Assert.Equal(42.5, ((IFloatValue)_port.Read("Aliases/Pedal")).Value);
            Assert.Equal(new[] { 4.0, 5.0, 6.0 }, ((IFloatVectorValue)_port.Read(Engine + "Parameters/Curve")).Value);
            Assert.Equal(matrix, ((IFloatMatrixValue)_port.Read(Engine + "Parameters/Map")).Value);
            Assert.Equal(800.0, ((IFloatValue)_port.Read(Engine + "Outports/Speed")).Value);
        }

        [Fact]
        public void ARowVectorParameterReadsAsTheVectorItsDataTypeNames()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            File.Copy(Path.Combine(DataFolder, "Sample.nivsproj"), Path.Combine(folder, "Sample.nivsproj"));
            File.Copy(Path.Combine(DataFolder, "PortConfig.xml"), Path.Combine(folder, "PortConfig.xml"));
            // Swapping Rows 3, Columns 1 for Rows 1, Columns 3 turns Curve into a row vector; it
            // must still report FloatVector and read as the three values 1, 2, 3.
            File.WriteAllText(Path.Combine(folder, "Sample.nivssdf"), File.ReadAllText(Path.Combine(DataFolder, "Sample.nivssdf")).Replace("Rows=\"3\" Columns=\"1\"", "Rows=\"1\" Columns=\"3\""));
            _port.Configure(_port.LoadConfiguration(Path.Combine(folder, "PortConfig.xml")), false);

            Assert.Equal(DataType.FloatVector, _port.GetDataType(Engine + "Parameters/Curve"));
            Assert.Equal(new[] { 1.0, 2.0, 3.0 }, Assert.IsAssignableFrom<IFloatVectorValue>(_port.Read(Engine + "Parameters/Curve")).Value);
            _port.Disconnect();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void UnknownOrReadOnlyVariablesAndCallsInTheWrongStateAreRejected()
        {
            // Before Configure, a read is refused with 1008.
            Assert.Equal(1008ul, Assert.ThrowsAny<TestbenchPortException>(() => _port.Read(Engine + "Outports/Speed")).Code);

            Configure();
            // An unknown channel gives 1006 for both read and write; writing the read-only Speed
            // gives 8069 and leaves its value at 800.0.
            Assert.Equal(1006ul, Assert.ThrowsAny<TestbenchPortException>(() => _port.Read(Engine + "Outports/Torque")).Code);
            Assert.Equal(1006ul, Assert.ThrowsAny<TestbenchPortException>(() => _port.Write(Engine + "Outports/Torque", _testBench.ValueFactory.CreateFloatValue(1.0))).Code);
            Assert.Equal(8069ul, Assert.ThrowsAny<TestbenchPortException>(() => _port.Write(Engine + "Outports/Speed", _testBench.ValueFactory.CreateFloatValue(99.0))).Code);
            Assert.Equal(800.0, ((IFloatValue)_port.Read(Engine + "Outports/Speed")).Value);
            // Stopping an already stopped simulation and configuring an already configured port
            // both fail with 1008.
            Assert.Equal(1008ul, Assert.ThrowsAny<TestbenchPortException>(() => _port.StopSimulation()).Code);
            Assert.Equal(1008ul, Assert.ThrowsAny<TestbenchPortException>(() => _port.Configure(_port.Configuration, false)).Code);
        }

        [Fact]
        public void TaskNamesComeFromTheTargetRatesAndTheConfiguration()
        {
            Configure();
            // Task names come back in this order, and the first task's period is 0.01 seconds.
            Assert.Equal(new[] { "Task100", "Task10" }, _port.TaskNames);
            Assert.Equal(0.01, _port.TaskInfos[0].Period);
        }

        [Fact]
        public void DAQClockIsTheGatewayTimeInUnixSeconds()
        {
            Configure();
            // The clock is compared in whole Unix seconds with a window of 5 seconds either side
            // of local time.
            Assert.InRange(_port.DAQClock, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5);
        }

        [Fact]
        public void AProjectOnAnotherGatewayConfiguresAfterTheSampleProject()
        {
            Configure();
            Assert.True(_port.DAQClock > 0);
            _port.Disconnect();

            string folder = Directory.CreateTempSubdirectory().FullName;
            // The second project reuses the sample definition with Controller renamed to Rig and
            // names a different gateway in its project file; the alias Pedal then reaches Rig's
            // Throttle.
            File.WriteAllText(Path.Combine(folder, "Rig.nivssdf"), File.ReadAllText(Path.Combine(DataFolder, "Sample.nivssdf")).Replace("Controller", "Rig"));
            File.WriteAllText(Path.Combine(folder, "Rig.nivsproj"), "<Project><SystemDefinition>Rig.nivssdf</SystemDefinition><Property Name=\"Gateway IP\">rig-7.example</Property></Project>");
            File.WriteAllText(Path.Combine(folder, "PortConfig.xml"), File.ReadAllText(Path.Combine(DataFolder, "PortConfig.xml")).Replace("Sample.nivsproj", "Rig.nivsproj"));
            _port.Configure(_port.LoadConfiguration(Path.Combine(folder, "PortConfig.xml")), false);
            _port.Write("Aliases/Pedal", _testBench.ValueFactory.CreateFloatValue(5.0));
            Assert.Equal(5.0, ((IFloatValue)_port.Read("Targets/Rig/Models/Engine/Inports/Throttle")).Value);
            Assert.InRange(_port.DAQClock, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - 5, DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 5);
            _port.Disconnect();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void StartAndStopSimulationCommandTheModels()
        {
            Configure();
            _port.StartSimulation();
            Assert.Equal(MAPortState.eSIMULATION_RUNNING, _port.State);
            Assert.Equal(0.0, ((IFloatValue)_port.Read(Engine + "Status")).Value);

            _port.StopSimulation();
            Assert.Equal(MAPortState.eSIMULATION_STOPPED, _port.State);
            Assert.Equal(1.0, ((IFloatValue)_port.Read(Engine + "Status")).Value);
        }

        [Fact]
        public void StartAndStopFailOnceAnotherPortUndeployedTheProject()
        {
            IMAPortConfig config = Configure();
            // Three ports share the configuration; when "other" disconnects, the project is
            // undeployed for the rest.
            IMAPort running = _testBench.MAPortFactory.CreateMAPort("Running");
            running.Configure(config, false);
            running.StartSimulation();
            IMAPort other = _testBench.MAPortFactory.CreateMAPort("Other");
            other.Configure(config, false);
            other.Disconnect();

            // After the undeploy, Start fails with 8070 and Stop fails with 8071, and each port
            // keeps its previous state.
            Assert.Equal(8070ul, Assert.ThrowsAny<TestbenchPortException>(() => _port.StartSimulation()).Code);
            Assert.Equal(MAPortState.eSIMULATION_STOPPED, _port.State);
            Assert.Equal(8071ul, Assert.ThrowsAny<TestbenchPortException>(() => running.StopSimulation()).Code);
            Assert.Equal(MAPortState.eSIMULATION_RUNNING, running.State);
            running.Disconnect();
        }

        [Fact]
        public void ConfigureFailsWhenTheDeployedProjectLacksAModelStatusChannel()
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            foreach (string file in new[] { "Sample.nivsproj", "Sample.nivssdf", "PortConfig.xml" })
            {
                File.Copy(Path.Combine(DataFolder, file), Path.Combine(folder, file));
            }
            IMAPortConfig config = _port.LoadConfiguration(Path.Combine(folder, "PortConfig.xml"));
            // The project is deployed from the files as they stand before the edit below.
            _port.Configure(config, false);

            // the system definition gains a model after the project was deployed
            string brake = "<Section Name=\"Brake\"><Channel Name=\"Command\" Type=\"03D3BABE-1485-13A6-56C34B877844B2C1\" BitFields=\"3\" Default=\"2\" />"
                + "<Channel Name=\"Status\" Type=\"03D3BB6A-1485-13A6-5643A7AFDA3A2658\" BitFields=\"1\" Default=\"1\" /></Section>";
            string sdf = Path.Combine(folder, "Sample.nivssdf");
            // The Brake section goes in front of the Engine section, so the Engine channels
            // themselves are unchanged.
            File.WriteAllText(sdf, File.ReadAllText(sdf).Replace("<Section Name=\"Engine\">", brake + "<Section Name=\"Engine\">"));
            IMAPort other = _testBench.MAPortFactory.CreateMAPort("Other");
            // A new port configuring the same files now fails with 1011 and stays disconnected.
            Assert.Equal(1011ul, Assert.ThrowsAny<TestbenchPortException>(() => other.Configure(other.LoadConfiguration(Path.Combine(folder, "PortConfig.xml")), false)).Code);
            Assert.Equal(MAPortState.eDISCONNECTED, other.State);
            _port.Disconnect();
            Directory.Delete(folder, true);
        }

        [Fact]
        public void DisconnectUndeploysTheProjectSoItDeploysAgainWithItsDefaults()
        {
            Configure();
            _port.Write(Engine + "Inports/Throttle", _testBench.ValueFactory.CreateFloatValue(10.0));
            _port.StartSimulation();
            // The port is disconnected while the simulation runs; afterwards it is disconnected
            // and has no configuration.
            _port.Disconnect();
            Assert.Equal(MAPortState.eDISCONNECTED, _port.State);
            Assert.Null(_port.Configuration);

            Configure();
            Assert.Equal(MAPortState.eSIMULATION_STOPPED, _port.State);
            // After redeployment, Throttle reads 0.0 instead of the 10.0 written before, and the
            // port is stopped again.
            Assert.Equal(0.0, ((IFloatValue)_port.Read(Engine + "Inports/Throttle")).Value);
        }
    }
}
