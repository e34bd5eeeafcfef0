/*
 * Describes a segment that replays stored signal data. The segment's function values and x vector
 * are converted to double arrays and passed, together with an interpolation code, as parameters of
 * the data base sequence. Unlike the other segment kinds it has no stop trigger and a fixed
 * duration of 0.0. It also declares its own array-index local in the generated sequence, and binds
 * that local to the CurrentArrayIndex parameter.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using NationalInstruments.VeriStand.Data;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using System.Collections.Generic;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    internal class CodeGenSignalValueSegment : CodeGenSimpleSegmentBase, ISegmentCodeGen
    {
        private ISignalValueSegment _segment;
        /// <summary>
        /// This is set only in GenerateSpecificActiveCode. BaseSequenceParameterAssignments should
        /// therefore be enumerated after that override has run; otherwise the CurrentArrayIndex
        /// symbol is created with a null name.
        /// </summary>
        private string _currentArrayIndexVarName;

        public CodeGenSignalValueSegment(ISignalValueSegment segment, long activationId, RealTimeSequence rtseq, Block block, string signalActiveVarName, string startTimeVarName, string outputVarName)
            : base(activationId, rtseq, block, signalActiveVarName, startTimeVarName, outputVarName)
        {
            _segment = segment;
        }

        protected override string BaseSequenceName => "DataSegmentVal";

        protected override IEnumerable<BaseSequenceParameterAssignment> BaseSequenceParameterAssignments
        {
            get
            {
                // StartTimeOffset is always 0.0. Interpolation is passed as the integer value of
                // the segment's enum. Both arrays are converted again on each enumeration.
                yield return new BaseSequenceParameterAssignment("StartTimeOffset", new ELNELIOConstSymbol { Value = 0.0 });
                yield return new BaseSequenceParameterAssignment("DataValues", new ELNELIOConstDoubleArraySymbol { Value = DataTypeConvertor.GetDoubleArrayFromVectorValue(_segment.SignalValue.FcnValues) });
                yield return new BaseSequenceParameterAssignment("TimeValues", new ELNELIOConstDoubleArraySymbol { Value = DataTypeConvertor.GetDoubleArrayFromVectorValue(_segment.SignalValue.XVector) });
                yield return new BaseSequenceParameterAssignment("Interpolation", new ELNELIOConstIntSymbol { Value = (int)_segment.Interpolation });
                yield return new BaseSequenceParameterAssignment("CurrentArrayIndex", new ELNELIOVariableSymbol(_currentArrayIndexVarName));
            }
        }

        protected override IWatcher StopTrigger => null;

        protected override IConstSymbol Duration => new ELNELIOConstSymbol { Value = 0.0 };

        protected override string OutputParamName => "DataOut";

        protected override void GenerateSpecificActiveCode(RealTimeSequence rtseq, Block block)
        {
            // Each call declares a new U32 local initialised to 0, named with the lv<count>_
            // prefix from AddLocalVariable. It also adds an explicit assignment of 0 to the block,
            // so the index is reset every time that block executes.
            _currentArrayIndexVarName = CodeGenUtilities.AddLocalVariable(rtseq, new U32Value(0u), "CurrentArrayIndex");
            CodeGenUtilities.AddAssignment(block, _currentArrayIndexVarName, "0");
        }
    }
}
