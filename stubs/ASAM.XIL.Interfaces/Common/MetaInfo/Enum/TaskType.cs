// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): task types.
namespace ASAM.XIL.Interfaces.Testbench.Common.MetaInfo.Enum
{
    public enum TaskType
    {
    }
}
