/*
 * Symbol that carries a single int in a settable Value property.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol
{
    internal class ELNELIOConstIntSymbol : ELNELIOSymbol
    {
        public int Value { get; set; }
    }
}
