/*
 * Keeps streamed channel data in memory, as one list per channel within each group, and turns it
 * into capture results on demand. All public members share channelDataLock, so appends from the
 * acquisition side and reads from the consumer side do not interleave. FetchCaptureResult returns
 * only samples not fetched before, while CaptureResult returns everything held. In read-once mode
 * both remove what they return. Close only blocks further setup and appends, and the data stays
 * readable afterwards.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.Testbench.Common.ValueContainer;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using NationalInstruments.VeriStand;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing
{
    /// <summary>
    /// Implementation of the <see cref="ICaptureResultMemoryWriter"/>.
    /// It captures data in memory. It can be used for the VeriStand Read-Once measurements, or
    /// to create a <see cref="ICaptureResult"/> containing the measured data up to the point of GetCaptureResult.
    /// </summary>
    internal class ELNELIOCaptureResultMemoryWriter : ELNELIOCaptureResultWriter, ICaptureResultMemoryWriter
    {
        private class ChannelGroupInfo
        {
            public Dictionary<string, ChannelInfo> Channels { get; set; }
            /// <summary>
            /// Position where the next fetch starts within each channel's list of this group.
            /// </summary>
            public int FirstUnreadSampleIndex { get; set; }
        }

        private class ChannelInfo
        {
            public List<double> Data { get; set; }
            public string Unit { get; set; }
        }

        /// <summary>
        /// eFetch reads from the group's unread position, eAll from index 0.
        /// </summary>
        private enum GetCaptureResultType
        {
            eFetch,
            eAll
        }

        /// <summary>
        /// When true, every read removes the returned samples from memory.
        /// </summary>
        private readonly bool readOnce;
        /// <summary>
        /// Seconds since 1904 as passed to SetCaptureStartTime; converted to a Unix timestamp when
        /// a result is built.
        /// </summary>
        private double captureStartTime;
        /// <summary>
        /// Set by Close; blocks setup, appends and start time, but not reads.
        /// </summary>
        private bool closed;
        private readonly Dictionary<string, ChannelGroupInfo> channelGroups = new Dictionary<string, ChannelGroupInfo>();
        private readonly object channelDataLock = new object();
        private Dictionary<string, DataType> channelDataTypeOverrides = new Dictionary<string, DataType>();

        public ELNELIOCaptureResultMemoryWriter(bool readOnce)
        {
            this.readOnce = readOnce;
        }

        /// <summary>
        /// Copies only the read-once mode and a copy of the overrides from another memory writer,
        /// with no channel data or start time. For any other writer type the result is a writer
        /// that keeps data on read and has no overrides.
        /// </summary>
        internal ELNELIOCaptureResultMemoryWriter(ICaptureResultMemoryWriter otherWriter)
        {
            if (otherWriter is ELNELIOCaptureResultMemoryWriter otherMemoryWriter)
            {
                readOnce = otherMemoryWriter.readOnce;
                channelDataTypeOverrides = new Dictionary<string, DataType>(otherMemoryWriter.channelDataTypeOverrides);
            }
        }

        #region ICaptureResultWriter implementation

        public override ELNELIOCaptureResult CaptureResult
        {
            get
            {
                // Returns all held samples of each group without moving the fetch position; in
                // read-once mode it also discards them.
                lock (channelDataLock)
                {
                    return GetCaptureResult(GetCaptureResultType.eAll, readOnce);
                }
            }
        }

        /// <summary>
        /// Gets or sets the dictionary containing channel names and corresponding integer specifiers that override the default data interpretation.
        /// Valid specifiers:
        /// 0 - Real
        /// 1 - Boolean
        /// 2 - Int
        /// 3 - UInt
        /// The default specifier for a channel is "Real".
        /// </summary>
        public override Dictionary<string, DataType> ChannelDataTypeOverrides
        {
            protected get
            {
                return channelDataTypeOverrides;
            }
            set
            {
                channelDataTypeOverrides = value;
            }
        }

        public override void Save(ICaptureResult captureResult)
        {
            // The memory writer has no storage to save to, so Save always throws the save-failed
            // error.
            throw TestbenchPortExceptionFactory.Create_eCOMMON_CAPTURERESULTWRITER_SAVE_FAILED(string.Empty);
        }

        /// <summary>
        /// Creates an empty list per channel and returns false after Close. It can be called again:
        /// a group with an existing name is replaced, which discards its data and resets its fetch
        /// position. A repeated channel name within a group keeps the last entry.
        /// </summary>
        public override bool SetChannelGroupsAndChannels(IDictionary<string, List<MAPortVariableInfo>> channelGroupsAndChannels)
        {
            lock (channelDataLock)
            {
                if (closed)
                {
                    return false;
                }

                foreach (var channelGroupAndChannels in channelGroupsAndChannels)
                {
                    var channelGroupInfo = new ChannelGroupInfo() { Channels = new Dictionary<string, ChannelInfo>(), FirstUnreadSampleIndex = 0 };
                    foreach (var maPortVariableInfo in channelGroupAndChannels.Value)
                    {
                        var channelInfo = new ChannelInfo { Data = new List<double>(), Unit = maPortVariableInfo.Units };
                        channelGroupInfo.Channels[maPortVariableInfo.Name] = channelInfo;
                    }
                    channelGroups[channelGroupAndChannels.Key] = channelGroupInfo;
                }

                return true;
            }
        }

        /// <summary>
        /// Adds samples to one channel without any length check, so the channels of a group can
        /// grow unevenly; reads later cut every channel to the shortest. Returns false after Close
        /// or for an unknown group or channel.
        /// </summary>
        public override bool AppendChannelData(string channelGroupName, string channelName, double[] data)
        {
            lock (channelDataLock)
            {
                if (closed)
                {
                    return false;
                }

                if (!channelGroups.TryGetValue(channelGroupName, out var channelGroupInfo))
                {
                    return false;
                }

                if (!channelGroupInfo.Channels.ContainsKey(channelName))
                {
                    return false;
                }

                channelGroupInfo.Channels[channelName].Data.AddRange(data);

                return true;
            }
        }

        public override bool SetCaptureStartTime(double secondsSince1904)
        {
            lock (channelDataLock)
            {
                if (closed)
                {
                    return false;
                }

                captureStartTime = secondsSince1904;

                return true;
            }
        }

        public override void Close()
        {
            lock (channelDataLock)
            {
                closed = true;
            }
        }
        #endregion

        #region ICaptureResultMemoryWriter implementation

        public ICaptureResult FetchCaptureResult()
        {
            lock (channelDataLock)
            {
                return GetCaptureResult(GetCaptureResultType.eFetch, readOnce);
            }
        }

        #endregion

        /// <summary>
        /// Builds a capture result from every group; callers hold channelDataLock. Each group is
        /// cut to the common sample count of its channels, so the time channel and data channels
        /// stay aligned. Extra samples of longer channels remain for the next read.
        /// </summary>
        private ELNELIOCaptureResult GetCaptureResult(GetCaptureResultType getType, bool discardData)
        {
            var captureResult = new ELNELIOCaptureResult {
                CaptureStartTime = TimeConvertor.LabVIEWTimestampToUnixTimestamp(captureStartTime)
            };
            foreach (var channelGroup in channelGroups)
            {
                // For a group with no channels this stays Int32.MaxValue, but the channel loop
                // below then does nothing.
                var sampleCount = Int32.MaxValue;
                foreach (var channel in channelGroup.Value.Channels)
                {
                    if (sampleCount > channel.Value.Data.Count)
                    {
                        sampleCount = channel.Value.Data.Count; // In this way the common number of available samples will always be equal for each channel
                    }
                }
                var firstUnreadSampleIndex = 0;
                // Example without read-once: channels with 5 and 7 samples and position 0 return
                // samples 0 to 4 and move the position to 5. After appends bring them to 8 and 9
                // samples, the next fetch returns samples 5 to 7.
                if (getType == GetCaptureResultType.eFetch)
                {
                    firstUnreadSampleIndex = channelGroup.Value.FirstUnreadSampleIndex;
                }
                if (firstUnreadSampleIndex < 0)
                {
                    firstUnreadSampleIndex = channelGroup.Value.FirstUnreadSampleIndex;
                }
                foreach (var channel in channelGroup.Value.Channels)
                {
                    // When a read-once read takes a whole list, the list itself is handed over and
                    // replaced below rather than copied; otherwise GetRange copies the slice.
                    var isWholeVector = discardData && firstUnreadSampleIndex == 0 && sampleCount == channel.Value.Data.Count;
                    var signalData = isWholeVector ? channel.Value.Data : channel.Value.Data.GetRange(firstUnreadSampleIndex, sampleCount - firstUnreadSampleIndex);
                    IVectorValue signalDataVec;

                    // Overrides convert the stored doubles. Bool gives true for any nonzero value,
                    // and Int rounds to the nearest integer with halves to even, so 2.5 becomes 2.
                    // Uint rounds the same way but throws OverflowException for negative values.
                    // Real and any other value stay as floats.
                    if (ChannelDataTypeOverrides.TryGetValue(channel.Key, out var dataType))
                    {
                        switch (dataType)
                        {
                            case DataType.Bool:
                                signalDataVec = new BooleanVectorValue(signalData.ConvertAll(dbl => Convert.ToBoolean(dbl, CultureInfo.InvariantCulture)));
                                break;
                            case DataType.Int:
                                signalDataVec = new IntVectorValue(signalData.ConvertAll(dbl => Convert.ToInt64(dbl, CultureInfo.InvariantCulture)));
                                break;
                            case DataType.Uint:
                                signalDataVec = new UintVectorValue(signalData.ConvertAll(dbl => Convert.ToUInt64(dbl, CultureInfo.InvariantCulture)));
                                break;
                            default:
                                signalDataVec = new FloatVectorValue(signalData);
                                break;
                        }
                    }
                    else
                    {
                        signalDataVec = new FloatVectorValue(signalData);
                    }

                    // Read-once removes the returned samples; the start index stays at 0 in this
                    // mode, so the next read begins with what remains.
                    if (discardData)
                    {
                        if (isWholeVector)
                        {
                            channel.Value.Data = new List<double>();
                        }
                        else
                        {
                            channel.Value.Data.RemoveRange(firstUnreadSampleIndex, sampleCount - firstUnreadSampleIndex);
                        }
                    }

                    signalDataVec.Attributes.Name = channel.Key;
                    signalDataVec.Attributes.Unit = channel.Value.Unit;
                    // The channel named TimeChannelName becomes the group's time channel; all
                    // others are added as data channels.
                    if (channel.Key == ELNELIOCapture.TimeChannelName)
                    {
                        captureResult.AddTimeChannel(channelGroup.Key, channel.Key, signalDataVec);
                    }
                    else
                    {
                        captureResult.AddDataChannel(channelGroup.Key, channel.Key, signalDataVec);
                    }
                }
                // In read-once mode the position stays put because the read samples are gone;
                // otherwise it moves past the samples just returned. eAll reads never change it.
                if (getType ==  GetCaptureResultType.eFetch)
                {
                    channelGroup.Value.FirstUnreadSampleIndex = discardData ? firstUnreadSampleIndex : sampleCount;
                }
            }

            return captureResult;
        }
    }
}
