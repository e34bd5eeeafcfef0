// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the ECUM port factory (not provided by this testbench).
namespace ASAM.XIL.Interfaces.Testbench.ECUMPort
{
    public interface IECUMPortFactory
    {
    }
}
