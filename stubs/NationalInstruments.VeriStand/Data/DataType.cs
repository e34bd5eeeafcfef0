// Stand-in for NI VeriStand's data types of sequence values.
namespace NationalInstruments.VeriStand.Data
{
    public enum DataType
    {
        AnySupportedElement,
        Boolean,
        Double,
        I32,
        I64,
        U32,
        U64,
        Array
    }
}
