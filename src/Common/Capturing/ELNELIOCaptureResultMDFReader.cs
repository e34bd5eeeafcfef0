using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.Testbench.Common.ValueContainer;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using NationalInstruments.CBSCommon.UsiDotNetApi;
using NationalInstruments.VeriStand;
using NI.USI;
using System;
using System.Collections.Generic;
using System.IO;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing
{
    /// <summary>
    /// This class represents an access to a MDF4 NI VeriStand Capture file.
    /// </summary>
    /// <remarks>
    /// Using MDF4 SD file specification to access MDF4 SD data.
    /// Only MDF4 files are supported.
    /// </remarks>
    internal class ELNELIOCaptureResultMDFReader : ELNELIOCaptureResultReader, ICaptureResultMDFReader, INIVSCaptureResultReader
    {
        #region Version

        /// <summary>
        /// Only MDF 4.0 is read, so this is the version reported after any successful load.
        /// </summary>
        private const string Version40 = "4.0";
        #endregion Version

        #region Constructor
        /// <summary>
        /// Creates a new instance of the ELNELIOCaptureResultMDFReader class.
        /// </summary>
        /// <param name="fileName">A fileName</param>
        public ELNELIOCaptureResultMDFReader(string fileName)
        {
            FileName = fileName;
            // Stays empty until the first load completes.
            Version = string.Empty;
            ChannelDataTypeOverrides = new Dictionary<string, DataType>();
        }

        /// <summary>
        /// With no file name, Load throws the load-failed error, because File.Exists returns false
        /// for an empty path.
        /// </summary>
        public ELNELIOCaptureResultMDFReader() : this(string.Empty)
        {
            // nothing else to do here
        }

        /// <summary>
        /// Creates a new instance of the ELNELIOCaptureResultMDFReader class.
        /// </summary>
        /// <param name="anotherReader">The other reader that shall be the basis of this new instance</param>
        public ELNELIOCaptureResultMDFReader(ICaptureResultMDFReader anotherReader)
            : this(anotherReader.FileName)

        {
            // nothing else to do here
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets/Sets FileName
        /// </summary>
        /// <returns>A string instance containing the file name or 'String.Empty' if no file specified.</returns>
        public string FileName { get; set; }

        /// <summary>
        /// Gets/Sets Version
        /// </summary>
        /// <returns>A string instance containing the version of the file or 'String.Empty' if no file specified.</returns>
        public string Version { get; private set; }

        /// <summary>
        /// Define a dictionary with key as the channel/signal name and value as the data type that user wants to convert
        /// </summary>
        /// <remarks>
        /// If user does not want to override the give data type of any channel/signal, the value should be DataType.Unknown
        /// i.e channelDataTypeOverrides.Add("Channel_1", DataType.Unknown)
        /// Otherwise, the value should be valid i.e channelDataTypeOverrides.Add("Channel_2", DataType.Double)
        /// </remarks>
        public Dictionary<string, DataType> ChannelDataTypeOverrides { protected get; set; }
        #endregion Properties

        #region ICaptureResultReader API

        /// <summary>
        /// Loads the content of a file from mdf4 sd into the given capture result.
        /// </summary>        
        /// <param name="captureResult">Out - When passing ELNELIOCaptureResult,no need ELNELIOCaptureResult.Create(), otherwise, need to request a ELNELIOCaptureResult instance via ELNELIOCaptureResult.Create().</param>
        public override void Load(out ICaptureResult captureResult)
        {
            // The caller's variable is assigned only after loading finishes, so a failed load
            // leaves it untouched.
            ELNELIOCaptureResult captureResultTmp = new ELNELIOCaptureResult();
            this.ELNELIOLoadInternal(captureResultTmp);
            captureResult = captureResultTmp;
        }
        #endregion ICaptureResultReader API

        #region INIVSCaptureResultReader
        /// <summary>
        /// Loads into a result the caller supplies, instead of creating a new one.
        /// </summary>
        void INIVSCaptureResultReader.ELNELIOLoad(INIVSCaptureResult elnelioCaptureResult)
        {
            this.ELNELIOLoadInternal(elnelioCaptureResult);
        }
        #endregion

        #region Helper Method
        private void ELNELIOLoadInternal(INIVSCaptureResult elnelioCaptureResult)
        {
            // File.Exists is also false for null, empty or inaccessible paths. Each of these is
            // reported as a load failure naming the file.
            if (!File.Exists(this.FileName))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_CAPTURERESULTREADER_LOAD_FAILED(this.FileName);
            }

            // The file is opened read-only. The using block closes it even when a channel fails to
            // convert.
            using (UsiFile usiFile = new UsiFile(this.FileName, "MDF4", tUsiOpenMode.cUsiOpenMode_Read))
            {
                // The file stores LabVIEW time, in seconds since 1904. The capture result expects
                // a Unix timestamp.
                elnelioCaptureResult.CaptureStartTime = TimeConvertor.LabVIEWTimestampToUnixTimestamp(usiFile.FileTimestamp);

                // One channel group = one signal group
                foreach (UsiChannelGroup channelGroup in usiFile.GetChannelGroups())
                {
                    // Its assumption that the 1st channel is the time channel
                    bool timeChannelAdded = false;
                    // The first channel of each group becomes its time channel, and every later
                    // one becomes a data channel. The flag resets for each group, and a group with
                    // no channels adds nothing.
                    foreach (UsiChannel usiChannel in channelGroup.GetChannels())
                    {
                        IVectorValue vectorValue;
                        // Overrides match channel names exactly and apply to that name in every
                        // group. The override decides how the values are read, whatever type they
                        // are stored as.
                        if (this.ChannelDataTypeOverrides.TryGetValue(usiChannel.Name, out DataType dataType))
                        {
                            switch (dataType)
                            {
                                case DataType.Bool:
                                    vectorValue = new BooleanVectorValue(usiChannel.GetData<bool>(0, usiChannel.DataCount));
                                    break;
                                case DataType.Int:
                                    vectorValue = new IntVectorValue(usiChannel.GetData<long>(0, usiChannel.DataCount));
                                    break;
                                case DataType.Uint:
                                    vectorValue = new UintVectorValue(usiChannel.GetData<ulong>(0, usiChannel.DataCount));
                                    break;
                                // Every other value, DataType.Unknown included, reads the channel
                                // as doubles rather than keeping its stored type.
                                default:
                                    // All the other types are double by definition
                                    vectorValue = new FloatVectorValue(usiChannel.GetDataAsDouble(0, usiChannel.DataCount));
                                    break;
                            }
                        }
                        else
                        {
                            // Without an override, only unsigned-int and 32-bit int channels come
                            // back as integers. This is how the INT32 channels that the MDF writer
                            // creates for Int overrides are read back as integers.
                            if (usiChannel.UsiDataType == tUsiType.UsiTypeUnsignedInt || usiChannel.UsiDataType == tUsiType.USI_INT32)
                            {
                                vectorValue = new IntVectorValue(usiChannel.GetData<long>(0, usiChannel.DataCount));
                            }
                            else
                            {
                                vectorValue = new FloatVectorValue(usiChannel.GetDataAsDouble(0, usiChannel.DataCount));
                            }
                        }

                        // Name and unit come from the file for every channel, the time channel
                        // included.
                        vectorValue.Attributes.Name = usiChannel.Name;
                        vectorValue.Attributes.Unit = usiChannel.UnitString;

                        if (!timeChannelAdded)
                        {
                            elnelioCaptureResult.AddTimeChannel(channelGroup.Name, usiChannel.Name, vectorValue);
                            timeChannelAdded = true;
                        }
                        else
                        {
                            elnelioCaptureResult.AddDataChannel(channelGroup.Name, usiChannel.Name, vectorValue);
                        }
                    }
                }
            }

            // This is set only after every group has loaded, so an exception leaves the previous
            // Version.
            this.Version = Version40;
        }
        #endregion Helper Method
    }
}
