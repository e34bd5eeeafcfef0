using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.Error;
using ASAM.XIL.Interfaces.Testbench.EESPort;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort
{
    /// <summary>
    /// This class is used to create an EESPort and related objects
    /// </summary>
    internal class NIVSEESPortFactory : IEESPortFactory
    {
        #region IEESPortFactory

        /// <inheritdoc />
        public IErrorConfiguration CreateErrorConfiguration(string name)
        {
            // Each call returns a new instance, and the name is passed through unchanged.
            return new ELNELIOErrorConfiguration(name);
        }

        /// <inheritdoc />
        public IEESPort CreateEESPort(string name)
        {
            // Each call builds a separate port, so two calls with the same name give two
            // independent ports.
            return new NIVSEESPort(name);
        }

        #endregion IEESPortFactory

    }
}
