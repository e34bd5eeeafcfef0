/*
 * Base reader whose Load always throws NotSupportedException; it is virtual so a derived reader
 * can override it.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using System;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    internal class ELNELIOSignalDescriptionSetReader : ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSetReader
    {
        public virtual void Load(out ISignalDescriptionSet signalDescriptionSet)
        {
            throw new NotSupportedException();
        }
    }
}
