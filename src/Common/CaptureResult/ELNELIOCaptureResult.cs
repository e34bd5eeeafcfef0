/*
 * Holds a capture's samples in memory, keyed by channel group: one time vector per group and a
 * name-keyed set of data vectors. Open hands the instance to the reader's ELNELIOLoad, which fills
 * it through AddTimeChannel and AddDataChannel. The query methods then pair a group's time vector
 * with its data vectors to build XIL signal group and signal values.
 */
using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Implementation.Testbench.Common.ValueContainer;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult
{
    internal class ELNELIOCaptureResult : ICaptureResult, INIVSCaptureResult
    {
        /// <summary>
        /// One time vector per group; a later AddTimeChannel for the same group replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<string, IVectorValue> _timeChannels = new Dictionary<string, IVectorValue>();
        private readonly Dictionary<string, Dictionary<string, IVectorValue>> _dataChannels = new Dictionary<string, Dictionary<string, IVectorValue>>();

        public double CaptureStartTime { get; set; }

        public IList<string> SignalGroupNames => _dataChannels.Keys.ToList();

        public IList<string> GetVariableNames(string signalGroupName)
        {
            return _dataChannels[signalGroupName].Keys.ToList();
        }

        public ISignalGroupValue GetSignalGroupValue(string signalGroupName)
        {
            // Throws KeyNotFoundException when the group lacks either entry, for example a group
            // given data channels but no time channel.
            return new SignalGroupValue(_timeChannels[signalGroupName], _dataChannels[signalGroupName].Values.ToList());
        }

        public ISignalValue ExtractSignalValue(string signalGroupName, string variableName)
        {
            return new SignalValue(_timeChannels[signalGroupName], _dataChannels[signalGroupName][variableName]);
        }

        public void AddTimeChannel(string channelGroup, string channel, IVectorValue data)
        {
            _timeChannels[channelGroup] = data;
            // Registers the group even before any data channel arrives, so it already appears in
            // SignalGroupNames; the channel name is not stored.
            GetGroup(channelGroup);
        }

        public void AddDataChannel(string channelGroup, string channel, IVectorValue data)
        {
            // A second call with the same group and channel overwrites the earlier vector.
            GetGroup(channelGroup)[channel] = data;
        }

        public void Open(INIVSCaptureResultReader reader)
        {
            reader.ELNELIOLoad(this);
        }

        private Dictionary<string, IVectorValue> GetGroup(string channelGroup)
        {
            if (!_dataChannels.TryGetValue(channelGroup, out var group))
            {
                group = new Dictionary<string, IVectorValue>();
                _dataChannels.Add(channelGroup, group);
            }

            return group;
        }
    }
}
