using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    /// <summary>
    /// Common base class for generating code for <see cref="ISegmentsContainerDescription"/> elements.
    /// </summary>
    internal abstract class CodeGenSegmentsContainerBase : ICodeGen
    {
        private RealTimeSequence _rtseq;
        private Block _block;
        private string _startTimeVarName;
        private string _outputVarName;
        private List<ISignalSegment> _segments;

        /// <summary>
        /// Constructs a new instance of <see cref="CodeGenSegmentsContainerBase"/>.
        /// </summary>
        public CodeGenSegmentsContainerBase(IEnumerable<ISignalSegment> segments, RealTimeSequence rtseq, Block block,
            string startTimeVarName, string outputVarName)
        {
            _segments = segments.ToList();
            _rtseq = rtseq;
            _block = block;
            _startTimeVarName = startTimeVarName;
            _outputVarName = outputVarName;
        }

        /// <summary>
        /// When overridden this property should return the variable base name, that'll be used for local variables
        /// created by this code gen.
        /// </summary>
        protected abstract string VarBaseName { get; }

        /// <summary>
        /// When overridden this property should indicate whether the start time variable should be overridden in every
        /// iteration.
        /// </summary>
        protected abstract bool UseCopyOfStartTimeVar { get; }

        /// <summary>
        /// When overridden this property should return an expression that needs to return <c>true</c>
        /// when the signal should be activated.
        /// </summary>
        protected abstract string ActivationTestExpression { get; }

        /// <summary>
        /// When overridden this property should return an expression that needs to return <c>true</c>
        /// when the signal should trigger a new segment.
        /// </summary>
        protected abstract string ActiveTestExpression { get; }

        /// <summary>
        /// The loop count for this signal.
        /// </summary>
        protected abstract ulong LoopCount { get; }

        /// <summary>
        /// Returns the variable name containing the number of currently active child signals of the parent signal.
        /// </summary>
        protected abstract string ParentActiveCount { get; }

        /// <summary>
        /// This variable name needs to receive the number of active segments of the child signals.
        /// </summary>
        protected string SegmentsActiveVarName { get; private set; }

        /// <summary>
        /// Generates the code.
        /// </summary>
        public void GenerateCode()
        {
            // Activation scheme: each child segment gets an even id counting down from 2 × count
            // to 2. A segment holds the variable at id - 1 while running and leaves it at id - 2
            // when done, which is the next segment's id. Example: 3 segments start at 6, run as 5,
            // 3, 1 and end at 0. -1 means the container has not been activated.
            SegmentsActiveVarName = CodeGenUtilities.AddLocalVariable(_rtseq, -1L, VarBaseName + "_Active");
            // Remaining iterations, loaded with LoopCount on activation.
            var iterationInitialVarName = CodeGenUtilities.AddLocalVariable(_rtseq, 0L, VarBaseName + "_Iteration");
            var stepDoneVarName = CodeGenUtilities.AddLocalVariable(_rtseq, false, VarBaseName + "_StepDone");
            var startTimeVarName = _startTimeVarName;
            if (UseCopyOfStartTimeVar)
            {
                startTimeVarName = CodeGenUtilities.AddLocalVariable(_rtseq, 0.0, VarBaseName + "_StartTime");
            }

            var activateIfElse = CodeGenUtilities.AddIfElse(_block, ActivationTestExpression);
            // Call custom activation code.
            AddCustomActivationCode(activateIfElse.IfTrue);
            // set the active flag
            if (LoopCount == 0 || _segments.Count == 0)
            {
                // With zero iterations or no segments, no child code is generated and activation
                // only releases the parent's count, so the container ends on the tick it starts.
                if (!string.IsNullOrEmpty(ParentActiveCount))
                {
                    CodeGenUtilities.AddDecrement(activateIfElse.IfTrue, ParentActiveCount);
                }
                return;
            }

            // Example: 3 segments give 6, the id of the first segment.
            CodeGenUtilities.AddAssignment(activateIfElse.IfTrue, SegmentsActiveVarName, $"{_segments.LongCount() * 2}");
            CodeGenUtilities.AddAssignment(activateIfElse.IfTrue, iterationInitialVarName, $"{LoopCount}");
            if (UseCopyOfStartTimeVar)
            {
                CodeGenUtilities.AddAssignment(activateIfElse.IfTrue, startTimeVarName, _startTimeVarName);
            }
            // Reset on every tick outside the activation check, so the loop below runs again on
            // each tick the container is active.
            CodeGenUtilities.AddAssignment(_block, stepDoneVarName, "false");
            // Repeats within one tick only when an iteration finishes and another remains, so the
            // first segment restarts without waiting for the next tick.
            var mainWhile = CodeGenUtilities.AddWhileLoop(
                CodeGenUtilities.AddIfElse(_block, ActiveTestExpression).IfTrue, "!" + stepDoneVarName, false);

            var countValue = _segments.LongCount();
            foreach (var segment in _segments)
            {
                // countValue-- hands out ids 2 × n, 2 × (n - 1), …, 2 in list order. The segments
                // are generated in that order, so a finishing segment lets the next one activate
                // in the same pass.
                CodeGenFactory.CreateSegmentCodeGen(segment, countValue-- * 2, _rtseq, mainWhile.Body,
                    SegmentsActiveVarName, startTimeVarName, _outputVarName)
                    .GenerateCode();
            }

            // 0 means the last segment (id 2) has finished this iteration.
            var decIterationIfElse = CodeGenUtilities.AddIfElse(mainWhile.Body, SegmentsActiveVarName + " == 0");
            CodeGenUtilities.AddDecrement(decIterationIfElse.IfTrue, iterationInitialVarName);
            var incIterationIfElse = CodeGenUtilities.AddIfElse(decIterationIfElse.IfTrue, iterationInitialVarName + " > 0");
            // Another iteration remains: restore the first segment's id.
            CodeGenUtilities.AddAssignment(incIterationIfElse.IfTrue, SegmentsActiveVarName, $"{_segments.LongCount() * 2}");
            if (!string.IsNullOrEmpty(ParentActiveCount))
            {
                // Last iteration done: release the parent and leave the loop.
                CodeGenUtilities.AddDecrement(incIterationIfElse.IfFalse, ParentActiveCount);
            }
            CodeGenUtilities.AddAssignment(incIterationIfElse.IfFalse, stepDoneVarName, "true");
            CodeGenUtilities.AddAssignment(decIterationIfElse.IfFalse, stepDoneVarName, "true");
        }

        /// <summary>
        /// Fills out the individual code blocks with statements for signals.
        /// </summary>
        protected virtual void AddCustomActivationCode(Block block)
        {
            // NOOP
        }
    }
}
