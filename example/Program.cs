// Example host: configures the MA port on the sample VeriStand project in data/, writes variables and reads them back.
using System;
using System.IO;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.MAPort;

namespace Example
{
    internal static class Program
    {
        /// <summary>
        /// Prefix for the model paths below; it ends in a slash, so Engine + "Inports/Throttle"
        /// gives "Targets/Controller/Models/Engine/Inports/Throttle".
        /// </summary>
        private const string Engine = "Targets/Controller/Models/Engine/";

        private static void Main()
        {
            var testBench = new ASAM.XIL.Implementation.VeriStand.TestBench.TestBench();
            IMAPort port = testBench.MAPortFactory.CreateMAPort("Example");
            IMAPortConfig config = port.LoadConfiguration(Path.Combine(AppContext.BaseDirectory, "data", "PortConfig.xml"));
            // Configuration comes first: listing variables, starting the simulation and all the
            // reads and writes below follow it.
            port.Configure(config, true);
            Console.WriteLine($"Configured on {config.ModelFile}: {port.State}, tasks {string.Join(", ", port.TaskNames)}");
            Console.WriteLine("Variables:");
            foreach (string name in port.VariableNames)
            {
                Console.WriteLine($"  {name} ({port.GetDataType(name)}, writable: {port.IsWritable(name)})");
            }

            port.StartSimulation();
            // DAQClock is treated as seconds since the Unix epoch, so multiplying by 1000 and
            // casting to long truncates it to whole milliseconds. For example, 12.3456 gives 12345
            // ms, which the "u" format prints as a universal sortable time.
            Console.WriteLine($"{port.State} at DAQ clock {DateTimeOffset.FromUnixTimeMilliseconds((long)(port.DAQClock * 1000)):u}");
            // Writes begin only after StartSimulation, and each value is built by the test bench's
            // ValueFactory.
            port.Write(Engine + "Inports/Throttle", testBench.ValueFactory.CreateFloatValue(35.5));
            port.Write(Engine + "Parameters/Gain", testBench.ValueFactory.CreateFloatValue(1.25));
            port.Write(Engine + "Parameters/Curve", testBench.ValueFactory.CreateFloatVectorValue(new[] { 0.0, 15.0, 25.0, 40.0 }));
            // Read does not return the concrete type, so each read casts to the type that was
            // written; any other value type would throw InvalidCastException.
            Console.WriteLine($"Throttle read back: {((IFloatValue)port.Read(Engine + "Inports/Throttle")).Value}");
            Console.WriteLine($"Gain read back: {((IFloatValue)port.Read(Engine + "Parameters/Gain")).Value}");
            Console.WriteLine($"Curve read back: {string.Join(" ", ((IFloatVectorValue)port.Read(Engine + "Parameters/Curve")).Value)}");
            Console.WriteLine($"EngineSpeed (alias): {((IFloatValue)port.Read("Aliases/EngineSpeed")).Value}");

            // Shutdown runs stop, disconnect, then dispose, and State is printed once after
            // stopping and once after disposing.
            port.StopSimulation();
            Console.WriteLine(port.State);
            port.Disconnect();
            port.Dispose();
            Console.WriteLine(port.State);
        }
    }
}
