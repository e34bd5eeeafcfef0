/*
 * Symbol carrying one double in a settable Value, exposed through the IConstSymbol interface.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol
{
    internal class ELNELIOConstSymbol : ELNELIOSymbol, IConstSymbol
    {
        public double Value { get; set; }
    }
}
