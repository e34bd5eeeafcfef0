// Stand-in for NI's file format version.
namespace NationalInstruments.VeriStand.Internal
{
    public class VersionType
    {
        public int Major { get; set; }

        public int Minor { get; set; }

        public int Fix { get; set; }

        public int Build { get; set; }
    }
}
