// Stand-in for NI VeriStand's ClientAPI: the TDMS log file of a data logging session and its channel groups (file properties are not kept).
using System;
using System.Collections.Generic;

namespace NationalInstruments.VeriStand.ClientAPI.Logging
{
    public enum FileConflictOperation
    {
        eCREATE_OR_OVERWRITE
    }

    public enum TdmsPropertyDataType
    {
        eSTRING
    }

    [Flags]
    public enum TimeChannelOptions
    {
        eIMPLICIT = 1,
        ePROVIDE_INFO = 2
    }

    public class TdmsLogFile
    {
        /// <summary>
        /// This stub drops the conflict operation, while the library uses it to decide what happens
        /// to an existing file at that path.
        /// </summary>
        public TdmsLogFile(string filePath, FileConflictOperation conflictOperation)
        {
            FilePath = filePath;
        }

        public string FilePath { get; }

        public List<TdmsChannelGroup> ChannelGroups { get; } = new List<TdmsChannelGroup>();

        public void AddProperty(TdmsProperty property)
        {
        }

        public void AddChannelGroup(TdmsChannelGroup channelGroup)
        {
            ChannelGroups.Add(channelGroup);
        }
    }

    public class TdmsProperty
    {
        public TdmsProperty(string name, TdmsPropertyDataType dataType, object value)
        {
        }
    }

    public class TdmsChannelGroup
    {
        public TdmsChannelGroup(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public TimeChannelOptions TimeChannelOptions { get; set; }

        public string TimeChannelName { get; set; }

        public Dictionary<string, string> Channels { get; } = new Dictionary<string, string>();

        public void AddChannel(string channelPath, string channelName)
        {
            Channels[channelName] = channelPath;
        }
    }
}
