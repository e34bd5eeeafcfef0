// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the exception every testbench port error is reported with.
using System;

namespace ASAM.XIL.Interfaces.Testbench.Common.Error
{
    public abstract class TestbenchPortException : Exception
    {
        protected TestbenchPortException(Exception innerException, ulong code, string codeDescription, ulong vendorCode, string vendorCodeDescription)
            : base(codeDescription, innerException)
        {
            Code = code;
            CodeDescription = codeDescription;
            VendorCode = vendorCode;
            VendorCodeDescription = vendorCodeDescription;
        }

        public ulong Code { get; }
        public string CodeDescription { get; }
        public ulong VendorCode { get; }
        public string VendorCodeDescription { get; }
    }
}
