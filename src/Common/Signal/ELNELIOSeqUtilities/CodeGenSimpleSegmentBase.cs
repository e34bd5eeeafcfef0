/*
 * Generates sequence code for one signal segment whose behaviour is carried out by calling a
 * prebuilt base sequence. Two consecutive guards are written into the owner's block. The first
 * fires when the shared active variable equals this segment's activation id; it decrements the
 * variable and runs activation code. The second fires on every pass while the variable equals
 * activation id minus one, and it calls the base sequence with parameters built from the
 * subclass's symbols, duration, stop trigger and output. Subclasses supply the sequence name,
 * parameter list, stop trigger, duration and output parameter name.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using NationalInstruments.VeriStand.Data;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities;
using System.Collections.Generic;
using System.Globalization;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    /// <summary>
    /// Partial implementation of <see cref="ISegmentCodeGen"/> that provides an abstraction over a more
    /// common code generator implementation pattern.
    /// </summary>
    internal abstract class CodeGenSimpleSegmentBase : ISegmentCodeGen
    {
        #region Fields

        private RealTimeSequence _rtseq;
        private Block _block;
        private long _activationId;
        /// <summary>
        /// Name of the active variable shared with sibling segments; its value selects which
        /// segment currently runs.
        /// </summary>
        private string _signalActiveVarName;
        private string _startTimeVarName;
        private string _outputVarName;

        #endregion

        /// <summary>
        /// Constructs a new instance of <see cref="CodeGenSimpleSegmentBase"/>.
        /// </summary>
        public CodeGenSimpleSegmentBase(long activationId, RealTimeSequence rtseq, Block block, string ownerActiveVarName, string startTimeVarName, string outputVarName)
        {
            _rtseq = rtseq;
            _block = block;
            _activationId = activationId;
            _signalActiveVarName = ownerActiveVarName;
            _startTimeVarName = startTimeVarName;
            _outputVarName = outputVarName;
        }

        /// <inheritdoc cref="ISegmentCodeGen.GenerateCode"/>
        public void GenerateCode()
        {
            // Both guards sit in the same block, so activation and the first base-sequence call
            // happen in one pass. With activationId 4, a value of 4 is decremented to 3, and the
            // second guard then matches 3 straight away.
            var ifElse = CodeGenUtilities.AddIfElse(_block, $"{_signalActiveVarName} == {_activationId}");
            CodeGenUtilities.AddDecrement(ifElse.IfTrue, _signalActiveVarName);
            GenerateSpecificActiveCode(_rtseq, ifElse.IfTrue);
            var activationIfElse = CodeGenUtilities.AddIfElse(_block, $"{_signalActiveVarName} == {_activationId - 1}");
            // Each parameter is mapped by the runtime type of its symbol, and the first matching
            // check wins. A symbol that matches none of the checks adds no assignment.
            // Dictionary.Add throws if two parameters share a name, including the fixed names
            // added below.
            var parameterAssignments = new Dictionary<string, Expression>();
            foreach (var sequenceParameter in BaseSequenceParameterAssignments)
            {
                if (sequenceParameter.Symbol is IConstSymbol constSymbol)
                {
                    parameterAssignments.Add(sequenceParameter.ParameterName,
                                              GenerateCodeForParameterDoubleValue(constSymbol.Value));
                }
                else if (sequenceParameter.Symbol is ELNELIOConstIntSymbol constIntSymbol)
                {
                    parameterAssignments.Add(sequenceParameter.ParameterName,
                                              CodeGenUtilities.ToExpression(constIntSymbol.Value));
                }
                else if (sequenceParameter.Symbol is ELNELIOConstDoubleArraySymbol constDoubleArraySymbol)
                {
                    // The array is held in a new local variable named after the parameter, and
                    // that variable is what gets passed.
                    parameterAssignments.Add(sequenceParameter.ParameterName,
                                              CodeGenUtilities.AddLocalVariable(_rtseq, constDoubleArraySymbol.Value,
                                                                          sequenceParameter.ParameterName));
                }
                else if (sequenceParameter.Symbol is ELNELIOVariableSymbol variableSymbol)
                {
                    parameterAssignments.Add(sequenceParameter.ParameterName, variableSymbol.Value);
                }
                else if (sequenceParameter.Symbol is IStringSymbol stringSymbol)
                {
                    // The string is taken as a channel name, and the parameter receives a
                    // reference to that channel.
                    parameterAssignments.Add(sequenceParameter.ParameterName,
                                              CodeGenUtilities.AddChannelReference(_rtseq, stringSymbol.Value));
                }
                else if (sequenceParameter.Symbol is ISignalSymbol signalSymbol)
                {
                    // A nested signal writes into a fresh local double, which is passed as the
                    // parameter. Its code is generated inside the running guard with the same
                    // start time, so it is evaluated on each pass while this segment runs.
                    var name = CodeGenUtilities.AddLocalVariable(_rtseq, 0.0, sequenceParameter.ParameterName);
                    parameterAssignments.Add(sequenceParameter.ParameterName, name);
                    var codeGen = CodeGenFactory.CreateSignalCodeGen(signalSymbol.Signal, _rtseq, activationIfElse.IfTrue, _startTimeVarName, name);
                    codeGen.GenerateCode();
                    // Setting the nested signal's active variable to -1 in the activation branch
                    // restarts that signal every time this segment is activated.
                    CodeGenUtilities.AddAssignment(ifElse.IfTrue, codeGen.ActiveVarName, "-1");
                }
            }
            double duration;
            // A condition watcher ends the segment through its own generated test, so the base
            // sequence gets a duration of 0. A duration watcher supplies its own duration, and any
            // other trigger falls back to the Duration symbol.
            if (StopTrigger is IConditionWatcher cond)
            {
                duration = 0.0;
                GenerateCodeForConditionWatcher(cond, activationIfElse.IfTrue, ifElse.IfTrue);
            }
            else
            {
                if (StopTrigger is IDurationWatcher dur)
                {
                    duration = dur.Duration;
                }
                else
                {
                    duration = Duration.Value;
                }
            }

            parameterAssignments.Add("Duration", GenerateCodeForParameterDoubleValue(duration));
            // The base sequence receives the live active variable together with the value it holds
            // while this segment runs (activationId - 1), plus the start-time variable as
            // InitialTime.
            parameterAssignments.Add("Active", _signalActiveVarName);
            parameterAssignments.Add("ExpectedActive", CodeGenUtilities.ToExpression(_activationId - 1));
            parameterAssignments.Add("InitialTime", _startTimeVarName);
            // When a subclass returns a null or empty output parameter name, the output variable
            // is not bound.
            if (!string.IsNullOrEmpty(OutputParamName))
            {
                parameterAssignments.Add(OutputParamName, _outputVarName);
            }
            // This call is added after the watcher code, so any condition test and decrement in
            // the running guard come before the call in that block.
            CodeGenUtilities.AddSubsequenceCall(_rtseq, activationIfElse.IfTrue, GetBaseSequencePath(),
                parameterAssignments);
        }

        /// <summary>
        /// Infinite values are put into a new local variable holding a DoubleValue and passed by
        /// name. Finite values become literal expressions.
        /// </summary>
        private Expression GenerateCodeForParameterDoubleValue(double value)
        {
            Expression result;
            if (double.IsInfinity(value))
            {
                result = CodeGenUtilities.AddLocalVariable(_rtseq, new DoubleValue(value), "tmpDouble");
            }
            else
            {
                result = CodeGenUtilities.ToExpression(value);
            }
            return result;
        }

        /// <summary>
        /// This method is meant to be overriden by subclasses that need to specify code to be executed
        /// when the watcher is activated (_sig_active == activationId).
        /// </summary>
        protected virtual void GenerateSpecificActiveCode(RealTimeSequence rtseq, Block block)
        {
            //NOOP - hook only
        }

        private void GenerateCodeForConditionWatcher(IConditionWatcher conditionWatcher, Block conditionBlock,
            Block initializationBlock)
        {
            // A TimeOut of 0 skips the condition and decrements unconditionally in the running
            // guard, so the segment ends in the same pass in which it started. A negative TimeOut
            // waits on the condition alone.
            if (conditionWatcher.TimeOut != 0.0)
            {
                var expression = new Expression(conditionWatcher.Condition);
                var mapping = new Dictionary<string, string>();
                // Only variable names listed in Defines are replaced by references to the channel
                // they map to; other names are left unchanged.
                var names = ExpressionUtilities.GetVariableNames(expression.ExpressionString, out _, out _);
                foreach (var name in names)
                {
                    if (conditionWatcher.Defines.TryGetValue(name, out var sigName))
                    {
                        mapping[name] = CodeGenUtilities.AddChannelReference(_rtseq, sigName);
                    }
                }
                ExpressionUtilities.RenameVariables(expression, mapping);
                // Resolving trigger functions yields initialization statements. These are added to
                // the activation block, so they run once each time the segment activates, before
                // the running guard tests the condition.
                ExpressionUtilities.ResolveTriggerFunctions(expression, _rtseq, out var initStatements);
                string condition;
                if (conditionWatcher.TimeOut > 0.0)
                {
                    // With TimeOut 2.5 and start variable T, this yields (cond) || (seqtime() > (T
                    // + 2.5)). The invariant culture keeps the decimal point whatever the locale.
                    condition = $"({expression.ExpressionString}) || (seqtime() > ({_startTimeVarName} + {conditionWatcher.TimeOut.ToString(CultureInfo.InvariantCulture)}))";
                }
                else
                {
                    condition = expression.ExpressionString;
                }
                var ifElse = CodeGenUtilities.AddIfElse(conditionBlock, condition);

                // Meeting the condition moves the active variable below activationId - 1, so the
                // running guard no longer matches on later passes.
                CodeGenUtilities.AddDecrement(ifElse.IfTrue, _signalActiveVarName);
                foreach (var statement in initStatements)
                {
                    CodeGenUtilities.AddStatement(initializationBlock, statement);
                }
            }
            else
            {
                CodeGenUtilities.AddDecrement(conditionBlock, _signalActiveVarName);
            }
        }

        /// <summary>
        /// This property needs to be overriden by subclasses to specify the base-sequence that needs to be called,
        /// to implement the specific function of the encapsulated <see cref="ISegmentDescription"/>.
        /// </summary>
        protected abstract string BaseSequenceName { get; }

        /// <summary>
        /// The path to the corresponding base sequence.
        /// </summary>
        protected virtual string GetBaseSequencePath()
        {
            // By default the path is resolved from BaseSequenceName; subclasses may override it to
            // point elsewhere.
            return CodeGenUtilities.GetSequenceResourcePath(BaseSequenceName);
        }

        /// <summary>
        /// Provides a list of parameter assigmnets for the base-sequence call.
        /// </summary>
        protected abstract IEnumerable<BaseSequenceParameterAssignment> BaseSequenceParameterAssignments { get; }

        /// <summary>
        /// The trigger that signals the end of this segment.
        /// </summary>
        protected abstract IWatcher StopTrigger { get; }

        /// <summary>
        /// The duration of this segment.
        /// </summary>
        protected abstract IConstSymbol Duration { get; }

        /// <summary>
        /// The time series result generated by sequences.
        /// </summary>
        protected abstract string OutputParamName { get; }

        /// <summary>
        /// Pairs a base-sequence parameter name with the symbol whose runtime type decides how the
        /// value is passed.
        /// </summary>
        protected class BaseSequenceParameterAssignment
        {
            public BaseSequenceParameterAssignment(string parameterName, ISymbol symbol)
            {
                ParameterName = parameterName;
                Symbol = symbol;
            }

            public string ParameterName { get; private set; }

            public ISymbol Symbol { get; private set; }
        }
    }
}
