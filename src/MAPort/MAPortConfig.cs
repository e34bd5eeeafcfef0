using ASAM.XIL.Interfaces.Testbench.MAPort;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.MAPort
{
	/// <summary>
	/// Class MAPortConfig implements an IMAPortConfig
	/// </summary>
	public class MAPortConfig : PortConfig, IMAPortConfig
	{
		/// <summary>
		/// Path of the model file, stored without any validation.
		/// </summary>
		public string ModelFile { get; set; }
	}
}
