using System;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal
{
    namespace ELNELIOSeqUtilities
    {
        /// <summary>
        /// Class for code generation of a operation segment
        /// </summary>
        internal class CodeGenOperationSegment : ISegmentCodeGen
        {
            /// <summary>
            /// The related segment.
            /// </summary>
            private IOperationSegment _segment;

            /// <summary>
            /// Real-time sequence into what the code is generated
            /// </summary>
            private RealTimeSequence _rtseq;

            /// <summary>
            /// Code block where the segment is placed.
            /// </summary>
            private Block _block;

            /// <summary>
            /// Activation id of the segment
            /// </summary>
            private long _activationId;

            /// <summary>
            /// Name of the local variable that stores the number of the active signal.
            /// </summary>
            private string _signalActiveVarName;

            /// <summary>
            /// Name of the local variable that stores the start time of the signal.
            /// </summary>
            private string _startTimeVarName;

            /// <summary>
            /// Name of the local variable that stores the output value of the signal.
            /// </summary>
            private string _outputVarName;

            /// <summary>
            /// Initializes a new instance of the <see cref="CodeGenOperationSegment"/> class.
            /// </summary>
            /// <param name="segment">The segment.</param>
            /// <param name="activationId">The activation id.</param>
            /// <param name="rtseq">The rt sequence.</param>
            /// <param name="block">The block.</param>
            /// <param name="signalActiveVarName">Name of the signal active var.</param>
            /// <param name="startTimeVarName">Name of the start time var.</param>
            /// <param name="outputVarName">Name of the output var.</param>
            public CodeGenOperationSegment(IOperationSegment segment, long activationId, RealTimeSequence rtseq, Block block,
                string signalActiveVarName, string startTimeVarName, string outputVarName)
            {
                _segment = segment;
                _rtseq = rtseq;
                _block = block;
                _activationId = activationId;
                _signalActiveVarName = signalActiveVarName;
                _startTimeVarName = startTimeVarName;
                _outputVarName = outputVarName;
            }

            #region ISegmentCodeGen Members

            /// <summary>
            /// Generates the related RT sequence code
            /// </summary>
            public void GenerateCode()
            {
                // create new local integer value that stores the activation state of the left segment
                string leftSegmentActive = CodeGenUtilities.AddLocalVariable(_rtseq, -1L, "LeftSegmentActive");

                // create new local double value to store the start time of the left segment
                string leftSegmentStart = CodeGenUtilities.AddLocalVariable(_rtseq, 0.0, "LeftSegmentStartTime");

                // create new local double value to store calculation result of left segment
                string leftSegmentOutVal = CodeGenUtilities.AddLocalVariable(_rtseq, 0.0, "LeftSegmentOutVal");

                // create new local integer value that stores the activation state of the right segment
                string rightSegmentActive = CodeGenUtilities.AddLocalVariable(_rtseq, -1L, "RightSegmentActive");

                // create new local double value to store the start time of the right segment
                string rightSegmentStart = CodeGenUtilities.AddLocalVariable(_rtseq, 0.0, "RightSegmentStartTime");

                // create new local double value to store calculation result of right segment
                string rightSegmentOutVal = CodeGenUtilities.AddLocalVariable(_rtseq, 0.0, "RightSegmentOutVal");

                // On activation the parent's active variable moves from id to id - 1, and both
                // children are armed with id 2 and the parent's current start time.
                IfElse ifElse = CodeGenUtilities.AddIfElse(_block, String.Format("{0} == {1}", _signalActiveVarName, _activationId));
                
                CodeGenUtilities.AddDecrement(ifElse.IfTrue, _signalActiveVarName); // update ActiveSignals -> update TreeLevel

                // initialise left segment active check variables
                CodeGenUtilities.AddAssignment(ifElse.IfTrue, leftSegmentActive, "2");
                CodeGenUtilities.AddAssignment(ifElse.IfTrue, leftSegmentStart, _startTimeVarName);

                // initialise right segment active check variables
                CodeGenUtilities.AddAssignment(ifElse.IfTrue, rightSegmentActive, "2");
                CodeGenUtilities.AddAssignment(ifElse.IfTrue, rightSegmentStart, _startTimeVarName);

                // Runs every tick while this segment is current. Each child moves its own variable
                // from 2 to 1 on activation and to 0 when it finishes, so the sum below is 0 only
                // once both are done.
                IfElse activeIfElse = CodeGenUtilities.AddIfElse(_block, String.Format("{0} == {1}", _signalActiveVarName, _activationId - 1));

                // Both children use activation id 2 with separate active variables, so they run
                // side by side rather than one after the other.
                CodeGenFactory.CreateSegmentCodeGen(_segment.LeftSegment, 2, _rtseq, activeIfElse.IfTrue,
                    leftSegmentActive, leftSegmentStart, leftSegmentOutVal).GenerateCode();

                CodeGenFactory.CreateSegmentCodeGen(_segment.RightSegment, 2, _rtseq, activeIfElse.IfTrue,
                    rightSegmentActive, rightSegmentStart, rightSegmentOutVal).GenerateCode();

                // The output is updated while at least one child is still running. A finished
                // child's output variable is not cleared here, so its last value keeps
                // contributing.
                IfElse segmentsActiveIfElse = CodeGenUtilities.AddIfElse(activeIfElse.IfTrue, leftSegmentActive + " + " + rightSegmentActive 
                    + " > 0");

                string operatorSymbol;

                // Only multiplication and addition are mapped. Any other operation throws during
                // generation, after the child code has already been added to the blocks.
                switch(_segment.Operation)
                {
                    case OperationTypes.Multiplication:
                        operatorSymbol = "*";
                        break;

                    case OperationTypes.Addition:
                        operatorSymbol = "+";
                        break;

                    default:
                        throw new UnexpectedErrorException();
                }
                
                CodeGenUtilities.AddAssignment(segmentsActiveIfElse.IfTrue, _outputVarName, leftSegmentOutVal + " " + operatorSymbol + " " + rightSegmentOutVal);

                // Both children are done: the parent moves to id - 2, the next sibling's
                // activation id. The output is not assigned on this tick.
                CodeGenUtilities.AddDecrement(segmentsActiveIfElse.IfFalse, _signalActiveVarName); // update ActiveSignals -> update TreeLevel

                // The later of the two children's start times becomes the parent's start time for
                // the following segment.
                CodeGenUtilities.AddAssignment(segmentsActiveIfElse.IfFalse, _startTimeVarName, "max(" + leftSegmentStart + ", " 
                    + rightSegmentStart + ")");
            }

            #endregion
        }
    }
}
