/*
 * Describes a noise segment for code generation. It gives the inherited simple-segment generator
 * the parts that vary by segment kind: the base sequence name, the segment's Mean, Sigma and Seed
 * as named parameter assignments, its stop trigger, its duration and the output parameter name.
 * All other constructor arguments go straight to CodeGenSimpleSegmentBase.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using System.Collections.Generic;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    internal class CodeGenNoiseSegment : CodeGenSimpleSegmentBase, ISegmentCodeGen
    {
        /// <summary>
        /// The segment is only read through the overrides below. Nothing is copied out of it at
        /// construction.
        /// </summary>
        private INoiseSegment _segment;

        public CodeGenNoiseSegment(INoiseSegment segment, long activationId, RealTimeSequence rtseq, Block block, string signalActiveVarName, string startTimeVarName, string outputVarName)
            : base(activationId, rtseq, block, signalActiveVarName, startTimeVarName, outputVarName)
        {
            _segment = segment;
        }

        protected override string BaseSequenceName => "NoiseSegmentVal";

        protected override IEnumerable<BaseSequenceParameterAssignment> BaseSequenceParameterAssignments
        {
            get
            {
                // Each assignment pairs a parameter identifier with a symbol from the segment.
                // Because this is an iterator, the segment is read again every time the property
                // is enumerated.
                yield return new BaseSequenceParameterAssignment("Mean", _segment.Mean);
                yield return new BaseSequenceParameterAssignment("Sigma", _segment.Sigma);
                yield return new BaseSequenceParameterAssignment("Seed", _segment.Seed);
            }
        }

        protected override IWatcher StopTrigger => _segment.StopTrigger;

        protected override IConstSymbol Duration => _segment.Duration;

        protected override string OutputParamName => "NoiseOut";
    }
}
