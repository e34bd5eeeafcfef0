// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): error information without an exception being thrown.
using System;

namespace ASAM.XIL.Interfaces.Testbench.Common.Error
{
    public interface IErrorInfo
    {
        ulong Code { get; }
        string CodeDescription { get; }
        Exception InnerException { get; }
        ulong VendorCode { get; }
        string VendorCodeDescription { get; }
    }
}
