// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): information about a task of the simulation.
using ASAM.XIL.Interfaces.Testbench.Common.MetaInfo.Enum;

namespace ASAM.XIL.Interfaces.Testbench.Common.MetaInfo
{
    public interface ITaskInfo
    {
        string Name { get; }
        double Period { get; }
        TaskType Type { get; }
    }
}
