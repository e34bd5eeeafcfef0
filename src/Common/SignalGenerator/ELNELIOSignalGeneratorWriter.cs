using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI;
using ASAM.XIL.Interfaces.Testbench.Common.Script;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;


namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator
{
    /// <summary>
    /// Abstract class for signal generator writer variants.
    /// </summary>
    abstract internal class ELNELIOSignalGeneratorWriter : ISignalGeneratorWriter
    {
        /// <inheritdoc/>
        public abstract void Save(ISignalGenerator signalGenerator);
    }
}
