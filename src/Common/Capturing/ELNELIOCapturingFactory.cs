/*
 * Maps the standard creation calls of the capturing factory to this testbench's concrete capture
 * types. The default memory writer keeps all data across reads. The read-once variant, which
 * discards data on each read, is only available by passing ReadOnceMemoryWriterName to
 * CreateCaptureResultWriterByName. MDF writers created without a file name start with an empty
 * FileName that must be set before writing.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.CaptureResult;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.CaptureResult;
using System;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing
{
    /// <summary>
    /// Implementation of the <see cref="ICapturingFactory"/>.
    /// </summary>
    internal class ELNELIOCapturingFactory : ICapturingFactory
    {
        /// <summary>
        /// Compared ordinally and case-sensitively by CreateCaptureResultWriterByName; no other
        /// name is recognized there.
        /// </summary>
        public const string ReadOnceMemoryWriterName = "NationalInstruments.VeriStand.ReadOnceMemoryWriter";

        public ICaptureResult CreateCaptureResult()
        {
            return new ELNELIOCaptureResult();
        }

        public ICaptureResultMDFReader CreateCaptureResultMDFReader()
        {
            return new ELNELIOCaptureResultMDFReader();
        }

        public ICaptureResultMDFWriter CreateCaptureResultMDFWriter()
        {
            return new ELNELIOCaptureResultMDFWriter();
        }

        public ICaptureResultMemoryWriter CreateCaptureResultMemoryWriter()
        {
            // False selects the mode that keeps data after reads, so fetches only advance a read
            // position.
            return new ELNELIOCaptureResultMemoryWriter(false);
        }

        public ICaptureResultMDFReader CreateCaptureResultMDFReaderByFileName(string fileName)
        {
            return new ELNELIOCaptureResultMDFReader(fileName);
        }

        public ICaptureResultMDFWriter CreateCaptureResultMDFWriterByFileName(string fileName)
        {
            return new ELNELIOCaptureResultMDFWriter(fileName);
        }

        public ICaptureResultReader CreateCaptureResultReaderByName(string proprietaryName)
        {
            throw new NotImplementedException();
        }

        public ICaptureResultWriter CreateCaptureResultWriterByName(string proprietaryName)
        {
            if (string.Equals(proprietaryName, ReadOnceMemoryWriterName))
                return new ELNELIOCaptureResultMemoryWriter(true);

            throw new NotImplementedException();
        }
    }
}
