using System;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.IO;
using ASAM.XIL.Implementation.VeriStand.TestBench.ELNELIOPortConfiguration;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;
using ASAM.XIL.Interfaces.Testbench.EESPort;
using static ASAM.XIL.Implementation.Testbench.Common.Error.TestbenchPortExceptionFactory;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort
{
	/// <summary>
	/// Class NIVSEESConfigurationFileReader
	/// </summary>
	internal class NIVSEESConfigurationFileReader : IEESConfigurationFileReader
	{
		#region Fields

		/// <summary>
		/// FileName of the currently loaded vector signals.
		/// </summary>
		private string fileName;

		#endregion

		#region Constructor

		/// <summary>
		/// Initializes a new instance of the NIVSEESConfigurationFileReader class.
		/// </summary>
		/// <param name="fileName">
		/// Filename of the to be loaded vector signals or error reactions.
		/// </param>
		internal NIVSEESConfigurationFileReader(string fileName)
		{
			// Goes through the property so the constructor gets the same null check and validation
			// as any later assignment.
			FileName = fileName;
		}

		#endregion

		#region IDocumentManager Interface

		/// <inheritdoc/>
		public string FileName
		{
			get
			{
				return this.fileName;
			}

			set
			{
				if (value == null)
				{
					throw Create_eCOMMON_ARGUMENT_NULL("FileName");
				}

				// Any validation failure becomes a file access error naming the rejected value,
				// and the stored name is left unchanged.
				try
				{
					ELNELIOUtilities.ValidateFileName(value);
				}
				catch (Exception e)
				{
					throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_FILE_ACCESS_ERROR(e, value);
				}

				this.fileName = value;
			}
		}

		#endregion

		#region IEESConfigurationFileReader Interface

		/// <inheritdoc/>
		public void Load(IErrorConfiguration errorConfiguration)
		{
			// Specific exceptions map to their own errors, and every other failure is wrapped as a
			// generic one carrying the cause.
			try
			{
				EESFileIO.Load(FileName, errorConfiguration);
			}
			catch (ArgumentNullException)
			{
				throw Create_eCOMMON_ARGUMENT_NULL("error configuration");
			}
			catch (System.IO.FileNotFoundException)
			{
				throw Create_eCOMMON_FILE_NOT_FOUND(this.fileName);
			}
			catch (Exception e)
			{
				throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(e);
			}
		}

		#endregion
	}
}
