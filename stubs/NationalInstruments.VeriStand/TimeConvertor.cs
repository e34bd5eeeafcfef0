// Stand-in for NI's time conversion: LabVIEW timestamps (seconds since 1904-01-01 UTC) to Unix seconds and back.
namespace NationalInstruments.VeriStand
{
    public static class TimeConvertor
    {
        private const double SecondsFrom1904To1970 = 2082844800.0;

        public static double LabVIEWTimestampToUnixTimestamp(double labVIEWTimestamp)
        {
            return labVIEWTimestamp - SecondsFrom1904To1970;
        }

        public static double UnixTimestampToLabVIEWTimestamp(double unixTimestamp)
        {
            return unixTimestamp + SecondsFrom1904To1970;
        }
    }
}
