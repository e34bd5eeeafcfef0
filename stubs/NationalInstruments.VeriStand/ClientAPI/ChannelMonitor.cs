// Stand-in for NI VeriStand's ClientAPI: the channel monitor of the in-process gateway.
namespace NationalInstruments.VeriStand.ClientAPI
{
    internal class ChannelMonitor : IChannelMonitor
    {
        internal ChannelMonitor(Gateway gateway)
        {
            Gateway = gateway;
        }

        internal Gateway Gateway { get; }
    }
}
