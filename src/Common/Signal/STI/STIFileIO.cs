using ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using System;
using System.IO;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI
{
    internal static class STIFileIO
    {
        /// <summary>
        /// Reads the specified STI file and fills the given SignalGenerator object.
        /// </summary>
        public static void Read(string filePath, ISignalGenerator sg)
        {
            // This is checked before the file is read, so a null target fails without touching the
            // file.
            if (sg == null)
            {
                throw new ArgumentNullException();
            }

            // Deserialize the _G.xml file
            var signalDescriptionFile = StiSerializer.Deserialize(filePath);

            // Convert the Object to the Asam.Model.Signal.SignalGenerator
            StiToAsam stiToAsam = new StiToAsam(signalDescriptionFile, Path.GetDirectoryName(filePath));

            // Fill the object
            stiToAsam.Convert(sg);
        }

        /// <summary>
        /// Reads the specified STI file and fills the given SignalDescriptionSet object.
        /// </summary>
        public static void Read(string filePath, ISignalDescriptionSet sds)
        {
            if (sds == null)
            {
                throw new ArgumentNullException();
            }

            // Deserialize the _G.xml file
            var signalDescriptionFile = StiSerializer.Deserialize(filePath);

            // Convert the Object to the Asam.Model.Signal.SignalDescriptionSet
            StiToAsam stiToAsam = new StiToAsam(signalDescriptionFile, Path.GetDirectoryName(filePath));

            // Fill the object
            stiToAsam.Convert(sds);
        }

        /// <summary>
        /// Saves the specified signal generator object to an STI _E.xml file.
        /// </summary>
        public static void Save(ISignalGenerator isg, string filePath)
        {
            // Resolving the full path first makes a bare file name such as "x_E.xml" yield the
            // current directory rather than an empty directory name.
            AsamToSti asamToSti = new AsamToSti(isg, Path.GetDirectoryName(Path.GetFullPath(filePath)));

            // Save SignalDescription
            StiSerializer.Serialize(asamToSti.SignalDescriptionFile, filePath);
        }

        /// <summary>
        /// Saves the specified signal description set to an STI _E.xml file.
        /// </summary>
        public static void Save(ISignalDescriptionSet sds, string filePath)
        {
            // The set is wrapped in a temporary generator so both Save overloads share one
            // serialization path. The generator is disposed once the file has been written or the
            // save throws.
            using (ELNELIOSignalGenerator signalGenerator = new ELNELIOSignalGenerator(null))
            {
                signalGenerator.SignalDescriptionSet = sds;

                STIFileIO.Save(signalGenerator, filePath);
            }
        }
    }
}
