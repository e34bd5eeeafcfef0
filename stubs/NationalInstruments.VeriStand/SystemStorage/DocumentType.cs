// Stand-in for NI VeriStand's system storage: reads a VeriStand project file (*.nivsproj).
// Format: <Project><SystemDefinition>path of the system definition, relative to the project file</SystemDefinition>
// <Property Name="Gateway IP">address</Property> (optional, further <Property Name> elements alike)</Project>.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace NationalInstruments.VeriStand.SystemStorage
{
    public class DocumentType : IDisposable
    {
        public ItemType Item { get; private set; }

        internal string SystemDefinitionFilePath { get; private set; }

        public static string GetSystemDefinitionFilePath(string projectFilePath)
        {
            using (var document = new DocumentType())
            {
                return document.LoadProjectXMLFile(projectFilePath, out _, out _) ? document.SystemDefinitionFilePath : null;
            }
        }

        public bool LoadProjectXMLFile(string projectFilePath, out string errorMessage, out bool upgraded)
        {
            upgraded = false;
            try
            {
                XElement project = XDocument.Load(projectFilePath).Root;
                string directory = Path.GetDirectoryName(Path.GetFullPath(projectFilePath));
                SystemDefinitionFilePath = Path.GetFullPath(Path.Combine(directory, project.Element("SystemDefinition").Value.Trim()));
                Item = new ItemType(project.Elements("Property").ToDictionary(property => (string)property.Attribute("Name"), property => property.Value.Trim()));
                errorMessage = string.Empty;
                return true;
            }
            catch (Exception e)
            {
                errorMessage = e.Message;
                return false;
            }
        }

        public void Dispose()
        {
        }
    }

    public class ItemType
    {
        private readonly Dictionary<string, string> _properties;

        internal ItemType(Dictionary<string, string> properties)
        {
            _properties = properties;
        }

        public bool GetStringProperty(string name, out string value)
        {
            return _properties.TryGetValue(name, out value);
        }
    }
}
