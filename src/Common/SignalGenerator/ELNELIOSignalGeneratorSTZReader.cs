using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using System;
using System.IO;
using System.IO.Compression;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;


namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator
{
    /// <summary>
    /// Signal generator STZ reader implementation.
    /// </summary>
    internal class ELNELIOSignalGeneratorSTZReader : ELNELIOSignalGeneratorReader, ISignalGeneratorSTZReader
    {
        /// <summary>
        /// The name of the file.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ELNELIOSignalGeneratorSTZReader"/> class.
        /// </summary>
        /// <param name="fileName">The name of the time-variant description file used for input.</param>
        public ELNELIOSignalGeneratorSTZReader(string fileName)
        {
            // Assigning through the property applies the null and file-name checks to the
            // constructor argument as well.
            FileName = fileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ELNELIOSignalGeneratorSTZReader"/> class.
        /// </summary>
        public ELNELIOSignalGeneratorSTZReader() : this(Path.GetTempFileName())
        {
        }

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
        public override void Load(out ISignalGenerator signalGenerator)
        {
            signalGenerator = new ELNELIOSignalGenerator(null);
            // The generator is created first and then filled from the file.
            StzFileIO.Read(fileName, signalGenerator);
        }
    }
}
