/*
 * Each call builds a new watcher from its arguments: either a condition watcher, whose null
 * defines become an empty map, or a duration watcher.
 */
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.WatcherHandling
{
    internal class ELNELIOWatcherFactory : IWatcherFactory
    {
        public IConditionWatcher CreateConditionWatcher(string condition, IDictionary<string, string> defines)
        {
            return new ELNELIOConditionWatcher(condition, defines);
        }

        public IDurationWatcher CreateDurationWatcher(double duration)
        {
            return new ELNELIODurationWatcher(duration);
        }
    }
}
