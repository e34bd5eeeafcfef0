using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    /// <summary>
    /// This class is proprietary for VeriStand when creating an ASAM XIL TestBench based on ASAM XIL TestBench.
    /// </summary>
    class ELNELIOOperationSignalDescription : ELNELIOSignalDescription, IOperationSignalDescription
    {
        #region IOperationSignalDescription Members

        /// <summary>
        /// First operand, combined with RightSignal by Operation; none of the three properties
        /// checks its value.
        /// </summary>
        public ISignalDescription LeftSignal
        {
            get; set;
        }

        public OperationTypes Operation
        {
            get; set;
        }

        public ISignalDescription RightSignal
        {
            get; set;
        }

        #endregion

        #region ISignalDescription Members

        /// <summary>
        /// Overrides the base Name with its own stored value, so the base implementation is not
        /// used when getting or setting it.
        /// </summary>
        public override string Name { get; set; }

        #endregion
    }
}
