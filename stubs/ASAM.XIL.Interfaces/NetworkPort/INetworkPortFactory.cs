// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the Network port factory (not provided by this testbench).
namespace ASAM.XIL.Interfaces.Testbench.NetworkPort
{
    /// <summary>
    /// Empty here, unlike the ASAM XIL factory, which creates network ports.
    /// </summary>
    public interface INetworkPortFactory
    {
    }
}
