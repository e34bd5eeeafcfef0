// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): signal enums.
namespace ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum
{
    public enum SegmentTypes
    {
        Const,
        Ramp,
        RampSlope,
        Sine,
        Saw,
        Pulse,
        Exp,
        Noise,
        Idle,
        DataFile,
        Sig,
        Loop,
        Operation
    }

    public enum InterpolationTypes
    {
        Backward,
        Forward,
        Linear
    }

    public enum OperationTypes
    {
        Addition,
        Multiplication
    }
}
