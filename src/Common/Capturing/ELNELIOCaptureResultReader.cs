using System;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.CaptureResult;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing
{
    /// <summary>
    /// Implementation of the <see cref="ICaptureResultReader"/>.
    /// </summary>
    public class ELNELIOCaptureResultReader : ICaptureResultReader, INIVSCaptureResultReader
    {
        #region ICaptureResultReader implementation

        /// <summary>
        /// This class does not support the standard <see cref="ICaptureResult"/> interface. Use the <see cref="ELNELIOLoad"/>
        /// method instead.
        /// </summary>
        /// <exception cref="NotImplementedException"></exception>
        public virtual void Load(out ICaptureResult captureResult)
        {
            throw new NotImplementedException();
        }
        #endregion

        #region INIVSCaptureResultReader implementation

        /// <summary>
        /// Explicit interface implementation: callable only through an INIVSCaptureResultReader
        /// reference, not on an ELNELIOCaptureResultReader variable.
        /// </summary>
        void INIVSCaptureResultReader.ELNELIOLoad(INIVSCaptureResult captureResult)
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
