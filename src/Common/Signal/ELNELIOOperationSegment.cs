using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using System;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    /// <summary>
    /// This class is proprietary for VeriStand when creating an ASAM XIL TestBench based on ASAM XIL TestBench.
    /// </summary>
    class ELNELIOOperationSegment : ELNELIOSignalSegment, IOperationSegment
    {
        #region IOperationSegment Members

        /// <summary>
        /// No operand or operation checks: either segment may be null, and Operation keeps the enum
        /// default until set.
        /// </summary>
        public ISignalSegment LeftSegment
        {
            get; set;
        }

        public OperationTypes Operation
        {
            get; set;
        }

        public ISignalSegment RightSegment
        {
            get; set;
        }

        #endregion

        #region ISignalSegment Members

        public override SegmentTypes Type => SegmentTypes.Operation;

        #endregion
    }
}
