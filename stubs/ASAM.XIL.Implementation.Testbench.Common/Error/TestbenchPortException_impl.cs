// Stand-in for ASAM's common implementation (ASAM.XIL.Implementation.Testbench.Common): the concrete testbench port exception.
using System;
using ASAM.XIL.Interfaces.Testbench.Common.Error;

namespace ASAM.XIL.Implementation.Testbench.Common.Error
{
    public class TestbenchPortException_impl : TestbenchPortException
    {
        public TestbenchPortException_impl(Exception innerException, ulong code, string codeDescription, ulong vendorCode, string vendorCodeDescription)
            : base(innerException, code, codeDescription, vendorCode, vendorCodeDescription)
        {
        }
    }
}
