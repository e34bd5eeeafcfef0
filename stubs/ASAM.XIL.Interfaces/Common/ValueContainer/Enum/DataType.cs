// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): data types of value containers.
namespace ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum
{
    public enum DataType
    {
        Unknown,
        Bool,
        Int,
        Uint,
        Float,
        BoolVector,
        IntVector,
        UintVector,
        FloatVector,
        BoolMatrix,
        IntMatrix,
        UintMatrix,
        FloatMatrix,
        Signal,
        SignalGroup
    }
}
