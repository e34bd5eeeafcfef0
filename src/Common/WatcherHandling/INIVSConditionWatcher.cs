/*
 * Adds to the XIL condition watcher an enumerable of the names of its condition variables.
 */
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using System.Collections.Generic;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.WatcherHandling
{
    internal interface INIVSConditionWatcher : IConditionWatcher
    {
        IEnumerable<string> ConditionVariables { get; }
    }
}
