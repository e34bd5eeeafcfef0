// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the model access port factory and configuration.
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using ASAM.XIL.Interfaces.Testbench.MAPort.Enum;

namespace ASAM.XIL.Interfaces.Testbench.MAPort
{
    public interface IMAPortFactory
    {
        IMAPort CreateMAPort(string name);
        int CreateMAPortBreakpoint(IWatcher watcher, BreakpointAction action);
    }

    public interface IMAPortConfig : IPortConfig
    {
        string ModelFile { get; set; }
    }
}
