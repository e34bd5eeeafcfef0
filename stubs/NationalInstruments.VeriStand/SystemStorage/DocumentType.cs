// Stand-in for NI VeriStand's system storage: the project document and its properties.
using System;

namespace NationalInstruments.VeriStand.SystemStorage
{
    public class DocumentType : IDisposable
    {
        public ItemType Item { get; }

        public static string GetSystemDefinitionFilePath(string projectFilePath)
        {
            throw new NotImplementedException();
        }

        public bool LoadProjectXMLFile(string projectFilePath, out string errorMessage, out bool upgraded)
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }

    public class ItemType
    {
        public bool GetStringProperty(string name, out string value)
        {
            throw new NotImplementedException();
        }
    }
}
