// Stand-in for NI's USI .NET API: a named group of channels in a data file.
namespace NationalInstruments.CBSCommon.UsiDotNetApi
{
    public class UsiChannelGroup
    {
        private UsiChannel[] channels = new UsiChannel[0];

        public UsiChannelGroup(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public UsiChannel[] GetChannels()
        {
            return channels;
        }

        public void SetChannels(UsiChannel[] channels)
        {
            this.channels = channels;
        }
    }
}
