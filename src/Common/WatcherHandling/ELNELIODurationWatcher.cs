/*
 * Watcher holding a duration given at construction; code outside this class cannot change it
 * afterwards.
 */
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.WatcherHandling
{
    internal class ELNELIODurationWatcher : IDurationWatcher
    {
        public ELNELIODurationWatcher(double duration)
        {
            Duration = duration;
        }

        public double Duration { get; private set; }
    }
}
