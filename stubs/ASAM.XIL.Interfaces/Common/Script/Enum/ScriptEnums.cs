// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): script enums.
namespace ASAM.XIL.Interfaces.Testbench.Common.Script.Enum
{
    public enum ScriptState
    {
        Idle,
        Initialized,
        PrePocessed,
        ScriptStateRunning,
        ScriptStatePaused,
        ScriptStateStopped,
        ScriptStateTerminated
    }

    public enum ScriptParameterType
    {
        eINPUT,
        ScriptParameterTypeReturn
    }
}
