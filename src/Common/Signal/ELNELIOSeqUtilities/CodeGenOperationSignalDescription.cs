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
        /// Class for code generation of a OperationSignalDescription RT sequence
        /// </summary>
        internal class CodeGenOperationSignalDescription : ISignalCodeGen
        {
            /// <summary>
            /// Related signal description.
            /// </summary>
            private IOperationSignalDescription _signal;

            /// <summary>
            /// Real-time sequence into what the code is generated
            /// </summary>
            private RealTimeSequence _rtseq;
            
            /// <summary>
            /// Code block into what the sequence is placed
            /// </summary>
            private Block _block;
            
            /// <summary>
            /// Name of the local variable that stores the start time of the signal.
            /// </summary>
            private string _startTimeVarName;

            /// <summary>
            /// Name of the local variable that stores the output value of the signal.
            /// </summary>
            private string _outputVarName;

            /// <summary>
            /// Initializes a new instance of the <see cref="CodeGenOperationSignalDescription"/> class.
            /// </summary>
            /// <param name="signal">The signal.</param>
            /// <param name="rtseq">The rt sequence.</param>
            /// <param name="block">The block.</param>
            /// <param name="startTimeVarName">Name of the start time var.</param>
            /// <param name="outputVarName">Name of the output var.</param>
            public CodeGenOperationSignalDescription(IOperationSignalDescription signal, RealTimeSequence rtseq, Block block,
                string startTimeVarName, string outputVarName)
            {
                _signal = signal;
                _rtseq = rtseq;
                _block = block;
                _startTimeVarName = startTimeVarName;
                _outputVarName = outputVarName;
            }

            #region ISignalCodeGen Members

            /// <summary>
            /// Gets the name of the local variable that stores the Id of the active signal inside this signal.
            /// </summary>
            public string ActiveVarName { get; private set; }

            /// <summary>
            /// Gets or sets the name of the local variable that stores the total id of all active signals.
            /// </summary>
            public string ActiveSignalsCount { get; set; }

            /// <summary>
            /// Generates the related RT sequence code
            /// </summary>
            public void GenerateCode()
            {
                // create new local integer value that stores how many of both signals are still active inside this signal
                string signalName = String.IsNullOrEmpty(_signal.Name) ? "UnnamedSignal" : _signal.Name;

                // -1 means not yet started. The block below sets it to 2, one count for each child
                // signal, and each child decrements it when it finishes.
                ActiveVarName = CodeGenUtilities.AddLocalVariable(_rtseq, -1L, signalName + "_Active");

                // create new local double value to store the start time of this signal
                string startTimeVarName = CodeGenUtilities.AddLocalVariable(_rtseq, 0.0, signalName + "_StartTime");

                // create new local value to store intermediate output calculation of right signal
                string rightValueVarName = CodeGenUtilities.AddLocalVariable(_rtseq, 0.0, signalName + "_Right");

                // create new local value to store intermediate output calculation of left signal
                string leftValueVarName = CodeGenUtilities.AddLocalVariable(_rtseq, 0.0, signalName + "_Left");

                // Runs once per activation. After reaching 0 the variable stays there until it is
                // reset to -1 from outside, for example by the Setup block of the signal set or by
                // an enclosing segment's activation block.
                IfElse ifElse = CodeGenUtilities.AddIfElse(_block, ActiveVarName + " < 0");

                // Initialise the active signal check 
                CodeGenUtilities.AddAssignment(ifElse.IfTrue, ActiveVarName, "2");

                // initialise StartTime local variable
                CodeGenUtilities.AddAssignment(ifElse.IfTrue, startTimeVarName, _startTimeVarName);

                // Children run only while at least one of them is unfinished.
                IfElse activeIfElse = CodeGenUtilities.AddIfElse(_block, ActiveVarName + " > 0");

                // generate code for right signal
                ISignalCodeGen rightCodeGen = CodeGenFactory.CreateSignalCodeGen(_signal.RightSignal, _rtseq, activeIfElse.IfTrue,
                    startTimeVarName, rightValueVarName);
                // Children decrement this signal's counter, not the parent's, when they finish.
                rightCodeGen.ActiveSignalsCount = ActiveVarName;
                rightCodeGen.GenerateCode();

                // Added after GenerateCode because the child's variable name exists only then.
                // Resetting it to -1 on each activation restarts the child.
                CodeGenUtilities.AddAssignment(ifElse.IfTrue, rightCodeGen.ActiveVarName, "-1");

                // generate code for left signal
                ISignalCodeGen leftCodeGen = CodeGenFactory.CreateSignalCodeGen(_signal.LeftSignal, _rtseq, activeIfElse.IfTrue,
                    startTimeVarName, leftValueVarName);

                leftCodeGen.ActiveSignalsCount = ActiveVarName;
                leftCodeGen.GenerateCode();

                CodeGenUtilities.AddAssignment(ifElse.IfTrue, leftCodeGen.ActiveVarName, "-1");

                // Checked inside the > 0 block so that the tick on which the last child finishes
                // is caught. On later ticks the counter is 0 and the whole block is skipped.
                IfElse finishedIfElse = CodeGenUtilities.AddIfElse(activeIfElse.IfTrue, ActiveVarName + " == 0");

                if (!String.IsNullOrEmpty(ActiveSignalsCount))
                {
                    // this signal is nested inside another one, so the parent's active count is decremented when it finishes
                    CodeGenUtilities.AddDecrement(finishedIfElse.IfTrue, ActiveSignalsCount);
                }

                string operatorSymbol;

                // Only multiplication and addition are mapped; any other operation throws during
                // generation.
                switch(_signal.Operation)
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

                // While a child is still running, the output combines the latest left and right
                // values. On the finishing tick it is not updated.
                CodeGenUtilities.AddAssignment(finishedIfElse.IfFalse, _outputVarName, leftValueVarName + " " + operatorSymbol + " " + rightValueVarName);
            }

            #endregion
        }
    }
}
