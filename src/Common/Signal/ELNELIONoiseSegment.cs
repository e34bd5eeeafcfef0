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
    class ELNELIONoiseSegment : ELNELIOSignalSegment, INoiseSegment
    {
        #region INoiseSegment Members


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
        /// mean property
        /// </summary>
        public ISymbol Mean { get; set; }

        private IConstSymbol seed;
        /// <summary>
        /// seed property
        /// <exception cref="TestBenchPortException">Specified value is invalid. If specified value is not valid for property's value range.</exception>
        /// </summary>
        public IConstSymbol Seed
        {
            get
            {
                return seed;
            }
            set
            {
                // Only the inclusive range given in the error message is accepted. Null is
                // reported with the same out-of-range error, not an argument-null error.
                if ((value == null) || (value.Value < -2147483646) || (value.Value > 2147483645))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("Seed", "[-2147483646, +2147483645]");
                }
                seed = value;
            }
        }

        /// <summary>
        /// sigma property
        /// </summary>
        public ISymbol Sigma { get; set; }

        /// <summary>
        /// stopTrigger property
        /// </summary>
        public IWatcher StopTrigger { get; set; }

        #endregion

        #region ISignalSegment Members

        /// <summary>
        /// Always Noise. Mean, Sigma and StopTrigger are stored without any check and may be null.
        /// </summary>
        public override SegmentTypes Type => SegmentTypes.Noise;

        #endregion
    }
}
