/*
 * Describes a sine segment for code generation. It hands the inherited simple-segment generator
 * the base sequence name, the segment's Offset, Period, Amplitude and Phase as named parameter
 * assignments, its stop trigger and duration, and the output parameter name. All other constructor
 * arguments are forwarded unchanged to CodeGenSimpleSegmentBase.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using System.Collections.Generic;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    internal class CodeGenSineSegment : CodeGenSimpleSegmentBase, ISegmentCodeGen
    {
        private ISineSegment _segment;

        public CodeGenSineSegment(ISineSegment segment, long activationId, RealTimeSequence rtseq, Block block, string signalActiveVarName, string startTimeVarName, string outputVarName)
            : base(activationId, rtseq, block, signalActiveVarName, startTimeVarName, outputVarName)
        {
            _segment = segment;
        }

        protected override string BaseSequenceName => "SineSegmentVal";

        protected override IEnumerable<BaseSequenceParameterAssignment> BaseSequenceParameterAssignments
        {
            get
            {
                // Each string names a parameter of the sine base sequence, and is paired with the
                // segment's symbol for it. Because this is an iterator, the segment is read again
                // on every enumeration.
                yield return new BaseSequenceParameterAssignment("Offset", _segment.Offset);
                yield return new BaseSequenceParameterAssignment("Period", _segment.Period);
                yield return new BaseSequenceParameterAssignment("Amplitude", _segment.Amplitude);
                yield return new BaseSequenceParameterAssignment("Phase", _segment.Phase);
            }
        }

        protected override IWatcher StopTrigger => _segment.StopTrigger;

        protected override IConstSymbol Duration => _segment.Duration;

        protected override string OutputParamName => "SineOut";
    }
}
