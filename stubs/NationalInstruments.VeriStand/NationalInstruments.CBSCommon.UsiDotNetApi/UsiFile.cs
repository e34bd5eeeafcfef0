// Stand-in for NI's USI .NET API: a data file (MDF4, TDMS, MatLab) of channel groups.
using System;
using NI.USI;

namespace NationalInstruments.CBSCommon.UsiDotNetApi
{
    public class UsiFile : IDisposable
    {
        public UsiFile(string filePath, tUsiOpenMode openMode)
        {
            throw new NotImplementedException();
        }

        public UsiFile(string filePath, string fileType, tUsiOpenMode openMode)
        {
            throw new NotImplementedException();
        }

        public double FileTimestamp
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public UsiChannelGroup[] GetChannelGroups()
        {
            throw new NotImplementedException();
        }

        public void SetChannelGroups(UsiChannelGroup[] channelGroups)
        {
            throw new NotImplementedException();
        }

        public void CommitTransaction()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
            throw new NotImplementedException();
        }
    }
}
