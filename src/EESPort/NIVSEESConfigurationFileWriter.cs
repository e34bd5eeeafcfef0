/*
 * Writes an error configuration to a file whose name is checked when set, turning failures into
 * testbench port exceptions. The constructor goes through the FileName setter, so the writer never
 * holds an unchecked name. Save hands that name to EESFileIO and maps each failure to a port
 * error.
 */
using System;
using System.IO;

using ASAM.XIL.Implementation.Testbench.Common.Error;

using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.IO;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;

using ASAM.XIL.Interfaces.Testbench.EESPort;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort
{
    internal class NIVSEESConfigurationFileWriter : IEESConfigurationFileWriter
    {
        private string fileName;

        internal NIVSEESConfigurationFileWriter(string fileName)
        {
            FileName = fileName;
        }

        #region IEESConfigurationFileWriter

        public bool Overwrite
        {
            get { throw new System.NotSupportedException(); }
            set { throw new System.NotSupportedException(); }
        }

        public string FileName
        {
            get { return fileName; }
            set
            {
                // Null is rejected before validation, so it yields an argument-null error rather
                // than a file-access error.
                if (value == null)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("FileName");
                }
                try
                {
                    ELNELIOUtilities.ValidateFileName(value);
                }
                catch (Exception ex)
                {
                    // Any validation failure is reported with the rejected name, and fileName
                    // keeps its previous value.
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_FILE_ACCESS_ERROR(ex, value);
                }

                fileName = value;
            }
        }

        #endregion
        #region IDocumentManager

        public void Save(IErrorConfiguration errorConfiguration)
        {
            try
            {
                EESFileIO.Save(errorConfiguration, FileName);
            }
            catch (System.IO.IOException ex)
            {
                // This catch comes before the general one, so I/O failures become file-access
                // errors carrying the file name.
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_FILE_ACCESS_ERROR(ex, fileName);
            }
            catch (Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(ex, null, 0ul, "");
            }
        }

        #endregion
    }
}
