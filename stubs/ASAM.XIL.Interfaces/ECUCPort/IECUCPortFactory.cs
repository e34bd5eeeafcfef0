// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the ECUC port factory (not provided by this testbench).
namespace ASAM.XIL.Interfaces.Testbench.ECUCPort
{
    public interface IECUCPortFactory
    {
    }
}
