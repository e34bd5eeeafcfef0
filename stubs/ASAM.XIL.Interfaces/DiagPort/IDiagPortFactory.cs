// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the Diag port factory (not provided by this testbench).
namespace ASAM.XIL.Interfaces.Testbench.DiagPort
{
    public interface IDiagPortFactory
    {
    }
}
