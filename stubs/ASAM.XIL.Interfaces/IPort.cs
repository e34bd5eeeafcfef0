// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): ports and port configurations.
using System;

namespace ASAM.XIL.Interfaces.Testbench
{
    public interface IPort : IDisposable
    {
        string Name { get; }

        void Disconnect();
    }

    public interface IPortConfig
    {
        IVendorSpecificConfiguration VendorSpecificConfiguration { get; set; }
    }

    public interface IVendorSpecificConfiguration
    {
    }
}
