/*
 * Holds a condition expression, its defines and a timeout; the names of the variables in the
 * condition are parsed on demand.
 */
using System.Collections.Generic;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.WatcherHandling
{
    internal class ELNELIOConditionWatcher : INIVSConditionWatcher
    {
        public ELNELIOConditionWatcher(string condition, IDictionary<string, string> defines)
        {
            Condition = condition;
            // A null map becomes an empty one, so Defines is never null.
            Defines = defines ?? new Dictionary<string, string>();
        }

        public string Condition { get; private set; }

        public IDictionary<string, string> Defines { get; private set; }

        public double TimeOut { get; set; } = -1;

        /// <summary>
        /// Parses Condition again on each read and drops both out results.
        /// </summary>
        public IEnumerable<string> ConditionVariables => ExpressionUtilities.GetVariableNames(Condition, out _, out _);
    }
}
