// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): information about a model access port variable.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Interfaces.Testbench.MAPort
{
    public interface IMAPortVariableInfo
    {
        string Name { get; }
        DataType DataType { get; }
        ulong XSize { get; }
        ulong YSize { get; }
        IList<string> AvailableTasks { get; }
    }
}
