/*
 * Writes a signal description set to an STZ file named and validated at construction. Save does
 * not hand the set to StzFileIO directly. It wraps the set in a temporary ELNELIOSignalGenerator
 * and passes that generator with the file name. Overwrite is not supported.
 */
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using NationalInstruments.VeriStand;
using System;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    /// <summary>
    /// Signal description writer
    /// </summary>
    internal class ELNELIOSignalDescriptionSetSTZWriter: ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSetSTZWriter
    {
        #region FIELDS
        private string fileName;
        #endregion

        #region CONSTRUCTORS
        public ELNELIOSignalDescriptionSetSTZWriter(string fileName)
        {
            FileName = fileName;
        }
        #endregion

        #region PROPERTIES
        public bool Overwrite
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        public string FileName
        {
            get
            {
                return fileName;
            }
            set
            {
                if (value == null)
                {
                    // Null is rejected first, then ValidateFileName runs; the field changes only
                    // when both pass.
                    throw new ArgumentNullException();
                }
                ELNELIOUtilities.ValidateFileName(value);
                fileName = value;
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Save content in memory
        /// </summary>
        /// <param name="signalSet">memory content</param>
        public void Save(ISignalDescriptionSet signalSet)
        {
            // The using block disposes the generator once StzFileIO.Save returns or throws, so it
            // lives only for this save.
            using (ELNELIOSignalGenerator sigGen = new ELNELIOSignalGenerator(null))
            {
                // Must be set before the save call, because StzFileIO.Save receives only the
                // generator and not the set.
                sigGen.SignalDescriptionSet = signalSet;
                ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI.StzFileIO.Save(fileName, sigGen);
            }
        }
        #endregion
    }
}
