// Stand-in for NI's USI .NET API: a named group of channels in a data file.
using System;

namespace NationalInstruments.CBSCommon.UsiDotNetApi
{
    public class UsiChannelGroup
    {
        public UsiChannelGroup(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public UsiChannel[] GetChannels()
        {
            throw new NotImplementedException();
        }

        public void SetChannels(UsiChannel[] channels)
        {
            throw new NotImplementedException();
        }
    }
}
