namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using ASAM.XIL.Implementation.Testbench.Common.Error;
    using ASAM.XIL.Interfaces.Testbench.Common.Signal;
    using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
    using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;

    /// <summary>
    /// VeriStand specific implementation of <see cref="ISignalValueSegment"/>.
    /// </summary>
    internal class ELNELIOSignalValueSegment : ISignalValueSegment
    {
        /// <summary>
        /// The signal value.
        /// </summary>
        private ISignalValue signalValue;

        /// <summary>
        /// see <see cref="ISignalValueSegment.Interpolation"/>
        /// </summary>
        public InterpolationTypes Interpolation
        {
            // Interpolation holds whatever was assigned; no check is made that it is a declared
            // member.
            get;
            set;
        }

        /// <summary>
        /// see <see cref="ISignalValueSegment.SignalValue"/>
        /// </summary>
        public ISignalValue SignalValue
        {
            get
            {
                return this.signalValue;
            }

            set
            {
                // Null is refused, so once assigned, SignalValue cannot return to null. It is null
                // only on an instance that was never assigned, such as one from
                // CreateSignalValueSegment.
                if (null == value)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("signal value");
                }

                this.signalValue = value;
            }
        }

        /// <summary>
        /// see <see cref="ISignalValueSegment.Comment"/>
        /// </summary>
        public string Comment
        {
            get;
            set;
        }

        /// <summary>
        /// see <see cref="ISignalValueSegment.CustomProperties"/>
        /// </summary>
        public IDictionary<string, string> CustomProperties
        {
            get;
            set;
        }

        /// <summary>
        /// see <see cref="ISignalValueSegment.Type"/>
        /// </summary>
        public SegmentTypes Type
        {
            get
            {
                // The kind is always SegmentTypes.Sig, whatever interpolation or value is held.
                return SegmentTypes.Sig;
            }
        }
    }
}
