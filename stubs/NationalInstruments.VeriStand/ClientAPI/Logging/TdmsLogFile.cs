// Stand-in for NI VeriStand's ClientAPI: the TDMS log file of a data logging session, its properties and channel groups.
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
        public TdmsLogFile(string filePath, FileConflictOperation conflictOperation)
        {
            FilePath = filePath;
            ConflictOperation = conflictOperation;
        }

        public string FilePath { get; }

        public FileConflictOperation ConflictOperation { get; }

        public List<TdmsProperty> Properties { get; } = new List<TdmsProperty>();

        public List<TdmsChannelGroup> ChannelGroups { get; } = new List<TdmsChannelGroup>();

        public void AddProperty(TdmsProperty property)
        {
            Properties.Add(property);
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
            Name = name;
            DataType = dataType;
            Value = value;
        }

        public string Name { get; }

        public TdmsPropertyDataType DataType { get; }

        public object Value { get; }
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
