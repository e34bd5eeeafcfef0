using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using System;
using System.IO;
using System.IO.Compression;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;


namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator
{
    /// <summary>
    /// Signal generator STZ writer implementation.
    /// </summary>
    internal class ELNELIOSignalGeneratorSTZWriter : ELNELIOSignalGeneratorWriter, ISignalGeneratorSTZWriter
    {
        /// <summary>
        /// The name of the file.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ELNELIOSignalGeneratorSTZWriter"/> class.
        /// </summary>
        /// <param name="fileName">The name of the compressed stimulus file used for output.</param>
        public ELNELIOSignalGeneratorSTZWriter(string fileName)
        {
            // Assigning through the property applies the null and file-name checks to the
            // constructor argument as well.
            FileName = fileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ELNELIOSignalGeneratorSTZWriter"/> class.
        /// </summary>
        public ELNELIOSignalGeneratorSTZWriter() : this(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName()))
        {
        }

        /// <inheritdoc />
        public bool Overwrite { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        /// <inheritdoc />
        public string FileName
        {
            get
            {
                return this.fileName;
            }

            set
            {
                // The field keeps its old value unless both the null check and ValidateFileName
                // pass.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                ELNELIOUtilities.ValidateFileName(value);

                this.fileName = value;
            }
        }

        /// <inheritdoc/>
        public override void Save(ISignalGenerator signalGenerator)
        {
            // Save never overwrites; an existing file at the target path is reported as
            // eCOMMON_OTHER_FAIL.
            if (File.Exists(fileName))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
            }

            StzFileIO.Save(fileName, signalGenerator);
        }
    }
}
