using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using System;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    /// <summary>
    /// This class is proprietary for VeriStand when creating an ASAM XIL TestBench based on ASAM XIL TestBench.
    /// </summary>
    class ELNELIOPulseSegment : ELNELIOSignalSegment, IPulseSegment
    {
        #region IPulseSegment Members

        /// <summary>
        /// amplitude property
        /// </summary>
        public ISymbol Amplitude { get; set; }

        private IConstSymbol duration;
        /// <summary>
        /// duration property
        /// <exception cref="TestBenchPortException">Specified value is invalid. If specified value is not valid for property's value range.</exception>
        /// </summary>
        public IConstSymbol Duration
        {
            get
            {
                return duration;
            }
            set
            {
                // Null and any duration of zero or less are rejected. On a rejected value the
                // field keeps its previous value.
                if ((value == null) || (value.Value <= 0))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_DURATION();
                }
                duration = value;
            }
        }

        private ISymbol dutyCycle;
        /// <summary>
        /// dutyCycle property
        /// <exception cref="TestBenchPortException">Specified value is invalid. If specified value is not valid for property's value range.</exception>
        /// </summary>
        public ISymbol DutyCycle
        {
            get
            {
                return dutyCycle;
            }
            set
            {
                // Only constant symbols can be range-checked when assigned. Any other non-null
                // symbol is stored unchecked. Both 0.0 and 1.0 are accepted.
                var constSymbol = value as IConstSymbol;
                if ((value == null) || ((constSymbol != null) && ((constSymbol.Value < 0.0) || (constSymbol.Value > 1.0))))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("DutyCycle", "[0.0, 1.0]");
                }
                dutyCycle = value;
            }
        }

        /// <summary>
        /// offset property
        /// </summary>
        public ISymbol Offset { get; set; }

        private ISymbol period;
        /// <summary>
        /// period property
        /// <exception cref="TestBenchPortException">Specified value is invalid. If specified value is not valid for property's value range.</exception>
        /// </summary>
        public ISymbol Period
        {
            get
            {
                return period;
            }
            set
            {
                // A constant period must be strictly positive, so 0.0 is rejected. Non-constant
                // symbols pass unchecked, and null is always rejected.
                if ((value == null) || ((value is IConstSymbol iConstSymbol) && (iConstSymbol.Value <= 0.0)))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("Period", "(0, MAX(A_FLOAT64)]");
                }
                period = value;
            }
        }

        private ISymbol phase;
        /// <summary>
        /// phase property
        /// <exception cref="TestBenchPortException">Specified value is invalid. If specified value is not valid for property's value range.</exception>
        /// </summary>
        public ISymbol Phase
        {
            get
            {
                return phase;
            }
            set
            {
                // A constant phase must lie in [-1.0, 1.0] inclusive. Non-constant symbols pass
                // unchecked, and null is always rejected.
                if (value == null || (value is IConstSymbol iConstSymbol && (iConstSymbol.Value < -1.0 || iConstSymbol.Value > 1.0)))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("Phase", "[-1.0, +1.0]");
                }
                phase = value;
            }
        }

        /// <summary>
        /// stopTrigger property
        /// </summary>
        public IWatcher StopTrigger { get; set; }

        #endregion

        #region ISignalSegment Members

        /// <summary>
        /// Always Pulse. Amplitude, Offset and StopTrigger are stored without checks.
        /// </summary>
        public override SegmentTypes Type => SegmentTypes.Pulse;

        #endregion
    }
}
