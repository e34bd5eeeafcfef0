// Stand-in for NI's file format version: the <Version Major Minor Fix Build> element of a versioned XML file.
using System.Xml.Serialization;

namespace NationalInstruments.VeriStand.Internal
{
    public class VersionType
    {
        [XmlAttribute]
        public int Major { get; set; }

        [XmlAttribute]
        public int Minor { get; set; }

        [XmlAttribute]
        public int Fix { get; set; }

        [XmlAttribute]
        public int Build { get; set; }

        internal System.Version ToVersion()
        {
            return new System.Version(Major, Minor, Fix, Build);
        }
    }
}
