// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): signal generator states.
namespace ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator.Enum
{
    public enum SignalGeneratorState
    {
        Idle,
        Initialized,
        PrePocessed,
        Running,
        Paused,
        Stopped
    }
}
