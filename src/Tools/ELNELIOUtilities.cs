using System.IO;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Tools
{
    /// <summary>
    /// Collection of various, unrelated utility functions.
    /// </summary>
    internal class ELNELIOUtilities
    {
        /// <summary>
        /// Verify if a filename is valid, if not an exception is thrown.
        /// Note that only the filename is verified, directories will not be created etc.
        /// </summary>
        /// <param name="filePath">The complete file name, including file paths.</param>
        public static void ValidateFileName(string filePath)
        {
            // The instance is created only so that the constructor rejects a malformed path. The
            // file need not exist and nothing on disk is touched.
            FileInfo fileInfo = new FileInfo(filePath);
        }

        /// <summary>
        /// Verify if a filename is valid, if not an exception is thrown.
        /// Note that only the filename is verified, directories will not be created etc.
        /// </summary>
        /// <param name="filePath">The complete file name, including file paths.</param>
        /// <param name="errorMessage">The error message upon failure</param>
        public static bool TryValidateFileName(string filePath, ref string errorMessage)
        {
            // Cleared first so that a successful call always leaves an empty message.
            errorMessage = string.Empty;
            try
            {
                FileInfo fileInfo = new FileInfo(filePath);
            }
            catch(System.Exception ex)
            {
                // Every exception becomes a false result carrying its message.
                errorMessage = ex.Message;
                return false;
            }

            return true;
        }
    }
}
