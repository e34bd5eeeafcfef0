using System;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal
{
    namespace ELNELIOSeqUtilities
    {
        /// <summary>
        /// Class for code generation of a loop segment
        /// </summary>
        internal class CodeGenLoopSegment : CodeGenSegmentsContainerBase, ISegmentCodeGen
        {
            /// <summary>
            /// The related segment.
            /// </summary>
            private ILoopSegment _segment;

            /// <summary>
            /// Activation id of the segment
            /// </summary>
            private long _activationId;

            /// <summary>
            /// Name of the local variable that stores the number of the active signal.
            /// </summary>
            private string _signalActiveVarName;

            /// <summary>
            /// Initializes a new instance of the <see cref="CodeGenLoopSegment"/> class.
            /// </summary>
            /// <param name="segment">The segment.</param>
            /// <param name="activationId">The activation id.</param>
            /// <param name="rtseq">The rt sequence.</param>
            /// <param name="block">The block.</param>
            /// <param name="signalActiveVarName">Name of the signal active var.</param>
            /// <param name="startTimeVarName">Name of the start time var.</param>
            /// <param name="outputVarName">Name of the output var.</param>
            public CodeGenLoopSegment(ILoopSegment segment, long activationId, RealTimeSequence rtseq, Block block,
                string signalActiveVarName, string startTimeVarName, string outputVarName)
                : base(segment, rtseq, block, startTimeVarName, outputVarName)
            {
                _segment = segment;

                _activationId = activationId;

                _signalActiveVarName = signalActiveVarName;
            }

            /// <summary>
            /// Adds the custom activation code.
            /// </summary>
            /// <param name="block">The block.</param>
            protected override void AddCustomActivationCode(Block block)
            {
                // Moves the parent's active variable from this segment's id to id - 1, the value
                // ActiveTestExpression waits for. When the loop count is zero or there are no
                // segments, the base class decrements the same variable once more, so the parent
                // passes straight to the next sibling's id.
                CodeGenUtilities.AddDecrement(block, _signalActiveVarName);
            }

            /// <summary>
            /// Gets the base name of the variables that should be added as branches.
            /// </summary>
            protected override string VarBaseName
            {
                get
                {
                    return "LoopSegment";
                }
            }

            /// <summary>
            /// Gets a value indicating whether to use copy of StartTime var or not (<c>false</c>).
            /// </summary>
            protected override bool UseCopyOfStartTimeVar
            {
                get
                {
                    // Child segments receive the parent's start time variable itself; no local
                    // copy is taken on activation.
                    return false;
                }
            }

            /// <summary>
            /// Gets the activation test expression that test if the local active value matches this object's 
            /// activation id
            /// </summary>
            protected override string ActivationTestExpression
            {
                get
                {
                    return String.Format("{0} == {1}", _signalActiveVarName, _activationId);
                }
            }

            /// <summary>
            /// Gets the active test expression that test if this object is active currently.
            /// </summary>
            protected override string ActiveTestExpression
            {
                get
                {
                    // id - 1 is held while this loop runs. It drops to id - 2, the next sibling's
                    // id, when the base class decrements ParentActiveCount after the last
                    // iteration.
                    return String.Format("{0} == {1}", _signalActiveVarName, _activationId - 1);
                }
            }

            /// <summary>
            /// Gets the total number the segments should execute in the container
            /// </summary>
            protected override ulong LoopCount
            {
                get
                {
                    return _segment.LoopCount;
                }
            }

            /// <summary>
            /// Gets the variable or literal to represent the number of times this segment has be activated
            /// </summary>
            protected override string ParentActiveCount
            {
                get
                {
                    // Finishing the loop decrements the variable the loop was activated through,
                    // which hands control back to the enclosing container.
                    return _signalActiveVarName;
                }
            }
        }
    }
}
