// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): capturing enums.
namespace ASAM.XIL.Interfaces.Testbench.Common.Capturing.Enum
{
    public enum CaptureState
    {
        eCONFIGURED,
        eACTIVATED,
        eRUNNING,
        eFINISHED
    }

    public enum DurationUnit
    {
        eSECONDS,
        eTICKS
    }
}
