/*
 * Builds one real-time sequence that drives every assigned channel from its named signal
 * description until those signals have finished. Each channel-to-signal pair gets a signal code
 * generator placed inside a single while loop in Main. All generators receive the same
 * active-signals counter as their ActiveSignalsCount. Setup sets that counter to the number of
 * generated signals, and the loop runs while it stays above zero. The finished sequence appears in
 * RealTimeSequence only after GenerateCode completes.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    /// <summary>
    /// Actual implementation of <see cref="DataTest.ISignalDescriptionSet.GenerateCode"/>.
    /// </summary>
    internal class CodeGenSignalDescriptionSet : ICodeGen
    {
        private ISignalDescriptionSet _signalDescriptionSet;
        private IDictionary<string, string> _assignments;

        /// <summary>
        /// Constructs a new instance of <see cref="CodeGenSignalDescriptionSet"/>.
        /// </summary>
        public CodeGenSignalDescriptionSet(ISignalDescriptionSet signalDescriptionSet, IDictionary<string, string> assignments)
        {
            if (signalDescriptionSet == null)
            {
                throw new ArgumentNullException("signalDescriptionSet");
            }
            if (assignments == null)
            {
                throw new ArgumentNullException("assignments");
            }
            _signalDescriptionSet = signalDescriptionSet;
            _assignments = assignments;
        }

        /// <inheritdoc cref="ICodeGen.RealTimeSequence"/>
        public RealTimeSequence RealTimeSequence { get; private set; }

        /// <inheritdoc cref="ICodeGen.GenerateCode" />
        public void GenerateCode()
        {
            var rtSeq = new RealTimeSequence();
            var activeCountVarName = CodeGenUtilities.AddLocalVariable(rtSeq, 0L, "ActiveSignalsCount");
            var whileLoop = CodeGenUtilities.AddWhileLoop(rtSeq.Code.Main.Body, $"{activeCountVarName} > 0");
            var count = 0L;
            foreach (var item in _assignments)
            {
                var channelName = item.Key;
                var signalName = item.Value;
                // Names are matched exactly and the first matching description wins. An assignment
                // whose signal name matches nothing is skipped and adds nothing to the count, so
                // the loop does not wait for it.
                var signal = _signalDescriptionSet.FirstOrDefault(s => s.Name == signalName);
                if (signal is null)
                {
                    continue;
                }
                SignalUtilities.ThrowIfHasCycle(signal);
                var outputVarName = CodeGenUtilities.AddChannelReference(rtSeq, channelName);
                // Passing seqtime() as the start-time expression makes every top-level signal time
                // its segments from the sequence clock itself.
                var cg = CodeGenFactory.CreateSignalCodeGen(signal, rtSeq, whileLoop.Body, "seqtime()", outputVarName);
                cg.ActiveSignalsCount = activeCountVarName;
                cg.GenerateCode();
                // The reset to -1 is placed in Setup, which comes before the Main loop, so each
                // signal's active variable starts from that value.
                CodeGenUtilities.AddAssignment(rtSeq.Code.Setup.Body, cg.ActiveVarName, "-1");
                count++;
            }
            // This is assigned after the loop, so it holds the number of signals actually
            // generated. For example, three assignments with one unknown name give 2.
            CodeGenUtilities.AddAssignment(rtSeq.Code.Setup.Body, activeCountVarName, $"{count}");
            // The yield is added last in the loop body and is taken only while signals remain
            // active. The pass in which the count reaches zero therefore leaves the loop without
            // an extra yield.
            CodeGenUtilities.AddYield(CodeGenUtilities.AddIfElse(whileLoop.Body, $"{activeCountVarName} > 0").IfTrue);
            RealTimeSequence = rtSeq;
        }
    }
}
