// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): model access port enums.
namespace ASAM.XIL.Interfaces.Testbench.MAPort.Enum
{
    public enum MAPortState
    {
        eDISCONNECTED,
        eSIMULATION_STOPPED,
        eSIMULATION_PAUSED,
        eSIMULATION_RUNNING
    }

    public enum BreakpointAction
    {
    }

    public enum SimultaneousLevel
    {
    }
}
