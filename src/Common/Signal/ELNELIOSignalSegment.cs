namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Serialization;
    using ASAM.XIL.Implementation.Testbench.Common.Error;
    using ASAM.XIL.Interfaces.Testbench.Common.Signal;
    using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;

    /// <summary>
    /// VeriStand specific implementation of <see cref="ISignalSegment"/>.
    /// </summary>
    internal abstract class ELNELIOSignalSegment : ISignalSegment
    {
        /// <summary>
        /// The comment defined for the segment.
        /// </summary>
        private string commentField;

        /// <summary>
        /// see <see cref="ISignalSegment.Comment"/>
        /// </summary>
        public virtual string Comment
        {
            get
            {
                return this.commentField;
            }

            set
            {
                this.commentField = value;
            }
        }

        /// <summary>
        /// see <see cref="ISignalSegment.CustomProperties"/>
        /// </summary>
        public virtual IDictionary<string, string> CustomProperties
        {
            // CustomProperties stays null until a caller assigns a dictionary; nothing in this
            // class creates one.
            get;
            set;
        }

        /// <summary>
        /// see <see cref="ISignalSegment.Type"/>
        /// </summary>
        public abstract SegmentTypes Type
        {
            // Each concrete segment fixes its kind here; for example, ELNELIOSineSegment returns
            // SegmentTypes.Sine.
            get;
        }
    }
}
