/*
 * Generates code for a constant segment by calling the ConstSegmentVal base sequence through the
 * shared simple-segment logic. It passes the segment's value and binds the output variable to the
 * ConstOut parameter.
 */
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    internal class ConstSegmentCodeGen : CodeGenSimpleSegmentBase, ISegmentCodeGen
    {
        #region Fields

        private IConstSegment _segment;

        #endregion

        /// <summary>
        /// Constructs a new instance of <see cref="ConstSegmentCodeGen"/>.
        /// </summary>
        public ConstSegmentCodeGen(IConstSegment segment, long activationId, RealTimeSequence rtseq, Block block, string
        signalActiveVarName, string startTimeVarName, string outputVarName) :
        base(activationId, rtseq, block, signalActiveVarName, startTimeVarName, outputVarName)
        {
            _segment = segment;
        }

        /// <inheritdoc cref="CodeGenSimpleSegmentBase.BaseSequenceName"/>
        protected override string BaseSequenceName => "ConstSegmentVal";

        protected override System.Collections.Generic.IEnumerable<BaseSequenceParameterAssignment>
            BaseSequenceParameterAssignments
        {
            get
            {
                // This is the only custom parameter. The base class uses the symbol's runtime type
                // to decide whether it is inlined, stored in a variable or generated as a nested
                // signal.
                yield return new BaseSequenceParameterAssignment("Value", _segment.Value);
            }
        }

        protected override IWatcher StopTrigger => _segment.StopTrigger;

        /// <summary>
        /// Read only when the stop trigger is neither a condition watcher nor a duration watcher.
        /// </summary>
        protected override IConstSymbol Duration => _segment.Duration;
        protected override string OutputParamName => "ConstOut";
    }
}
