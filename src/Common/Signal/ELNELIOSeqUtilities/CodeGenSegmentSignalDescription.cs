/*
 * Adapts a segment signal description to CodeGenSegmentsContainerBase. It supplies a variable base
 * name, the signal's loop count, and activation and activity tests built on the inherited
 * SegmentsActiveVarName. ActiveSignalsCount is set by the caller and handed back to the base as
 * ParentActiveCount.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using System;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    internal class CodeGenSegmentSignalDescription : CodeGenSegmentsContainerBase, ISignalCodeGen
    {
        private ISegmentSignalDescription _signal;

        public CodeGenSegmentSignalDescription(ISegmentSignalDescription signal, RealTimeSequence rtseq, Block block, string startTimeVarName, string outputVarName)
            : base(signal, rtseq, block, startTimeVarName, outputVarName)
        {
            _signal = signal;
        }

        public string ActiveSignalsCount { get; set; }

        public string ActiveVarName => SegmentsActiveVarName;

        protected override string VarBaseName
        {
            get
            {
                // A null or empty signal name falls back to "UnnamedSignal".
                if (!String.IsNullOrEmpty(_signal.Name))
                    return _signal.Name;
                return "UnnamedSignal";
            }
        }

        protected override bool UseCopyOfStartTimeVar => true;

        /// <summary>
        /// Activation is tested as a negative value and activity as a positive value, so a value of
        /// zero passes neither test.
        /// </summary>
        protected override string ActivationTestExpression => SegmentsActiveVarName + " < 0";

        protected override string ActiveTestExpression => SegmentsActiveVarName + " > 0";

        protected override ulong LoopCount => _signal.LoopCount;

        protected override string ParentActiveCount => ActiveSignalsCount;
    }
}
