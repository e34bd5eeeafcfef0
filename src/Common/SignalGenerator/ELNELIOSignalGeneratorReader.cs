using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;


namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator
{
    /// <summary>
    /// Abstract base class for all signal generator reader variants.
    /// </summary>
    abstract internal class ELNELIOSignalGeneratorReader : ISignalGeneratorReader
    {
        /// <inheritdoc/>
        public abstract void Load(out ISignalGenerator signalGenerator);
    }
}
