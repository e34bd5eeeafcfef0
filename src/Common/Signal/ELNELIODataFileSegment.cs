using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol;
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
    class ELNELIODataFileSegment : ELNELIOSignalSegment, IDataFileSegment
    {
        public ELNELIODataFileSegment()
        {
            // These defaults go through the setters. Duration's positive infinity passes its > 0
            // check. Start has no range check, so negative infinity is stored as given.
            Start = new ELNELIOConstSymbol
            { Value = double.NegativeInfinity };
            Duration = new ELNELIOConstSymbol
            { Value = double.PositiveInfinity };
        }

        #region IDataFileSegment Members

        /// <summary>
        /// Path to specific channel object, e.g. ECU.SIGNALS.CH1
        /// </summary>
        public string ChannelPath { get; set; }

        /// <summary>
        /// ChannelSource property
        /// </summary>
        public string ChannelSource { get; set; }

        /// <summary>
        /// dataVectorName property
        /// </summary>
        public string DataVectorName { get; set; }

        /// <summary>
        /// Set by the constructor to positive infinity, so it is never null unless replaced through
        /// reflection-free code paths that bypass the setter.
        /// </summary>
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
                // and the old value is kept. Positive infinity is accepted.
                if ((value == null) || (value.Value <= 0))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_DURATION();
                }
                duration = value;
            }
        }

        /// <summary>
        /// fileName property
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// groupName property
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// groupPath property
        /// </summary>
        public string GroupPath { get; set; }

        /// <summary>
        /// GroupSource property
        /// </summary>
        public string GroupSource { get; set; }

        /// <summary>
        /// interpolation property
        /// </summary>
        public InterpolationTypes Interpolation { get; set; }

        /// <summary>
        /// start property
        /// </summary>
        public IConstSymbol Start { get;  set; }

        /// <summary>
        /// stopTrigger property
        /// </summary>
        public IWatcher StopTrigger { get; set; }

        /// <summary>
        /// timeVectorName property
        /// </summary>
        public string TimeVectorName { get; set; }

        #endregion

        #region ISignalSegment Members

        public override SegmentTypes Type => SegmentTypes.DataFile;

        #endregion
    }
}
