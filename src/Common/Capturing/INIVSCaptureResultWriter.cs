/*
 * Declares a writer that is first given the channel groups with their variable infos, then
 * receives sample arrays per channel and a capture start time, and finally exposes the collected
 * capture result. Most calls report success as a boolean, type overrides are keyed by string and
 * write-only, and Close ends the writing.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult;
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing
{
    internal interface INIVSCaptureResultWriter
    {   
        ELNELIOCaptureResult CaptureResult { get; }

        Dictionary<string, DataType> ChannelDataTypeOverrides { set; }

        bool SetChannelGroupsAndChannels(IDictionary<string, List<MAPortVariableInfo>> channelGroupsAndChannels);

        bool AppendChannelData(string channelGroupName, string channelName, double[] data);

        bool SetCaptureStartTime(double secondsSince1904);

        void Close();
    }
}
