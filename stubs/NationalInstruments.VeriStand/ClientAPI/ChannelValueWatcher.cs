// Stand-in for NI's channel value watcher: raises an event with the new value when a gateway channel changes its value
// (whoever writes it); a handler that subscribes first gets the channel's current value.
using System;
using System.Linq;

namespace NationalInstruments.VeriStand.ClientAPI
{
    public class ChannelValueWatcher : IDisposable
    {
        private readonly ChannelStore _channels;
        private readonly string _channel;
        private readonly object _lock = new object();
        private double[] _value;
        private EventHandler<ChannelValueChangeEventArgs> _handlers;

        public ChannelValueWatcher(IChannelMonitor channelMonitor, string channel)
        {
            _channels = ((ChannelMonitor)channelMonitor).Gateway.Channels;
            _channel = channel;
            if (_channels == null || !_channels.TryGet(channel, out _value))
            {
                throw new ChannelNotFoundException(channel);
            }
            _channels.ValuesChanged += OnValuesChanged;
        }

        public event EventHandler<ChannelValueChangeEventArgs> ChannelValueChangeEventHandler
        {
            add
            {
                lock (_lock)
                {
                    _handlers += value;
                    value(this, CreateEventArgs(_value));
                }
            }
            remove
            {
                lock (_lock)
                {
                    _handlers -= value;
                }
            }
        }

        public void Dispose()
        {
            _channels.ValuesChanged -= OnValuesChanged;
        }

        private void OnValuesChanged()
        {
            lock (_lock)
            {
                // Here this runs only after a write through the channel store, because nothing
                // else changes channel values. In VeriStand, channel values move with every engine
                // loop whether or not a client writes them.
                if (!_channels.TryGet(_channel, out double[] value) || value.SequenceEqual(_value))
                {
                    return;
                }
                _value = value;
                _handlers?.Invoke(this, CreateEventArgs(value));
            }
        }

        private static ChannelValueChangeEventArgs CreateEventArgs(double[] value)
        {
            var newValue = new DataArray();
            if (value.Length == 1)
            {
                newValue.FromDouble(value[0]);
            }
            else
            {
                newValue.FromVector(value);
            }
            return new ChannelValueChangeEventArgs { NewValue = newValue };
        }
    }

    public class ChannelValueChangeEventArgs : EventArgs
    {
        public DataArray NewValue { get; set; }
    }
}
