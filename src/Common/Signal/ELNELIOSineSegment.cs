/*
 * Holds the parameters of a sine signal segment as symbols and checks, in its setters, the values
 * that are already known at assignment time. Duration must be a non-null constant above zero.
 * Period and phase must be non-null; when they are constant symbols, period must be above zero and
 * phase within [-1, 1]. Amplitude, offset and stop trigger are stored without checks.
 */
namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    using ASAM.XIL.Implementation.Testbench.Common.Error;
    using ASAM.XIL.Interfaces.Testbench.Common.Signal;
    using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
    using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
    using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
    
    /// <summary>
    /// VeriStand specific implementation of <see cref="ISineSegment"/>.
    /// </summary>
    internal class ELNELIOSineSegment : ELNELIOSignalSegment, ISineSegment
    {
        /// <summary>
        /// The duration symbol.
        /// </summary>
        private IConstSymbol duration;

        /// <summary>
        /// The period symbol.
        /// </summary>
        private ISymbol period;

        /// <summary>
        /// The phase symbol.
        /// </summary>
        private ISymbol phase;

        /// <summary>
        /// see <see cref="ISineSegment.Amplitude"/>
        /// </summary>
        public ISymbol Amplitude
        {
            get;
            set;
        }

        /// <summary>
        /// see <see cref="ISineSegment.Duration"/>
        /// </summary>
        public IConstSymbol Duration
        {
            get
            {
                return this.duration;
            }

            set
            {
                // Null is reported as an invalid duration too, not as a null argument. For
                // example, 0.0 and -1.0 both fail while 0.5 is stored.
                if (null == value || value.Value <= 0.0)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_DURATION();
                }

                this.duration = value;
            }
        }

        /// <summary>
        /// see <see cref="ISineSegment.Offset"/>
        /// </summary>
        public ISymbol Offset
        {
            get;
            set;
        }
        
        /// <summary>
        /// see <see cref="ISineSegment.Period"/>
        /// </summary>
        public ISymbol Period
        {
            get
            {
                return this.period;
            }

            set
            {
                // Only constant symbols have a value that can be tested now. A constant 0.0 fails,
                // but a non-constant symbol is accepted whatever it later holds.
                IConstSymbol symbol = value as IConstSymbol;

                if (null == value || (null != symbol && symbol.Value <= 0.0))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("Period", "(0, MAX(A_FLOAT64)]");
                }

                this.period = value;
            }
        }

        /// <summary>
        /// see <see cref="ISineSegment.Phase"/>
        /// </summary>
        public ISymbol Phase
        {
            get
            {
                return this.phase;
            }

            set
            {
                IConstSymbol symbol = value as IConstSymbol;

                // Both bounds are inclusive: constants -1.0 and 1.0 are stored, while 1.0001
                // throws. Non-constant symbols skip the range test.
                if (null == value || (null != symbol && (symbol.Value < -1.0 || symbol.Value > 1.0)))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("Phase", "[-1.0, +1.0]");
                }

                this.phase = value;
            }
        }

        /// <summary>
        /// see <see cref="ISineSegment.StopTrigger"/>
        /// </summary>
        public IWatcher StopTrigger
        {
            get;
            set;
        }

        /// <summary>
        /// see <see cref="ELNELIOSignalSegment.Type"/>
        /// </summary>
        public override SegmentTypes Type
        {
            // The base class leaves Type abstract, so each segment class supplies its own fixed
            // kind; this one always reports Sine.
            get { return SegmentTypes.Sine; }
        }
    }
}
