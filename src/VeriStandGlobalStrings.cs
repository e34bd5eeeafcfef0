/*
 * Keeps fixed identifier strings from the sdf format as compile-time constants. The values use two
 * textual layouts: lowercase with five hyphenated groups, and uppercase with four groups. Matching
 * one against text therefore depends on case and on which layout the entry uses.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    /// <summary>
    /// Guids and size values from sdf format for alias list section
    /// </summary>
    internal static class VeriStandGlobalStrings
    {
        public const string SdfFileId = "3a41ca74-36ec-4aff-9219-9d05c8f91208";
        /// <summary>
        /// Uppercase entries use an 8-4-4-16 grouping rather than the standard 8-4-4-4-12 form, so
        /// Guid.Parse would reject them with a FormatException.
        /// </summary>
        public const string TargetsId = "775504BB-1485-13A6-56755DBF2C326980";
        public const string ParameterGuid = "03D3B9A5-1485-13A6-56C6D6209A7E7998";
        public const string ParameterSectionGuid = "03D3BB0C-1485-13A6-56E10CEFF755E7D3";
        public const string AliasSectionGuid = "e11f4519-09e6-4fb0-99df-2967c4313d67";
        public const string AliasGuid = "2c11e122-dad9-44da-989c-a66ff203fa31";
        public const string ThermocoupleScaleGuid = "cd329ab1-5480-6550-968d-1c9a5df7106c";
        public const string PolynomialScaleGuid = "efc327ee-9f55-5043-0433-babd68e52172";
        public const string LookupTableScaleGuid = "2e37de6d-be56-3367-4bd8-c77a6ea39ffa";
        public const string AlarmGuid = "03D3B791-1485-13A6-56D2B019287A4256";
        public const string SystemChannelGuid = "03D3B762-1485-13A6-56F0D6D728909E23";
        public const string UserChannelGuid = "03D3B6C6-1485-13A6-56609EA3AE19E356";
        public const string ModelCommandGuid = "03D3BABE-1485-13A6-56C34B877844B2C1";
        public const string TimeStepDurationGuid = "8e7cc8ad-0a9f-4b63-b5f0-59c025358253";
    }
}
