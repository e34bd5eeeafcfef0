// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): watchers and the watcher factory.
using System.Collections.Generic;

namespace ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling
{
    public interface IWatcher
    {
    }

    public interface IConditionWatcher : IWatcher
    {
        string Condition { get; }
        IDictionary<string, string> Defines { get; }
        double TimeOut { get; }
    }

    public interface IDurationWatcher : IWatcher
    {
        double Duration { get; }
    }

    public interface IWatcherFactory
    {
        IConditionWatcher CreateConditionWatcher(string condition, IDictionary<string, string> defines);
        IDurationWatcher CreateDurationWatcher(double duration);
    }
}
