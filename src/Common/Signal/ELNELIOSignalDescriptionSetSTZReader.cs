/*
 * Reads a signal description set from an STZ file named at construction. The FileName setter
 * rejects null and then calls ValidateFileName. Load creates a fresh ELNELIOSignalDescriptionSet,
 * which StzFileIO.Read fills.
 */
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using NationalInstruments.VeriStand;
using System;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    /// <summary>
    /// Signal description file reader
    /// </summary>
    internal class ELNELIOSignalDescriptionSetSTZReader: ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSetSTZReader
    {
        #region FIELDS
        private string fileName;
        #endregion

        #region CONSTRUCTORS
        public ELNELIOSignalDescriptionSetSTZReader(string fileName)
        {
            FileName = fileName;
        }
        #endregion

        #region PROPERTIES
        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                // Validation happens before the field is written, so a failed check leaves the
                // earlier name.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }
                ELNELIOUtilities.ValidateFileName(value);
                fileName = value;
            }
        }
        #endregion

        #region METHODS
        public void Load(out ISignalDescriptionSet signalDescriptionSet)
        {
            signalDescriptionSet = new ELNELIOSignalDescriptionSet();
            // Reads the field rather than the property; both hold the same value because the
            // setter is the only writer.
            ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI.StzFileIO.Read(fileName,signalDescriptionSet);
        }
        #endregion
    }
}
