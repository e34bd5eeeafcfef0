using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    /// <summary>
    /// Provides factory methods to instantiate the according code generators.
    /// </summary>
    internal static class CodeGenFactory
    {
        /// <summary>
        /// Creates a <see cref="ISignalCodeGen"/> derived instance for the given <see cref="ISignalDescription"/>
        /// </summary>
        /// <param name="startTimeVarName">
        /// Receives the time, when the <see cref="ISignalSegment"/> was activated.
        /// </param>
        /// <param name="outputVarName">
        /// Receives the current value of the <see cref="ISignalSegment"/>.
        /// </param>
        public static ISignalCodeGen CreateSignalCodeGen(ISignalDescription signal, RealTimeSequence rtseq, Block block,
            string startTimeVarName, string outputVarName)
        {
            // Checked before the operation case, so a description implementing both interfaces
            // always gets the segment-signal generator.
            if (signal is ISegmentSignalDescription segmentSignal)
            {
                return new CodeGenSegmentSignalDescription(segmentSignal, rtseq, block, startTimeVarName, outputVarName);
            }

            if (signal is IOperationSignalDescription operationSignal)
            {
                return new CodeGenOperationSignalDescription(operationSignal, rtseq, block, startTimeVarName, outputVarName);
            }

            // Any description that is neither a segment nor an operation signal, including null,
            // ends here; no generator is returned.
            throw new UnexpectedErrorException();
        }

        /// <summary>
        /// Creates a <see cref="ISegmentCodeGen"/> derived instance for the given <see cref="ISignalSegment"/>
        /// </summary>
        /// <param name="activationId">the activation id of this <see cref="ISignalSegment"/></param>
        /// <param name="signalActiveVarName">
        /// Receives the information, if the <see cref="ISignalDescription"/> described by the
        /// given <see cref="ISignalSegment"/> is currently active.
        /// </param>
        /// <param name="startTimeVarName">
        /// Receives the time, when the <see cref="ISignalSegment"/> was activated.
        /// </param>
        /// <param name="outputVarName">
        /// Receives the current value of the <see cref="ISignalSegment"/>.
        /// </param>
        public static ISegmentCodeGen CreateSegmentCodeGen(ISignalSegment segment, long activationId,
            RealTimeSequence rtseq, Block block, string signalActiveVarName, string startTimeVarName, string outputVarName)
        {
            // The cast in each case trusts segment.Type; if Type names a kind that the object does
            // not implement, the cast throws InvalidCastException rather than
            // UnexpectedErrorException.
            switch (segment.Type)
            {
                case SegmentTypes.Const:
                    return new ConstSegmentCodeGen((IConstSegment)segment, activationId, rtseq, block,
                        signalActiveVarName,
                        startTimeVarName, outputVarName);
                case SegmentTypes.DataFile:
                    return new CodeGenDataFileSegment((IDataFileSegment)segment, activationId, rtseq, block,
                        signalActiveVarName, startTimeVarName, outputVarName);
                case SegmentTypes.Exp:
                    return new CodeGenExpSegment((IExpSegment)segment, activationId, rtseq, block,
                        signalActiveVarName, startTimeVarName, outputVarName);
                case SegmentTypes.Idle:
                    return new CodeGenIdleSegment((IIdleSegment)segment, activationId, rtseq, block,
                        signalActiveVarName, startTimeVarName, outputVarName);
                case SegmentTypes.Loop:
                    return new CodeGenLoopSegment((ILoopSegment)segment, activationId, rtseq, block,
                        signalActiveVarName,
                        startTimeVarName, outputVarName);
                case SegmentTypes.Noise:
                    return new CodeGenNoiseSegment((INoiseSegment)segment, activationId, rtseq, block,
                        signalActiveVarName, startTimeVarName, outputVarName);
                // This is the per-segment operation; operation signal descriptions go through
                // CreateSignalCodeGen instead.
                case SegmentTypes.Operation:
                    return new CodeGenOperationSegment((IOperationSegment)segment, activationId, rtseq, block,
                        signalActiveVarName, startTimeVarName, outputVarName);
                case SegmentTypes.Pulse:
                    return new CodeGenPulseSegment((IPulseSegment)segment, activationId, rtseq, block,
                        signalActiveVarName,
                        startTimeVarName, outputVarName);
                case SegmentTypes.Ramp:
                    return new CodeGenRampSegment((IRampSegment)segment, activationId, rtseq, block,
                        signalActiveVarName,
                        startTimeVarName, outputVarName);
                case SegmentTypes.RampSlope:
                    return new CodeGenRampSlopeSegment((IRampSlopeSegment)segment, activationId, rtseq, block,
                        signalActiveVarName, startTimeVarName, outputVarName);
                case SegmentTypes.Saw:
                    return new CodeGenSawSegment((ISawSegment)segment, activationId, rtseq, block,
                        signalActiveVarName,
                        startTimeVarName, outputVarName);
                case SegmentTypes.Sig:
                    // SegmentTypes.Sig maps to ISignalValueSegment, not to a signal description;
                    // it is handled per segment like every other case.
                    return new CodeGenSignalValueSegment((ISignalValueSegment)segment, activationId, rtseq, block,
                        signalActiveVarName, startTimeVarName, outputVarName);
                case SegmentTypes.Sine:
                    return new CodeGenSineSegment((ISineSegment)segment, activationId, rtseq, block,
                        signalActiveVarName,
                        startTimeVarName, outputVarName);
                // A SegmentTypes value without a case here throws, so each new segment kind needs
                // its own case and generator.
                default:
                    throw new UnexpectedErrorException();
            }
        }
    }
}
