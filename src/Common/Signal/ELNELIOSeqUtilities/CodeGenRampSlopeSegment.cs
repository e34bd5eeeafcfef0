using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal
{
    namespace ELNELIOSeqUtilities
    {
        /// <summary>
        /// This class is from a segment a sequence of RT sequence
        /// </summary>
        internal class CodeGenRampSlopeSegment : CodeGenSimpleSegmentBase
        {
            /// <summary>
            /// The related segment
            /// </summary>
            private IRampSlopeSegment _segment;

            /// <summary>
            /// Initializes a new instance of the <see cref="CodeGenRampSlopeSegment"/> class.
            /// </summary>
            /// <param name="segment">The segment. </param>
            /// <param name="activationId">The activation id. </param>
            /// <param name="rtseq">The rt sequence. </param>
            /// <param name="block">The code block where the segment is placed. </param>
            /// <param name="signalActiveVarName">Name of the signal active local variable. </param>
            /// <param name="startTimeVarName">Name of the start time local variable. </param>
            /// <param name="outputVarName">Name of the output local variable. </param>
            public CodeGenRampSlopeSegment(IRampSlopeSegment segment, long activationId, RealTimeSequence rtseq, Block block, string signalActiveVarName,
                string startTimeVarName, string outputVarName) :
                base(activationId, rtseq, block, signalActiveVarName, startTimeVarName, outputVarName)
            {
                // The segment is stored without a null check, so a null segment fails only later,
                // with a NullReferenceException on the first read of StopTrigger, Duration or the
                // parameter list.
                _segment = segment;
            }

            /// <summary>
            /// Gets the name of the related specific sequence
            /// </summary>
            protected override string BaseSequenceName
            {
                get 
                { 
                    // Sequence name as a plain string literal; a misspelling still compiles.
                    return "RampSlopeSegmentVal"; 
                }
            }

            /// <summary>
            /// Gets the parameter assignments for the related sequence
            /// </summary>
            protected override IEnumerable<BaseSequenceParameterAssignment> BaseSequenceParameterAssignments
            {
                get
                {
                    // This is an iterator, so Offset and Slope are read from _segment when the
                    // result is enumerated, not when the property is read. Each enumeration reads
                    // them again, always in this order.
                    yield return (new BaseSequenceParameterAssignment("Offset", _segment.Offset));
                    yield return (new BaseSequenceParameterAssignment("Slope", _segment.Slope));
                }
            }

            /// <summary>
            /// Gets the stop trigger.
            /// </summary>
            protected override IWatcher StopTrigger
            {
                get
                {
                    // Forwarded from _segment as is; a null trigger there is passed through
                    // unchanged, with no default substituted.
                    return _segment.StopTrigger;
                }
            }

            /// <summary>
            /// Gets the duration.
            /// </summary>
            protected override IConstSymbol Duration
            {
                get
                {
                    return _segment.Duration;
                }
            }

            /// <summary>
            /// Gets the name of the output parameter
            /// </summary>
            protected override string OutputParamName
            {
                get
                {
                    // Output parameter name as a string literal; a misspelling still compiles.
                    return "RampSlopeOut";
                }
            }
        }
    }
}
