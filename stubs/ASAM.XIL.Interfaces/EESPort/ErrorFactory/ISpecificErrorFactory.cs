// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): factories that turn an error category into simple or dynamic errors.
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder;

namespace ASAM.XIL.Interfaces.Testbench.EESPort.ErrorFactory
{
    public interface ISpecificErrorFactory
    {
        ISimpleErrorBuilder AsSimple();
        IDynamicErrorBuilder AsDynamic(long duration);
    }

    public interface ISpecificErrorFactory2
    {
        IBaseErrorBuilder AsSimple();
        IDynamicErrorBuilder2 AsDynamic(long duration);
    }
}
