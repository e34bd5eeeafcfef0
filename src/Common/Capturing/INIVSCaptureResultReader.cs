/*
 * Declares a loader that fills a capture result the caller supplies, rather than returning a new
 * one.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing
{
    internal interface INIVSCaptureResultReader
    {
        void ELNELIOLoad(INIVSCaptureResult captureResult);
    }
}
