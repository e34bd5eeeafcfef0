// Stand-in for NI's channel value watcher: raises an event when a gateway channel changes its value.
using System;

namespace NationalInstruments.VeriStand.ClientAPI
{
    public class ChannelValueWatcher : IDisposable
    {
        public ChannelValueWatcher(IChannelMonitor channelMonitor, string channel)
        {
            throw new NotImplementedException();
        }

        public event EventHandler<ChannelValueChangeEventArgs> ChannelValueChangeEventHandler;

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }

    public class ChannelValueChangeEventArgs : EventArgs
    {
        public DataArray NewValue { get; set; }
    }
}
