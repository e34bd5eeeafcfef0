/*
 * Builds MAPort instances: CreateMAPort makes a port and sets its name, and if the name is
 * rejected it disposes the port and rethrows. Breakpoint creation is not supported.
 */
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using ASAM.XIL.Interfaces.Testbench.MAPort.Enum;
using System;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.MAPort
{
	/// <summary>
	/// Class MAPortFactory
	/// </summary>
	public class MAPortFactory : IMAPortFactory
	{
		internal MAPortFactory()
		{ }

		/// <inheritdoc/>
		public int CreateMAPortBreakpoint(IWatcher watcher, BreakpointAction action)
		{
			throw new NotSupportedException();
		}

		/// <inheritdoc/>
		public IMAPort CreateMAPort(string name)
		{
			NIVSMAPort maPort = new NIVSMAPort();
			try
			{
				maPort.Name = name;
			}
			catch
			{
				// The new port is still disconnected here, so its Dispose state check passes.
				maPort.Dispose();
				maPort = null;
				throw;
			}

			return maPort;
		}
	}
}
