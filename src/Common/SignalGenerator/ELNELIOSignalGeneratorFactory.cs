/*
 * Creates signal generators and their STI and STZ readers and writers. The parameterless methods
 * return readers and writers with default temporary file names. The ByFileName variants check for
 * null first, so a null argument reports ARGUMENT_NULL. Any exception from the constructor, such
 * as a failed file-name validation, is wrapped in OTHER_FAIL.
 */
using System;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator
{
    using ASAM.XIL.Implementation.Testbench.Common.Error;
    using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
    using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;

    /// <summary>
    /// SignalGeneratorFactory.
    /// </summary>
    internal class ELNELIOSignalGeneratorFactory : ISignalGeneratorFactory
    {
        /// <inheritdoc/>
        public ISignalGenerator CreateSignalGenerator()
        {
            // The generator is created with a null gateway binding manager.
            return new ELNELIOSignalGenerator(null);
        }

        /// <inheritdoc/>
        public ISignalGeneratorSTIWriter CreateSignalGeneratorSTIWriter()
        {
            // The default writer file name is a random name in the temp path, and no file is
            // created for it. The default readers instead use Path.GetTempFileName, which creates
            // an empty file on disk.
            return new ELNELIOSignalGeneratorSTIWriter();
        }

        /// <inheritdoc/>
        public ISignalGeneratorSTIReader CreateSignalGeneratorSTIReader()
        {
            return new ELNELIOSignalGeneratorSTIReader();
        }

        /// <inheritdoc/>
        public ISignalGeneratorSTZReader CreateSignalGeneratorSTZReader()
        {
            return new ELNELIOSignalGeneratorSTZReader();
        }

        /// <inheritdoc/>
        public ISignalGeneratorSTZWriter CreateSignalGeneratorSTZWriter()
        {
            return new ELNELIOSignalGeneratorSTZWriter();
        }

        /// <inheritdoc/>
        public ISignalGeneratorSTIReader CreateSignalGeneratorSTIReaderByFileName(string fileName)
        {
            // The null check sits outside the try so that it yields ARGUMENT_NULL rather than
            // being wrapped as OTHER_FAIL.
            if (fileName == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("fileName");
            }

            try
            {
                return new ELNELIOSignalGeneratorSTIReader(fileName);
            }
            catch (Exception ex)
            {
                // Constructor failures, such as ValidateFileName rejecting the name, are wrapped
                // with the inner exception attached.
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(ex);
            }
        }

        /// <inheritdoc/>
        public ISignalGeneratorSTIWriter CreateSignalGeneratorSTIWriterByFileName(string fileName)
        {
            // Same null-first check and wrapping as the STI reader variant.
            if (fileName == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("fileName");
            }

            try
            {
                return new ELNELIOSignalGeneratorSTIWriter(fileName);
            }
            catch (Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(ex);
            }
        }

        /// <inheritdoc/>
        public ISignalGeneratorSTZReader CreateSignalGeneratorSTZReaderByFileName(string fileName)
        {
            // Same pattern for the compressed reader.
            if (fileName == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("fileName");
            }

            try
            {
                return new ELNELIOSignalGeneratorSTZReader(fileName);
            }
            catch (Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(ex);
            }
        }

        /// <inheritdoc/>
        public ISignalGeneratorSTZWriter CreateSignalGeneratorSTZWriterByFileName(string fileName)
        {
            // Same pattern for the compressed writer. The file's existence is checked only later,
            // in Save, not here.
            if (fileName == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("fileName");
            }

            try
            {
                return new ELNELIOSignalGeneratorSTZWriter(fileName);
            }
            catch (Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(ex);
            }
        }
    }
}
