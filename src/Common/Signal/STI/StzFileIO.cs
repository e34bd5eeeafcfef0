using NationalInstruments.VeriStand;
using System;
using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator;
using System.IO;
using System.IO.Compression;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI
{
    /// <summary>
    /// This class exposes static methods that are wrapper and helper methods 
    /// for reading and writing STZ files
    /// The format of a STZ file is of a ZIP file that would contain one and only
    /// one sub-file with an extension of *.STI. This is the typical STI file 
    /// that would exist in any other case.
    /// </summary>
    static class StzFileIO
    {
        //This constant string represents the error message that a STZ file would have some directories in it. 
        //The only thing expected in it is a single STI file
        private const string DirsInStzFileErrMsg = "Unexpected directories in STZ file {0}";
        //This constant string represents the error message that a STZ file would have multiple STI files in it. 
        //At any point of time, only a single STI file is expected in it
        private const string MultipleStzFilesInArchiveErrMsg = "More than one sti file in stz archive {0}";
        //This constant string represents the error message that a STZ file does not have an STI file in it. 
        //At every point of time, there should be an STI file that should exist
        private const string NoStiFilesInArchiveErrMsg = "No sti files in stz archive {0}";

        /// <summary>
        /// This is a service call that serializes the passedin signal generator object into STZ file
        /// </summary>
        /// <param name="fileName">Full path and name of the filename to serialize</param>
        /// <param name="signalGenerator"> signal generator object to save to file</param>
        
        public static void Save(
            string fileName,
            ISignalGenerator signalGenerator)
        {
            // Each save writes into its own GUID-named subfolder of the system temp path, so
            // concurrent saves cannot collide.
            string tempDirBase = Path.Combine(Path.GetTempPath(), "NI_StzZip");
            String tempDir = String.Empty;
            
            // Chose a directory which doesn't already exist
            do
            {
                // A new GUID is drawn until an unused folder name is found.
                tempDir = Path.Combine(tempDirBase, Guid.NewGuid().ToString()); 
            }
            while (Directory.Exists(tempDir));

            Directory.CreateDirectory(tempDir);

            try
            {
                // Save an STI file containing just the Signal Description data and zip it up in STZ
                new ELNELIOSignalGeneratorSTIWriter(Path.Combine(tempDir, string.Format("{0}.sti", Path.GetFileNameWithoutExtension(fileName)))).Save(signalGenerator);

                // The STI inside the archive is named after the target, so "C:\out\run.stz"
                // contains "run.sti". The folder holds only that file, which matches the reader's
                // rule of exactly one STI and no subfolders.
                ZipStzFile(fileName, tempDir);
            }
            finally
            {
                try
                {
                    // Cleanup failures are swallowed so they never replace the save result or the
                    // original exception. The folder is then left behind in temp.
                    Directory.Delete(tempDir, true);
                }
                catch (Exception)
                {
                    // This can happen when the temporary folder/files cannot be deleted, due to an external process having a lock on one of them
                }
            }
        }

        /// <summary>
        /// This is a service call that reads the STZ file and makes a signal generator object
        /// </summary>
        /// <param name="fileName">Full path and name of the filename to read</param>
        /// <param name="signalGenerator">Signal generator object that would be populated by the contents of the file passed in</param>
        
        public static void Read(
            string fileName,
            ISignalGenerator signalGenerator)
        {
            // Each read extracts into a fresh folder that is removed afterwards, whether the read
            // succeeds or fails.
            string tempDir = CreateTempUnzipDir();

            try
            {
                // The extracted STI path is only valid until the finally block deletes the folder,
                // so STIFileIO.Read must be done with it before it returns.
                STIFileIO.Read(
                    UnzipAndGetStiFile(fileName, tempDir), signalGenerator);
            }
            finally
            {
                try
                {
                    Directory.Delete(tempDir, true);
                }
                catch (Exception)
                {
                    // This can happen when the temporary folder/files cannot be deleted, due to an external process having a lock on one of them
                }
            }
        }

        /// <summary>
        /// This is a service call that reads the STZ file and makes a signal  set object
        /// </summary>
        /// <param name="fileName">Full path and name of the filename to read</param>
        /// <param name="signalDescriptionSet">Signal description set that would be populated by the contents of the file passed in</param>

        public static void Read(
            string fileName,
            ISignalDescriptionSet signalDescriptionSet)
        {
            string tempDir = CreateTempUnzipDir();

            try
            {
                STIFileIO.Read(
                    UnzipAndGetStiFile(fileName, tempDir), signalDescriptionSet);
            }
            finally
            {
                try
                {
                    Directory.Delete(tempDir, true);
                }
                catch (Exception)
                {
                    // This can happen when the temporary folder/files cannot be deleted, due to an external process having a lock on one of them
                }
            }
        }
     
        //Creates a directory with a unique file path in the Windows Temp folder
        private static string CreateTempUnzipDir()
        {
            string tempDir;
            string tempDirBase = Path.Combine(Path.GetTempPath(), "NI_StzUnzip");
            
            // Chose a directory which doesn't already exist
            do
            {
                tempDir = Path.Combine(tempDirBase, Guid.NewGuid().ToString());
            }
            while (Directory.Exists(tempDir));
            
            Directory.CreateDirectory(tempDir);
            return tempDir;
        }

        //Unzips stz file and looks for the first sti file in it
        private static string UnzipAndGetStiFile(string stzFileName, string unzipDirectory)
        {
            // Unzip file and keep only the sti files found in it
            List<string> fileNames = UnzipStzFile(stzFileName, unzipDirectory).FindAll(delegate(string x)
            {
                // The extension match ignores case, so ".STI" counts. Files with other extensions
                // are ignored rather than rejected.
                return string.Compare(Path.GetExtension(x), 
                    ".sti", true) == 0;
            });

            // More than one STI, or none at all, throws ArgumentException with the archive path in
            // the message.
            if (fileNames.Count > 1)
            {
                throw new ArgumentException(string.Format(
                    MultipleStzFilesInArchiveErrMsg, stzFileName));
            }

            if (fileNames.Count == 0)
            {
                throw new ArgumentException(string.Format(
                    NoStiFilesInArchiveErrMsg, stzFileName));
            }

            return fileNames.First();
        }

        /// <summary>
        /// Unzips the given stz file into the provided directory (which must already exist).
        /// In this archive there should only be one file, which is an STI file. Therefore
        /// in addition to returning the list of files it will also throw an exception if other 
        /// directories are found in STZ file being unarchived in this method.
        /// </summary>
        /// <param name="stzFilePath">Full path to the STZ file to unarchive.</param>
        /// <param name="unzipDirectory">The directory to unzip the file to.</param>
        /// <returns>A list of the names of all the files that were unzipped to the target directory.</returns>
        private static List<string> UnzipStzFile(string stzFilePath, string unzipDirectory)
        {
            try
            {
                // ExtractToDirectory throws if an entry would overwrite an existing file.
                // Extracting into a freshly created folder avoids that.
                ZipFile.ExtractToDirectory(stzFilePath, unzipDirectory);
            }
            catch (Exception e)
            {
                throw e;
            }

            // This should never happen since we control the zipping process, but just
            // in case..
            try
            {
                // Entries with folder paths create subfolders, and any subfolder is rejected here.
                // The message reports the path of the first one.
                string[] dirs = System.IO.Directory.GetDirectories(unzipDirectory);
                if (dirs.Any())
                {
                    throw new ArgumentException(string.Format(
                        DirsInStzFileErrMsg, dirs[0]));
                }

                // Returns full paths of top-level files only.
                return Directory.GetFiles(unzipDirectory).ToList<string>();
            }
            catch (Exception e)
            {
                throw e;
            }
        }

        //Zips up the specified directory.
        private static void ZipStzFile(string stzFilePath, string filesToZipDirectory)
        {
            try
            {
                // FileMode.Create overwrites an existing file at the target path.
                using (var stzStream = new FileStream(stzFilePath, FileMode.Create))
                {
                    ZipFile.CreateFromDirectory(filesToZipDirectory, stzStream);
                }
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }
}
