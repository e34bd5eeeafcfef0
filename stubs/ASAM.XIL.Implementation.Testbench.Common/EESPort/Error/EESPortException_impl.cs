// Stand-in for ASAM's common implementation (ASAM.XIL.Implementation.Testbench.Common): electrical error simulation port exceptions and their codes.
using System;
using ASAM.XIL.Implementation.Testbench.Common.Error;

namespace ASAM.XIL.Implementation.Testbench.EESPort.Error
{
    public enum EESPortErrorCode : ulong
    {
        eEES_ARRAY_LENGTH_NOTEQUAL = 7001,
        eEES_ERROR_ALREADY_EXISTS = 7002,
        eEES_ERRORSET_ALREADY_EXISTS = 7003,
        eEES_TIMEOUT_OCCURED = 7004,
        eEES_HARDWARE_NOT_ACCESSIBLE = 7005
    }

    public class EESPortException_impl : TestbenchPortException_impl
    {
        public EESPortException_impl(Exception innerException, ulong code, string codeDescription, ulong vendorCode, string vendorCodeDescription)
            : base(innerException, code, codeDescription, vendorCode, vendorCodeDescription)
        {
        }
    }
}
