using ASAM.XIL.Interfaces.Testbench.EESPort;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort
{
    /// <summary>
    /// ErrorConfiguration interface which may only be used by the testbench internally
    /// </summary>
    /// <remarks>
    /// This interface ensures encapsulation and may not be used by any xil api user
    /// </remarks>
    internal interface INIVSErrorConfiguration
    {
        /// <summary>
        /// Hooks called with the EES port on download, unload and update; only configurations
        /// receive updates.
        /// </summary>
        void OnDownload(IEESPort eesPort);
        void OnUnload(IEESPort eesPort);
        void OnUpdate(IEESPort eesPort);
    }
}
