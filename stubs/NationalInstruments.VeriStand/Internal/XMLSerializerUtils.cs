// Stand-in for NI's XML serialization helper: reads a versioned XML file (its version in the root's <Version Major Minor Fix Build>
// element), upgrades it with the transforms newer than its version, validates it against its schema (a file or a pack URI)
// and deserializes it.
using System;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;
using System.Xml.Serialization;
using System.Xml.Xsl;

namespace NationalInstruments.VeriStand.Internal
{
    public class XMLSerializerUtils<T>
    {
        public bool DeserializeFrom(string filePath, string schemaPath, string versionElementName, VersionType[] versions, string[] transformFilePaths, out bool transformed, bool saveTransformed, out T result, out string mergeText)
        {
            transformed = false;
            result = default(T);
            try
            {
                XDocument document = XDocument.Load(filePath);
                XElement versionElement = document.Root.Element(versionElementName) ?? throw new FormatException($"The element '{versionElementName}' is missing.");
                var fileVersion = new Version((int)versionElement.Attribute("Major"), (int)versionElement.Attribute("Minor"), (int)versionElement.Attribute("Fix"), (int)versionElement.Attribute("Build"));
                for (int i = 0; i < versions.Length; i++)
                {
                    if (versions[i].ToVersion() > fileVersion)
                    {
                        document = Transform(document, transformFilePaths[i]);
                        transformed = true;
                    }
                }
                if (transformed && saveTransformed)
                {
                    document.Save(filePath);
                }

                var schemas = new XmlSchemaSet();
                using (Stream schema = PackUri.Open(schemaPath))
                {
                    schemas.Add(null, XmlReader.Create(schema));
                }
                document.Validate(schemas, null, true);
                using (XmlReader reader = document.CreateReader())
                {
                    result = (T)new XmlSerializer(typeof(T)).Deserialize(reader);
                }
                mergeText = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                mergeText = e.Message;
                return false;
            }
        }

        private static XDocument Transform(XDocument document, string transformFilePath)
        {
            var transform = new XslCompiledTransform();
            using (Stream stream = PackUri.Open(transformFilePath))
            {
                transform.Load(XmlReader.Create(stream));
            }
            var transformedDocument = new XDocument();
            using (XmlWriter writer = transformedDocument.CreateWriter())
            {
                transform.Transform(document.CreateReader(), writer);
            }
            return transformedDocument;
        }
    }
}
