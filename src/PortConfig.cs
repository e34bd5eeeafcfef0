/*
 * Port configuration holding only a vendor-specific configuration object, settable by callers.
 */
using ASAM.XIL.Interfaces.Testbench;

namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    public class PortConfig : IPortConfig
    {
        public IVendorSpecificConfiguration VendorSpecificConfiguration { get; set; }
    }
}
