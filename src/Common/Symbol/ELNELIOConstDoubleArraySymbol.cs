/*
 * Symbol that carries an array of doubles in a settable Value property.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol
{
    internal class ELNELIOConstDoubleArraySymbol : ELNELIOSymbol
    {
        public double[] Value { get; set; }
    }
}
