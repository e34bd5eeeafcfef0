// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): durations and their factory (not provided by this testbench).
namespace ASAM.XIL.Interfaces.Testbench.Common.Duration
{
    public interface IDuration
    {
    }

    public interface IDurationFactory
    {
    }
}
