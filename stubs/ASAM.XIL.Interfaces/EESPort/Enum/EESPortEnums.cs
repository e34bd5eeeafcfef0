// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): electrical error simulation port enums.
namespace ASAM.XIL.Interfaces.Testbench.EESPort.Enum
{
    public enum EESPortState
    {
        Invalid,
        Initialized,
        Downloaded,
        Activated
    }

    public enum ErrorCategory
    {
        INTERRUPT,
        INTERRUPT_AT_POSITION,
        SHORT_CIRCUIT_GROUND,
        SHORT_CIRCUIT_UBATT,
        SHORT_CIRCUIT_POTENTIAL,
        PIN_2_PIN,
        MULTI_SHORT_CIRCUIT_GROUND,
        MULTI_SHORT_CIRCUIT_UBATT,
        MULTI_SHORT_CIRCUIT_POTENTIAL,
        MULTI_PIN_2_PIN,
        INTERCHANGED
    }

    public enum ErrorType
    {
        SIMPLE,
        SIMPLE_RESISTOR,
        DYNAMIC,
        DYNAMIC_RESISTOR,
        DYNAMIC_LOOSE_CONTACT,
        DYNAMIC_LOOSE_CONTACT_RESISTOR
    }

    public enum LoadType
    {
        eWITH_LOAD,
        eWITHOUT_LOAD
    }

    public enum TriggerType
    {
        MANUAL,
        SOFTWARE,
        HARDWARE
    }
}
