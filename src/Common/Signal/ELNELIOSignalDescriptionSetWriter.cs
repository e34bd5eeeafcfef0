/*
 * Base writer whose Save always throws NotSupportedException; it is virtual so a derived writer
 * can supply real saving.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using System;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    internal class ELNELIOSignalDescriptionSetWriter : ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSetWriter
    {
        public virtual void Save(ISignalDescriptionSet signalSet)
        {
            throw new NotSupportedException();
        }
    }
}
