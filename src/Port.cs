/*
 * Base XIL port that keeps a name and offers a helper to close active VeriStand projects on
 * request; Disconnect and Dispose are virtual so subclasses supply them.
 */
using System;
using ASAM.XIL.Interfaces.Testbench;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;

namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    public class Port : IPort, IDisposable
    {
        public string Name { get; set; }

        public virtual void Disconnect()
        {
            throw new NotImplementedException();
        }

        public virtual void Dispose()
        {
            throw new NotImplementedException();
        }

        public void UndeployVeriStandProjectIfNeeded(bool shouldUndeploy)
        {
            if (!shouldUndeploy)
            {
                return;
            }

            // A failure from closing the projects is turned into a testbench port exception
            // carrying the same error code and message.
            var error = ELNELIOProjectUtils.CloseActiveProjects();

            if (error.IsError)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, null, error.Code, error.Message);
            }
        }
    }
}
