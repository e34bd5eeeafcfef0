/*
 * Declares the sink that captured data is loaded into: a write-only start time, plus data vectors
 * and time vectors added under a channel group and channel name.
 */
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult
{
    internal interface INIVSCaptureResult
    {
        double CaptureStartTime { set; }

        void AddDataChannel(string channelGroup, string channel, IVectorValue data);

        void AddTimeChannel(string channelGroup, string channel, IVectorValue data);
    }
}
