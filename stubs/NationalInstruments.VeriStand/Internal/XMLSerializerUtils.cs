// Stand-in for NI's XML serialization helper: reads a versioned XML file, validated by its schema, upgrading old versions.
using System;

namespace NationalInstruments.VeriStand.Internal
{
    public class XMLSerializerUtils<T>
    {
        public bool DeserializeFrom(string filePath, string schemaPath, string versionElementName, VersionType[] versions, string[] transformFilePaths, out bool transformed, bool saveTransformed, out T result, out string mergeText)
        {
            throw new NotImplementedException();
        }
    }
}
