/*
 * Holds a read-only error record for the testbench error interface. It pairs a standard code and
 * description with a vendor code and description, plus an optional inner exception, and all five
 * are fixed at construction.
 */
using System;
using ASAM.XIL.Interfaces.Testbench.Common.Error;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error
{
    internal class ELNELIOErrorInfo : IErrorInfo
    {
        /// <summary>
        /// Each argument is stored exactly as given, with no checks, so null strings or a null
        /// exception are kept as null.
        /// </summary>
        public ELNELIOErrorInfo(ulong code, string codeDescription, Exception innerException, ulong vendorCode, string vendorDescription)
        {
            Code                    = code;
            CodeDescription         = codeDescription;
            InnerException          = innerException;
            VendorCode              = vendorCode;
            VendorCodeDescription   = vendorDescription;
        }

        public ulong     Code                   { get; }
        public string    CodeDescription        { get; }
        public Exception InnerException         { get; }
        public ulong     VendorCode             { get; }
        public string    VendorCodeDescription  { get; }
    }
}
