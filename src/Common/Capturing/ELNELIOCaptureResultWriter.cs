/*
 * Base class for the capture writers, in which every member is virtual and throws
 * NotImplementedException. A subclass therefore supports exactly the operations it overrides, and
 * any member it leaves alone keeps throwing. The MDF writer overrides these with file-backed
 * behaviour and the memory writer with in-memory lists.
 */
using System;
using System.Collections.Generic;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing
{
    /// <summary>
    /// Implementation of the <see cref="ICaptureResultWriter"/>.
    /// </summary>
    internal class ELNELIOCaptureResultWriter : ICaptureResultWriter, INIVSCaptureResultWriter
    {
        #region ICaptureResultWriter implementation

        /// <summary>
        /// Writers that can build a capture result from their data override this getter.
        /// </summary>
        public virtual ELNELIOCaptureResult CaptureResult
        {
            get
            {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The getter is protected, so outside callers can only set overrides, while the writer
        /// classes read them when storing or converting data.
        /// </summary>
        public virtual Dictionary<string, DataType> ChannelDataTypeOverrides
        {
            protected get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        public virtual void Save(ICaptureResult captureResult)
        {
            throw new NotImplementedException();
        }

        public virtual bool SetChannelGroupsAndChannels(IDictionary<string, List<MAPortVariableInfo>> channelGroupsAndChannels)
        {
            throw new NotImplementedException();
        }

        public virtual bool AppendChannelData(string channelGroupName, string channelName, double[] data)
        {
            throw new NotImplementedException();
        }

        public virtual bool SetCaptureStartTime(double secondsSince1904)
        {
            throw new NotImplementedException();
        }

        public virtual void Close()
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
