using ASAM.XIL.Interfaces.Testbench.EESPort;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort
{
    /// <summary>
    /// ErrorSet interface
    /// </summary>
    /// <remarks>
    /// This interface ensures encapsulation and may not be used by any xil api user
    /// </remarks>
    internal interface INIVSErrorSet
    {
        /// <summary>
        /// Download and unload hooks like INIVSErrorConfiguration, but with no update hook.
        /// </summary>
        void OnDownload(IEESPort eesPort);
        void OnUnload(IEESPort eesPort);
    }
}
