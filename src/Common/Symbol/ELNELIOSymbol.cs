/*
 * Empty base class through which this project's symbol classes implement ISymbol.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol
{
    internal class ELNELIOSymbol : ISymbol
    {

    }
}
