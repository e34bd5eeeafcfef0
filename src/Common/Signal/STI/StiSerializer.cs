using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ASAM.XIL.Implementation.VeriStand.TestBench.Properties;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI
{
    /// <summary>
    /// Class for loading and storing STI (signal description files)
    /// </summary>
    internal class StiSerializer
    {
        /// <summary>
        /// ASAM XIL 2.0 signal decription file namespace
        /// </summary>
        public const string TargetNamespaceASAM2 = "http://www.asam.net/XIL/Signal/2.0";
        private static XmlSchemaSet schemas = null;
        /// <summary>
        /// Created once and reused for all serialize and deserialize calls.
        /// </summary>
        private static XmlSerializer serializer = new XmlSerializer(typeof(SignalDescriptionFile));
        /// <summary>
        /// gets the xml schema set for the supported STI file. Currently this is the set for the asam signal 2.0 STI
        /// </summary>
        public static XmlSchemaSet SchemaSet 
        {
            get
            {
                // The schema set is built on first access and then shared by every call.
                if (schemas == null)
                {
                    // Create the Schema Reader for schema loading
                    string sdfs = Resources.SignalDescriptionFormat;

                    schemas = new XmlSchemaSet();
                    using (StringReader sr = new StringReader(sdfs))
                    {
                        schemas.Add(TargetNamespaceASAM2, XmlReader.Create(sr));
                    }
                }

                return schemas;
            }
        }

        #region Serialize serializiation methods to files. They require STI schema
        /// <summary>
        /// Serialization of XIL Framework Data to file. 
        /// The input model is validated against a schema before serialization. 
        /// </summary>
        /// <param name="sdf">XIL Entity Model to be serialized</param>
        /// <param name="filePath">Path of serialized file</param>
        /// <exception cref="STIFileException">If serialized file was invalidated against xml scheme</exception>
        public static void Serialize(SignalDescriptionFile sdf, string filePath)
        {
            // Convert sdf to string and validate it
            String sxml = SerializeToString(sdf);
            String serializationError = string.Empty;
            bool schemaValidates = ValidateInMemory(sxml, ref serializationError);

            // The file is written only when the serialized model validates, so an invalid model
            // never reaches disk.
            if (!schemaValidates)
            {
                throw new NationalInstruments.VeriStand.STIFileException(serializationError);
            }

            try
            {
                File.WriteAllText(filePath, sxml);
            }
            catch (Exception e)
            {
                // Any write failure is rethrown as STIFileException carrying only the original
                // message.
                throw new NationalInstruments.VeriStand.STIFileException(e.Message);
            }
        }
        #endregion

        #region SerializeToString serializiation methods

        /// <summary>
        /// Serializes <see cref="value">SignalDescriptionFile(sdf)</see> into a string
        /// </summary>
        /// <param name="value">SignalDescription entities to print</param>
        /// <returns>The serialized string</returns>
        public static string SerializeToString(SignalDescriptionFile value)
        {
            if (value == null) return null;

            XmlWriterSettings settings = new XmlWriterSettings();
            // No byte order mark, so the decoded string starts directly with the XML declaration;
            // unencodable characters throw instead of being silently replaced.
            settings.Encoding = new UTF8Encoding(false, true);
            settings.Indent = true;
            settings.IndentChars = "    ";
            settings.OmitXmlDeclaration = false;

            using (MemoryStream ms = new MemoryStream())
            {
                using (XmlWriter xw = XmlWriter.Create(ms, settings))
                {
                    serializer.Serialize(xw, value);
                }

                // Runs after the writer is disposed, so all buffered output is flushed into the
                // stream before it is read.
                return Encoding.UTF8.GetString(ms.ToArray());
            }
        }
        #endregion

        #region The validation methods
        /// <summary>
        /// Validates an Xml string against a given schema
        /// </summary>
        /// <param name="sxml">XML String to validate</param>
        /// <param name="errorMessage">Error message returned during validation</param>
        /// <returns>true if validation success</returns>
        public static bool ValidateInMemory(String sxml, ref String errorMessage)
        {
            // Create the XmlDocument
            XmlDocument sxmlXmlDocument = new XmlDocument();

            // Add the schema to Schema list
            sxmlXmlDocument.Schemas.Add(SchemaSet);
            try
            {
                // Load the XmlDocument with the XML
                sxmlXmlDocument.LoadXml(sxml);
            }
            catch (XmlException e)
            {
                // Malformed XML fails here, before any schema check.
                errorMessage = e.Message;
                return false;
            }

            // With a null handler, the first schema violation throws XmlSchemaValidationException
            // instead of being reported through a callback.
            try
            {
                // Validate the document
                sxmlXmlDocument.Validate(null);
                return true;
            }
            catch (XmlSchemaValidationException e)
            {
                // Schema violations keep the full exception text, other failures only the message.
                errorMessage = e.ToString();
            }
            catch (Exception e)
            {
                System.Console.Write(e.Message);
                errorMessage = e.Message;
            }

            return false;
        }

        #endregion The validation methods

        #region Deserialize serialization methods.

        public static SignalDescriptionFile Deserialize(String filePath)
        {
            // Create a Stream to be used as an input source by the XML reader.
            // UTF8 Encoding is used because it ensures that the XML output can be read back without error.

            XmlReaderSettings rSettings = new XmlReaderSettings();
            // Warnings are reported to ValidationCallBack, which makes them fatal.
            rSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
            // Enforces the schema's key, keyref and unique constraints while reading.
            rSettings.ValidationFlags |= XmlSchemaValidationFlags.ProcessIdentityConstraints;
            rSettings.ValidationEventHandler += new ValidationEventHandler(ValidationCallBack);
            rSettings.ValidationType = ValidationType.Schema;
            rSettings.Schemas.Add(SchemaSet);
            // Closing the XmlReader also closes the StreamReader.
            rSettings.CloseInput = true;
            rSettings.CheckCharacters = true;

            SignalDescriptionFile signalDescriptionFile;

            // Reads the file as UTF-8 unless a byte order mark says otherwise.
            using (StreamReader sr = new StreamReader(filePath, Encoding.UTF8))
            {
                using (XmlReader xr = XmlReader.Create(sr, rSettings))
                {
                    signalDescriptionFile = (SignalDescriptionFile)serializer.Deserialize(xr);
                    xr.Close();
                }
            }

            return signalDescriptionFile;
        }

        private static void ValidationCallBack(object sender, ValidationEventArgs args)
        {
            // throws the exception again to notify the user
            throw new NationalInstruments.VeriStand.STIFileException("Parsing error at:" + sender.ToString() + " " + args.Message);
        }
        #endregion
    }
}
