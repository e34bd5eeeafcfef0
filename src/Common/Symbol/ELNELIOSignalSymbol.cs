/*
 * Symbol that refers to a signal description. Its setter rejects null, though a new instance holds
 * null until a signal is assigned.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol
{
    internal class ELNELIOSignalSymbol : ELNELIOSymbol, ISignalSymbol
    {
        private ISignalDescription signDescr;
        public ISignalDescription Signal
        {
            get
            {
                return this.signDescr;
            }
            set
            {

                // Null is refused here, so a reference, once set, cannot be cleared.
                if (value == null)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("signal");
                }

                this.signDescr = value;
            }
        }
    }
}
