/*
 * Configuration for an EES port that adds nothing to PortConfig beyond declaring the
 * IEESPortConfig interface.
 */
using ASAM.XIL.Interfaces.Testbench.EESPort;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort
{
    class NIVSEESPortConfig : PortConfig, IEESPortConfig
    {
        #region Constructors

        /// <summary>
        /// Class constructor
        /// </summary>
        public NIVSEESPortConfig() : base()
        {
        }
        #endregion
    }
}
