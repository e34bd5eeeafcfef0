using System;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI;
using System.IO;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;


namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator
{
    /// <summary>
    /// Signal generator STI reader implementation.
    /// </summary>
    internal class ELNELIOSignalGeneratorSTIReader : ELNELIOSignalGeneratorReader, ISignalGeneratorSTIReader
    {
        /// <summary>
        /// The name of the file.
        /// </summary>
        private string fileName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ELNELIOSignalGeneratorSTIReader"/> class.
        /// </summary>
        /// <param name="fileName">The name of the time-variant description file used for input.</param>
        public ELNELIOSignalGeneratorSTIReader(string fileName)
        {
            // Assigning through the property gives the constructor the same null check and name
            // validation as later assignments.
            FileName = fileName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ELNELIOSignalGeneratorSTIReader"/> class.
        /// </summary>
        public ELNELIOSignalGeneratorSTIReader() : this(Path.GetTempFileName())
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
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                // Validation runs before the store, so a rejected name leaves the previous file
                // name in place.
                ELNELIOUtilities.ValidateFileName(value);

                this.fileName = value;
            }
        }

        /// <inheritdoc/>
        public override void Load(out ISignalGenerator signalGenerator)
        {
            // Each call builds a new generator and fills it from the file as it is now; earlier
            // results are not reused.
            signalGenerator = new ELNELIOSignalGenerator(null);
            STIFileIO.Read(FileName, signalGenerator);
        }
    }
}
