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
    class ELNELIORampSlopeSegment : ELNELIOSignalSegment, IRampSlopeSegment
    {
        #region IRampSlopeSegment Members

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

        /// <summary>
        /// offset property
        /// </summary>
        public ISymbol Offset { get; set; }

        /// <summary>
        /// slope property
        /// </summary>
        public ISymbol Slope { get; set; }

        /// <summary>
        /// stopTrigger property
        /// </summary>
        public IWatcher StopTrigger { get; set; }

        #endregion

        #region ISignalSegment Members

        /// <summary>
        /// Always RampSlope. Offset, Slope and StopTrigger are stored without checks and may be
        /// null.
        /// </summary>
        public override SegmentTypes Type => SegmentTypes.RampSlope;

        #endregion
    }
}
