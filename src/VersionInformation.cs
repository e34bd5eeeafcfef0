/*
 * Holds the major version number as a compile-time string constant.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    internal static class VersionInformation
    {
        public const string MajorString = "2.1";
    }
}
