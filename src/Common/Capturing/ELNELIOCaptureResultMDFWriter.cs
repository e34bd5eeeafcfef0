/*
 * Writes capture data to an MDF4 file through the NI USI file API, in one of two ways. Save writes
 * a whole in-memory capture result at once. It uses a file that it opens and closes itself, stores
 * every channel as double, and puts the X (time) vector in the first channel of each group. The
 * streaming path instead keeps one open file in _usiFile. SetChannelGroupsAndChannels must run
 * first and only once; AppendChannelData and SetCaptureStartTime then write into that file, and
 * Close commits pending values and releases it. CaptureResult reads the file back by name through
 * an MDF reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using NI.USI;
using NationalInstruments.CBSCommon.UsiDotNetApi;
using NationalInstruments.VeriStand;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing
{
    /// <summary>
    /// Implementation of the <see cref="ICaptureResultMDFWriter"/>
    /// having "read/write" access to a MDF file.
    /// </summary>
    internal class ELNELIOCaptureResultMDFWriter : ELNELIOCaptureResultWriter, ICaptureResultMDFWriter
    {
        /// <summary>
        /// Normalized version string that the Version setter stores for every accepted input.
        /// </summary>
        private const string Version40 = "4.0";

        /// <summary>
        /// Open file of the streaming path. It is null until SetChannelGroupsAndChannels runs and
        /// again after Close, and AppendChannelData and SetCaptureStartTime return false while it
        /// is null.
        /// </summary>
        private UsiFile _usiFile;
        /// <summary>
        /// Per-group bookkeeping for the streaming path, keyed by channel group name.
        /// AppendChannelData uses it to find channels and to track which of them already got data
        /// in the current transaction.
        /// </summary>
        private IDictionary<string, ChannelGroupInfo> _channelGroups;
        /// <summary>
        /// True while new channel definitions or appended data may still be uncommitted, so Close
        /// knows whether a final CommitTransaction is needed.
        /// </summary>
        private bool _dirty;
        private string _version;

        /// <summary>
        /// Leaves FileName empty; it has to be set before Save or SetChannelGroupsAndChannels,
        /// which open the file by that name.
        /// </summary>
        public ELNELIOCaptureResultMDFWriter() : this(string.Empty)
        {
        }

        public ELNELIOCaptureResultMDFWriter(string fileName)
        {
            FileName = fileName;
            Version = string.Empty;
            _usiFile = null;
            _channelGroups = new Dictionary<string, ChannelGroupInfo>();
            _dirty = false;
            ChannelDataTypeOverrides = new Dictionary<string, DataType>();
        }

        /// <summary>
        /// Takes only the file name of the other writer; its version, overrides and open file are
        /// not carried over.
        /// </summary>
        internal ELNELIOCaptureResultMDFWriter(ICaptureResultMDFWriter otherWriter) : this(otherWriter.FileName)
        {
        }

        #region ICaptureResultMDFWriter implementation

        public string FileName { get; set; }

        public string Version
        {
            get
            {
                return _version;
            }
            set
            {
                // Null or empty clears the version instead of failing.
                if (string.IsNullOrEmpty(value))
                {
                    _version = string.Empty;
                    return;
                }
                Version ver;
                try
                {
                    // System.Version parsing throws for text such as "4" or "four", and that
                    // failure is reported as the invalid-format error.
                    ver = new Version(value);
                }
                catch
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_MDF_VERSION_INVALID_FORMAT();
                }
                if (ver.Major == -1 || ver.Minor == -1 || ver.Revision != -1 ||
                    ver.Major > 99 ||
                    ver.Minor > 99 ||
                    ver.Build > 99)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_MDF_VERSION_INVALID_FORMAT();
                }

                // Well-formed but different versions are rejected as unsupported: "4.0" and
                // "4.0.0" pass, while "4.1", "4.0.1" or "3.3" throw.
                if (ver.Major != 4 || ver.Minor != 0 || (ver.Build != -1 && ver.Build != 0))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_MDF_VERSION_NOT_SUPPORTED(value);
                }

                // Both accepted spellings are stored as "4.0".
                _version = Version40;
            }
        }

        public bool Overwrite
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public override ELNELIOCaptureResult CaptureResult
        {
            get
            {
                // Each read builds a new capture result from the file on disk, using an MDF reader
                // with the same channel type overrides, so it shows only what has already been
                // committed to FileName.
                var testbenchCaptureResult = new ELNELIOCaptureResult();
                testbenchCaptureResult.Open(new ELNELIOCaptureResultMDFReader(FileName) { ChannelDataTypeOverrides = ChannelDataTypeOverrides });
                return testbenchCaptureResult;
            }
        }
        #endregion

        /// <summary>
        /// Gets or sets the dictionary containing channel names and corresponding integer specifiers that override the default data interpretation.
        /// Valid specifiers:
        /// 0 - Real
        /// 1 - Boolean
        /// 2 - Int
        /// 3 - UInt
        /// The default specifier for a channel is "Real".
        /// </summary>
        public override Dictionary<string, DataType> ChannelDataTypeOverrides { protected get; set; }

        /// <summary>
        /// Writes a complete capture result in one pass into a new file, independent of _usiFile
        /// and the streaming state. For each signal group the X vector becomes the first channel,
        /// followed by one channel per Y vector, and every value is converted to double. Any
        /// non-numeric vector aborts with a save-failed error before data is written.
        /// </summary>
        public override void Save(ICaptureResult captureResult)
        {
            using (var usiFile = new UsiFile(FileName, "MDF4", tUsiOpenMode.USI_FILE_NEW_READ_WRITE))
            {
                // Maps each USI group to its channel list in the order the vectors are written
                // later, so index 0 of each list is the time channel.
                var groups = new Dictionary<UsiChannelGroup, List<UsiChannel>>(captureResult.SignalGroupNames.Count);
                foreach (var groupName in captureResult.SignalGroupNames)
                {
                    var channels = new List<UsiChannel>(captureResult.GetVariableNames(groupName).Count + 1);
                    var signalGroup = captureResult.GetSignalGroupValue(groupName);
                    var timeVector = signalGroup.XVector;

                    if (!IsNumericVector(timeVector))
                        throw TestbenchPortExceptionFactory.Create_eCOMMON_CAPTURERESULTWRITER_SAVE_FAILED(FileName);

                    // The time channel is named from the X vector's attributes, falling back to
                    // TimeChannelName when that name is empty.
                    var xChannelName = timeVector.Attributes.Name;
                    if (string.IsNullOrEmpty(xChannelName))
                        xChannelName = ELNELIOCapture.TimeChannelName;

                    channels.Add(new UsiChannel(xChannelName, tUsiType.USI_DOUBLE, timeVector.Attributes.Unit));
                    foreach (var yVector in signalGroup.YVectors)
                    {
                        if (!IsNumericVector(yVector))
                            throw TestbenchPortExceptionFactory.Create_eCOMMON_CAPTURERESULTWRITER_SAVE_FAILED(FileName);

                        channels.Add(new UsiChannel(yVector.Attributes.Name, tUsiType.USI_DOUBLE, yVector.Attributes.Unit));
                    }

                    var channelGroup = new UsiChannelGroup(groupName);
                    groups.Add(channelGroup, channels);
                }

                // Groups are attached to the file before their channels are set.
                usiFile.SetChannelGroups(groups.Keys.ToArray());
                foreach (var group in groups)
                {
                    group.Key.SetChannels(group.Value.ToArray());
                }

                // CaptureStartTime is a Unix timestamp, while the file stores seconds since 1904,
                // so it is converted first.
                var timeStamp = TimeConvertor.UnixTimestampToLabVIEWTimestamp(captureResult.CaptureStartTime);

                // Workaround for a bug in NI File I/O API, not setting the timestamp if there are no channel data at SetFileTimestamp() method call.
                usiFile.FileTimestamp = timeStamp;
                // This first commit writes the structure and timestamp before any channel data.
                usiFile.CommitTransaction();

                foreach (var group in groups)
                {
                    var channels = group.Value.ToArray();
                    // Channel 0 gets the X vector, read again from the capture result, matching
                    // the order the channels were built above.
                    channels[0].AppendDoubleData(VectorValueToDoubleArray(captureResult.GetSignalGroupValue(group.Key.Name).XVector));
                    for (int channelIndex = 1; channelIndex < channels.Length; channelIndex++) // The first one is timing channel
                    {
                        // Y data is looked up by channel name, so each Y vector's attribute name
                        // has to be a signal name the capture result can extract.
                        var xAndYValue = captureResult.ExtractSignalValue(group.Key.Name, channels[channelIndex].Name);
                        channels[channelIndex].AppendDoubleData(VectorValueToDoubleArray(xAndYValue.FcnValues));
                    }
                    // One commit per group writes that group's appended data.
                    usiFile.CommitTransaction();
                }
            }
        }

        /// <summary>
        /// Opens the streaming file and defines all groups and channels; returns false without
        /// changes if a file is already open. Channels are doubles unless the override for their
        /// name is DataType.Int, which makes them 32-bit integers; Bool and Uint overrides still
        /// give doubles. A channel name repeated within one group makes the Dictionary Add throw.
        /// </summary>
        public override bool SetChannelGroupsAndChannels(IDictionary<string, List<MAPortVariableInfo>> channelGroupsAndChannels)
        {
            if (_usiFile != null)
            {
                // Channel groups and channels can be created only once.
                return false;
            }

            _usiFile = new UsiFile(FileName, "MDF4", tUsiOpenMode.USI_FILE_NEW_READ_WRITE);

            var usiChannelGroupsAndChannels = new Dictionary<UsiChannelGroup, UsiChannel[]>(channelGroupsAndChannels.Count);
            var usiChannelGroups = new List<UsiChannelGroup>();
            foreach (var channelGroupAndChannels in channelGroupsAndChannels)
            {
                var usiChannels = new List<UsiChannel>(channelGroupAndChannels.Value.Count);
                var usiChannelsDict = new Dictionary<string, UsiChannel>(channelGroupAndChannels.Value.Count);
                foreach (var maPortVariableInfo in channelGroupAndChannels.Value)
                {
                    var usiType = tUsiType.USI_DOUBLE;
                    if (ChannelDataTypeOverrides.TryGetValue(maPortVariableInfo.Name, out var dataType)
                        && dataType == DataType.Int)
                    {
                        usiType = tUsiType.USI_INT32;
                    }
                    var usiChannel = new UsiChannel(maPortVariableInfo.Name, usiType, maPortVariableInfo.Units);
                    usiChannels.Add(usiChannel);
                    usiChannelsDict.Add(maPortVariableInfo.Name, usiChannel);
                }

                var usiChannelGroup = new UsiChannelGroup(channelGroupAndChannels.Key);
                usiChannelGroups.Add(usiChannelGroup);
                usiChannelGroupsAndChannels.Add(usiChannelGroup, usiChannels.ToArray());

                // A CurrentDataSize of -1 means no length is set yet; the first append of a
                // transaction replaces it.
                var channelGroupInfo = new ChannelGroupInfo
                {
                    UsiChannels = usiChannelsDict,
                    DirtyChannels = new HashSet<string>(),
                    CurrentDataSize = -1
                };
                _channelGroups.Add(usiChannelGroup.Name, channelGroupInfo);
            }

            // Same order as in Save: groups on the file first, then channels on each group.
            _usiFile.SetChannelGroups(usiChannelGroups.ToArray());

            foreach (var usiChannelGroupAndChannels in usiChannelGroupsAndChannels)
            {
                usiChannelGroupAndChannels.Key.SetChannels(usiChannelGroupAndChannels.Value);
            }

            // Marks the new definitions as uncommitted so Close commits them even if no data
            // arrives.
            _dirty = true;
            return true;
        }

        /// <summary>
        /// Appends one data vector to one channel and collects a transaction per group: each
        /// channel must get exactly one vector, all vectors must have the same length, and the file
        /// is committed once the last channel of the group has its vector. Example: in a group with
        /// channels t, a and b, appending 100 values to t and then 100 to a succeeds. Appending 99
        /// values to b then returns false, while 100 values to b commits all three. Returns false
        /// without writing for an unknown group or channel, or for a second vector to a channel
        /// before commit.
        /// </summary>
        public override bool AppendChannelData(string channelGroupName, string channelName, double[] data)
        {
            if (_usiFile == null)
            {
                // The channel groups and the channels have not been defined yet
                return false;
            }

            if (!_channelGroups.TryGetValue(channelGroupName, out var channelGroup))
            {
                // There is no such channel group in the file
                return false;
            }

            if (!channelGroup.UsiChannels.ContainsKey(channelName))
            {
                // There is no such channel in the file
                return false;
            }

            if (channelGroup.DirtyChannels.Contains(channelName))
            {
                // The transaction has not been committed yet, and this channel was assigned more than one data vector
                return false;
            }

            // The first channel of a transaction fixes the length that all other channels must
            // match.
            if (channelGroup.DirtyChannels.Count == 0)
            {
                // This is the first channel
                channelGroup.CurrentDataSize = data.Length;
            }
            else
            {
                if (channelGroup.CurrentDataSize != data.Length)
                {
                    // Data vector size is different for another channel of this channel group
                    return false;
                }
            }

            channelGroup.UsiChannels[channelName].AppendDoubleData(data);
            channelGroup.DirtyChannels.Add(channelName);
            _dirty = true;
            // Commit and reset happen only when every channel of this group has data; other groups
            // keep their own pending sets.
            if (channelGroup.DirtyChannels.Count == channelGroup.UsiChannels.Count)
            {
                _usiFile.CommitTransaction();
                _dirty = false;
                channelGroup.DirtyChannels.Clear();
            }

            return true;
        }

        /// <summary>
        /// Sets the file timestamp in seconds since 1904 and commits right away; returns false
        /// before SetChannelGroupsAndChannels or after Close.
        /// </summary>
        public override bool SetCaptureStartTime(double secondsSince1904)
        {
            if (_usiFile == null)
            {
                return false;
            }

            _usiFile.FileTimestamp = secondsSince1904;
            _usiFile.CommitTransaction(); // Even if there are no pending changes, this call updates the timestamp.
            _dirty = false;
            return true;
        }

        public override void Close()
        {
            // With no file open Close does nothing, so a second call has no effect.
            if (_usiFile != null)
            {
                // Commits only when something may be pending, for example a group in which not
                // every channel received its vector.
                if (_dirty)
                {
                    // Commit remaining measurement values
                    _usiFile.CommitTransaction();
                }

                _usiFile.Dispose();
                _usiFile = null;
            }
        }

        /// <summary>
        /// Float, signed integer and unsigned integer vectors count as numeric; Save rejects any
        /// other vector kind.
        /// </summary>
        private bool IsNumericVector(IVectorValue vectorValue)
        {
            return vectorValue is IFloatVectorValue || vectorValue is IIntVectorValue || vectorValue is IUintVectorValue;
        }

        /// <summary>
        /// Converts a numeric vector element by element to double. Any other kind gives an array of
        /// zeros with the vector's length, which Save avoids by checking IsNumericVector first.
        /// </summary>
        private double[] VectorValueToDoubleArray(IVectorValue vectorValue)
        {
            var doubleValue = new double[vectorValue.Count];
            if (vectorValue is IFloatVectorValue floatVector)
            {
                floatVector.Value.CopyTo(doubleValue, 0);
            }
            else if (vectorValue is IIntVectorValue intVector)
            {
                for (var ii = 0; ii < vectorValue.Count; ++ii)
                {
                    doubleValue[ii] = Convert.ToDouble(intVector.GetValueByIndex(ii));
                }
            }
            else if (vectorValue is IUintVectorValue uintVector)
            {
                for (var ii = 0; ii < vectorValue.Count; ++ii)
                {
                    doubleValue[ii] = Convert.ToDouble(uintVector.GetValueByIndex(ii));
                }
            }

            return doubleValue;
        }

        /// <summary>
        /// Streaming state per channel group. It holds the channels by name, the names that
        /// received data in the open transaction, and the length that this transaction's vectors
        /// must have.
        /// </summary>
        private class ChannelGroupInfo
        {
            public IDictionary<string, UsiChannel> UsiChannels { get; set; }
            public HashSet<string> DirtyChannels { get; set; }
            public long CurrentDataSize { get; set; }
        }
    }
}
