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
    class ELNELIOExpSegment : ELNELIOSignalSegment, IExpSegment
    {
        #region IExpSegment Members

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
                // Duration must be non-null and strictly positive. Zero and negative values throw,
                // and the old value is kept.
                if ((value == null) || (value.Value <= 0))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_DURATION();
                }
                duration = value;
            }
        }

        /// <summary>
        /// start property
        /// </summary>
        public ISymbol Start { get; set; }

        /// <summary>
        /// stop property
        /// </summary>
        public ISymbol Stop { get; set; }

        /// <summary>
        /// stopTrigger property
        /// </summary>
        public IWatcher StopTrigger { get; set; }

        /// <summary>
        /// Null until assigned, so Tau can return null.
        /// </summary>
        private ISymbol tau;
        /// <summary>
        /// tau property
        /// <exception cref="TestBenchPortException">Specified value is invalid. If specified value is not valid for property's value range.</exception>
        /// </summary>
        public ISymbol Tau
        {
            get
            {
                return tau;
            }
            set
            {
                // Null is rejected. A constant Tau must be greater than zero. Other ISymbol kinds
                // are accepted without a range check.
                if ((value == null) || ((value is IConstSymbol) && (value as IConstSymbol).Value <= 0))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("Tau", "(0, MAX(A_FLOAT64)]");
                }
                tau = value;
            }
        }

        #endregion

        #region ISignalSegment Members

        public override SegmentTypes Type => SegmentTypes.Exp;

        #endregion
    }
}
