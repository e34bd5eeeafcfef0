// Stand-in for NI's USI (file I/O) library: open modes and channel data types.
namespace NI.USI
{
    public enum tUsiOpenMode
    {
        cUsiOpenMode_Read,
        USI_FILE_NEW_READ_WRITE
    }

    public enum tUsiType
    {
        USI_DOUBLE,
        USI_INT32,
        UsiTypeUnsignedInt
    }
}
