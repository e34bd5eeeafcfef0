using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.MetaInfo;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.TargetScript;
using ASAM.XIL.Implementation.VeriStand.TestBench.ELNELIOPortConfiguration;
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.MetaInfo;
using ASAM.XIL.Interfaces.Testbench.Common.MetaInfo.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.TargetScript;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using ASAM.XIL.Interfaces.Testbench.MAPort.Enum;
using NationalInstruments.VeriStand;
using System;
using System.Collections.Generic;
using System.Linq;
using static ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error.ELNELIOTestBenchPortExceptionFactory;
using static ASAM.XIL.Implementation.VeriStand.TestBench.Tools.DataTypeConvertor;
using static ASAM.XIL.Implementation.VeriStand.TestBench.Tools.ELNELIOProjectUtils;
using static ASAM.XIL.Interfaces.Testbench.MAPort.Enum.MAPortState;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.MAPort
{
	/// <summary>
	///Class NIVSMAPort provides all functions that are belonging to the ASAM MAPort
	/// </summary>
	internal class NIVSMAPort : Port, IMAPort
	{
		#region private constants

		/// <summary>
		/// Error message for wrong MAPort config inputs
		/// </summary>
		private const string InputParamMAPortConfig = "Input parameter 'config' should be of type MAPortConfig.";
		/// <summary>
		/// Name of the default vendor specific time channel
		/// </summary>
		private const string AbsoluteTime = "Absolute Time";
		/// <summary>
		/// String constant representing 'Targets'
		/// </summary>
		private const string Targets = "Targets";
		/// <summary>
		/// String constant representing 'System Channels'
		/// </summary>
		private const string SystemChannels = "System Channels";
		/// <summary>
		/// Message text to provide further information in case the default time channel was not found
		/// </summary>
		private const string TimeChannelNotFound = "Time channel 'Absolute Time' not found";
		/// <summary>
		/// Error code reported when the port configuration is invalid
		/// </summary>
		private const ErrorCode ConfigurationInvalidErrorCode = (ErrorCode)(-307650);
		#endregion

		#region private fields

		/// <summary>
		/// Stores the specific path to the default vendor time channel
		/// </summary>
		private string _timeChannelPath;

		/// <summary>
		/// Here the indirect list of all available TaskInfos is stored as a list 
		/// </summary>
		private readonly IList<ITaskInfo> _taskInfos = new List<ITaskInfo>();

		/// <summary>
		/// State of MAPort
		/// </summary>
		private MAPortState _maportState = MAPortState.eDISCONNECTED;

		#endregion

		#region constructor / destructor
		/// <summary>
		/// Sets up all basic objects of the class and catches potential exceptions.
		/// </summary>
		public NIVSMAPort()
		{
			// The manager exists only between a successful Configure and Disconnect. The state
			// checks keep members from reaching it while it is null.
			GatewayBindingManager = null;
		}

		#endregion

		#region IMAPort Members

		#region Properties

		/// <inheritdoc/>
		public SimultaneousLevel SimultaneousLevel
		{
			get { throw new NotSupportedException(); }
		}

		/// <inheritdoc/>
		public IMAPortBreakpoint Breakpoint
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

		/// <inheritdoc/>
		public double SimulationStepSize
		{
			get { throw new NotSupportedException(); }
		}

		/// <inheritdoc/>
		public IMAPortConfig Configuration { get; private set; }

		/// <inheritdoc/>
		public double DAQClock
		{
			get
			{
				// Reads the first target's absolute time channel, counted in seconds since 1904.
				// It converts the value to Unix seconds by subtracting the 2,082,844,800 s between
				// the two epochs, which span 66 years including 17 leap days. For example, a
				// channel value of 2,082,844,860 returns 60.
				CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

				// search for childnode "Absolut Time"
				if (_timeChannelPath == null)
				{
					// prepend gateway /Targets
					string targetName = GatewayBindingManager.GetAllControllerNames()[0];
					// The path is built once and cached until Disconnect.
					// GetAllControllerNames()[0] throws if the system definition holds no target.
					string[] path = { Targets, targetName, SystemChannels, AbsoluteTime };

					_timeChannelPath = StringArrayToNodePathUtils.PathArrayToString(path);
				}

				if (_timeChannelPath == null)
				{
					TestbenchPortException fileError = TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
					throw new TestbenchPortException_impl(null, fileError.Code, TimeChannelNotFound, fileError.VendorCode, fileError.VendorCodeDescription);
				}

				// This goes through IsReadable, so an unknown channel surfaces as a
				// variable-not-found error rather than a read error.
				if (!IsReadable(_timeChannelPath))
				{
					/* there is a time channel, but it could not be read for some reason.
					 * That's does not make any sense, because its value should be easily readable.
					 * This could be an influence from another application. So it should not be the case, that
					 * the DAQClock cannot be read. */
					throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
				}

				// time delta since 01.01.1904, from where the Labview clock gets its timestamp
				DateTime labViewClock = new DateTime(1904, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				// time delta since 01.01.1970, where the unix time gets its timestamp
				DateTime unixTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

				// get the time from the time channel
				double value = GatewayBindingManager.GetChannelValueAsDouble(_timeChannelPath);

				// add the value to the labview clock
				labViewClock = labViewClock.AddSeconds(value);

				// calculate the time delta between the new time and the unix time
				TimeSpan timeDelta = labViewClock - unixTime;

				// return the time in seconds
				return timeDelta.TotalSeconds;
			}
		}

		/// <inheritdoc/>
		public MAPortState State
		{
		 get { return _maportState; }
		}

		/// <inheritdoc/>
		public IList<ITaskInfo> TaskInfos
		{
			get	{
				// Returns the live list, which only LoadConfiguration fills and Disconnect clears.
				// It is empty if Configure ran with a configuration built elsewhere.
				CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);
				return _taskInfos;
			}
		}

		/// <inheritdoc/>
		public IList<string> TaskNames
		{
			get{
				CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);
				return TaskInfos.Select(x => x.Name).ToList();
			}
		}

		/// <inheritdoc/>
		public IList<string> VariableNames
		{
			get
			{
				CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

				// Comes from the gateway on each call, not from the channel cache.
				return GatewayBindingManager.GetChannelList();
			}
		}

		/// <summary>
		/// Binding to the gateway that hosts the deployed project
		/// </summary>
		internal GatewayBindingManager GatewayBindingManager { get; private set; }
		#endregion

		/// <inheritdoc/>
		public void WaitForBreakpoint(double timeout)
		{
			throw new NotSupportedException();
		}

		/// <inheritdoc/>
		public ITargetScript CreateTargetScript()
		{
			// Unlike the other members, this one is also allowed while paused.
			CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_PAUSED, eSIMULATION_RUNNING);

			return new ELNELIOTargetScript(GatewayBindingManager);
		}

		/// <inheritdoc/>
		public void DownloadParameterSets(IList<string> filepaths)
		{
			throw new NotSupportedException();
		}

		/// <inheritdoc/>
		public IList<string> CheckVariableNames(IList<string> variableNames)
		{
			throw new NotSupportedException();
		}

		/// <inheritdoc/>
		public IList<IBaseValue> ReadSimultaneously(IList<string> variableNames, string taskName)
		{
			throw new NotSupportedException();
		}

		/// <inheritdoc/>
		public void WriteSimultaneously(IList<string> variableNames, IList<IBaseValue> values, string taskName)
		{
			throw new NotSupportedException();
		}

		/// <inheritdoc/>
		public void PauseSimulation()
		{
			throw new NotSupportedException();
		}

		/// <inheritdoc/>
		public void Configure(IMAPortConfig config, bool forceConfig)
		{
			// Allowed only from eDISCONNECTED. The port's fields are assigned only after every
			// step succeeds, so any failure leaves the port disconnected with no manager.
			CheckMAPortState(eDISCONNECTED);

			VeriStandConfiguration vsconfig = config.VendorSpecificConfiguration as VeriStandConfiguration;

			if (vsconfig == null)
			{
				throw Create_eCOMMON_PORT_CONFIGURATION_FAILED(ConfigurationInvalidErrorCode, InputParamMAPortConfig);
			}
			TryStartVeriStand();


			// force configuration: uninstall all other projects, if there is another project deployed currently
			Error deployError;
			// Runs before RunProject, and a failure here aborts configuration before anything is
			// deployed.
			if (forceConfig)
			{
				deployError = Tools.ELNELIOProjectUtils.CloseActiveProjects();
				if (deployError.IsError)
				{
					throw Create_eCOMMON_PORT_CONFIGURATION_FAILED(deployError.Code, string.Empty);
				}
			}

			// The flags combine, so enabling both options shows the workspace and the UI manager
			// together.
			UIMode mode = UIMode.EShowNone;
			if (vsconfig.ShowWorkspace)
			{
				mode |= UIMode.EShowWorkspace;
			}

			if (vsconfig.ShowVeriStandScreen)
			{
				mode |= UIMode.EShowUIManager;
			}

			// run project
			deployError = RunProject(vsconfig.ProjectFilePath, mode);
			
			if (deployError.IsError)
			{
				throw Create_eCOMMON_PORT_CONFIGURATION_FAILED(deployError.Code, deployError.ResolvedErrorMessage);
			}


			GatewayBindingManager manager = null;
			MAPortState state;
			try
			{
				string gatewayIp = GetGatewayIpAddress(vsconfig.ProjectFilePath);
				manager = new GatewayBindingManager(gatewayIp, vsconfig);
				double[] modelStates = manager.GetModelsState();

				// No status channels counts as stopped. All zeros map to running, and values drawn
				// only from {1, 3, 4} map to stopped. Any mix, such as {0, 1}, is rejected.
				if (modelStates.Length == 0)
				{
					state = MAPortState.eSIMULATION_STOPPED;
				}
				else if (modelStates.All(t => t == 0))
				{
					state = MAPortState.eSIMULATION_RUNNING;
				}
				else if (modelStates.All(t => t == 1 || t == 4 || t == 3))
				{
					state = MAPortState.eSIMULATION_STOPPED;
				}
				else
				{
					throw Create_eCOMMON_PORT_CONFIGURATION_FAILED(ConfigurationInvalidErrorCode, InputParamMAPortConfig);
				}
			}
			catch (Exception ex)
			{
				// Every failure in the try block, including the rejection above, is passed through
				// Create_eCOMMON_PORT_CONFIGURATION_FAILED(ex).
				if (manager != null)
				{
					manager.Dispose();
				}

				throw Create_eCOMMON_PORT_CONFIGURATION_FAILED(ex);
			}

			GatewayBindingManager = manager;
			_maportState = state;
			Configuration = config;
		}

		/// <inheritdoc/>
		public ICapture CreateCapture(string taskName)
		{
			CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

			// Only names from TaskNames are accepted, so the suffix parse below sees only names
			// that LoadConfiguration produced.
			if (!TaskNames.Contains(taskName))
			{
				//invalid task name -> exc
				throw TestbenchPortExceptionFactory.Create_eCOMMON_COULD_NOT_SET_TASK_NAME();
			}

			ELNELIOCapture capture = null;

			try
			{
				double rate = Convert.ToDouble(taskName.Substring(VeriStandConfiguration.TaskNamePrefix.Length)); //strip task to int (e.g. task1000 --> 1000 Hz)

				capture = new ELNELIOCapture(this, GatewayBindingManager, taskName, rate);
				return capture;
			}
			catch (Exception e)
			{
				if (capture != null)
				{
					capture.Dispose();
				}

				TestbenchPortException ex = TestbenchPortExceptionFactory.Create_eCOMMON_COULD_NOT_CREATE_CAPTURE();
				throw new TestbenchPortException_impl(e, ex.Code, ex.CodeDescription, ex.VendorCode, ex.VendorCodeDescription);
			}
		}

		/// <inheritdoc/>
		public ISignalGenerator CreateSignalGenerator()
		{
			CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

			return new ELNELIOSignalGenerator(GatewayBindingManager);
		}

		/// <inheritdoc/>
		public DataType GetDataType(string variableName)
		{
			CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

			DataType dataType = default(DataType);
			try
			{
				// ChannelNotFoundException maps to variable-not-found, and any other failure maps
				// to this method's own error. The variable accessors below use the same split.
				dataType = GatewayBindingManager.GetChannelDataType(variableName);
			}
			catch (ChannelNotFoundException e)
			{
				throw Create_eCOMMON_VARIABLE_NOT_FOUND(e, variableName);
			}
			catch (Exception e)
			{
				throw Create_eMA_COULD_NOT_GET_DATA_TYPE(e, variableName);
			}

			return dataType;
		}

		/// <inheritdoc/>
		public IMAPortVariableInfo GetVariableInfo(string variableName)
		{
			CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

			try
			{
				return GatewayBindingManager.GetChannelData(variableName);
			}
			catch (ChannelNotFoundException e)
			{
				throw Create_eCOMMON_VARIABLE_NOT_FOUND(e, variableName);
			}
			catch (Exception e)
			{
				throw Create_eCOMMON_OTHER_FAIL(e, variableName);
			}
		}

		/// <inheritdoc/>
		public bool IsReadable(string variableName)
		{
			CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

			try
			{
				return GatewayBindingManager.GetChannelData(variableName).IsReadable(_maportState);
			}
			catch (ChannelNotFoundException e)
			{
				throw Create_eCOMMON_VARIABLE_NOT_FOUND(e, variableName);
			}
			catch (Exception e)
			{
				throw Create_eCOMMON_OTHER_FAIL(e, e.Message);
			}
		}

		/// <inheritdoc/>
		public bool IsWritable(string variableName)
		{
			CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

			try
			{
				return GatewayBindingManager.GetChannelData(variableName).IsWriteable(_maportState);
			}
			catch (ChannelNotFoundException e)
			{
				throw Create_eCOMMON_VARIABLE_NOT_FOUND(e, variableName);
			}
			catch (Exception e)
			{
				throw Create_eCOMMON_OTHER_FAIL(e, variableName);
			}
		}
	
		/// <inheritdoc/>
		public IMAPortConfig LoadConfiguration(string filepath)
		{
			// There is no state check, so this may run in any state and replaces both
			// Configuration and the task list.
			if (filepath == null)
			{
				throw new ArgumentNullException("filepath");
			}

			// Validation runs outside the try block, so its exceptions are not rewrapped by the
			// catch below.
			VeriStandConfigurationUtils.ValidateConfigurationFile(filepath);

			MAPortConfig config;
			VeriStandConfiguration vscfg;
			
			try
			{
				vscfg = new VeriStandConfiguration(filepath);

				config = new MAPortConfig()
				{
					VendorSpecificConfiguration = vscfg,
					ModelFile = vscfg.ProjectFilePath
				};
			}
			catch (VeriStandException e)
			{
				throw Create_eCOMMON_INVALID_PORT_SETTING(e, default(ErrorCode));
			}


			// lets create available tasks
			_taskInfos.Clear();
			// Creates one task per distinct rounded rate. For example, TargetRate 1000 with
			// decimation 4 gives 250 Hz, "Task250" and a period of 0.004 s, while 99.6 Hz rounds
			// to "Task100". When two targets round to the same name, the first one's period is
			// kept.
			foreach (NationalInstruments.VeriStand.SystemDefinitionAPI.Target target in new NationalInstruments.VeriStand.SystemDefinitionAPI.SystemDefinition(vscfg.SystemDefinitionFilePath).Root.GetTargets().GetTargetList())
			{
				double realRate = target.TargetRate / target.DataProcessingLoopDecimation; //always keep order! first rate then loop

				//derive task name, see also in "ELNELIOTaskManager.GetCanonicalTaskName()"
				//translate rate of system defition to nearest integer rate in Hz
				string taskName = string.Format("Task{0}", (int)Math.Round(realRate));

				if (_taskInfos.Any(p => p.Name == taskName) == false)
				{
					_taskInfos.Add(new TaskInfo(taskName, 1 / realRate, default(TaskType)));
				}
			}

			//now parse all taskrates that are given in the vs config for real-time tasks
			//but with a difference: the task is always executed, regardless if data processing is enabled or not
			foreach (string curTask in vscfg.TaskNames)
			{
				// Configured names are added only when the targets did not already produce them.
				// The suffix after TaskNamePrefix is parsed as the rate; for example, a suffix of
				// 500 gives a period of 0.002 s.
				if (_taskInfos.Any(p => p.Name == curTask) == false)
				{
					int curTaskSubStrPos = VeriStandConfiguration.TaskNamePrefix.Length; //find the position where the integer number begins in the string
					double rate = Convert.ToDouble(curTask.Substring(curTaskSubStrPos)); //convert to integer
					_taskInfos.Add(new TaskInfo(curTask, 1 / rate, default(TaskType)));
				}
			}

			Configuration = config;

			return config;
		}

		/// <inheritdoc/>
		public IBaseValue Read(string variableName)
		{
			CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

			try
			{
				// Value and data type are fetched separately. The data type comes from the cache,
				// so configured overrides shape the returned value.
				DataArray dataArray = GatewayBindingManager.GetChannelValue(variableName);
				IBaseValue value;
				var dataType = GatewayBindingManager.GetChannelDataType(variableName);
				DataArrayToIBaseValue(dataArray, dataType, out value);
				return value;
			}
			catch (ChannelNotFoundException e)
			{
				throw Create_eCOMMON_VARIABLE_NOT_FOUND(e, variableName);
			}
			catch (Exception e)
			{
				throw Create_eMA_COULD_NOT_READ_VARIABLE(e, variableName);
			}
		}

		/// <inheritdoc/>
		public void StartSimulation()
		{
			CheckMAPortState(eSIMULATION_STOPPED);

			try
			{
				// The state changes only after the command write succeeds; nothing waits for the
				// models to report running.
				GatewayBindingManager.StartModels();
			}
			catch (Exception e)
			{
				throw Create_eMA_START_SIMULATION_FAILED(e);
			}

			_maportState = eSIMULATION_RUNNING;
		}

		/// <inheritdoc/>
		public void StopSimulation()
		{
			CheckMAPortState(eSIMULATION_RUNNING);

			try
			{
				GatewayBindingManager.StopModels();
			}
			catch (Exception e)
			{
				throw Create_eMA_STOP_SIMULATION_FAILED(e);
			}

			_maportState = eSIMULATION_STOPPED;
		}

		/// <inheritdoc/>
		public void Write(string variableName, IBaseValue value)
		{
			CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

			try
			{
				// This write is synchronous, so it blocks until the value reads back or about 1.5
				// sample periods pass.
				GatewayBindingManager.SetChannelValue(variableName, value, true);
			}
			catch (ChannelNotFoundException e)
			{
				throw Create_eCOMMON_VARIABLE_NOT_FOUND(e, variableName);
			}
			catch (Exception e)
			{
				throw Create_eMA_COULD_NOT_WRITE_VARIABLE(e, variableName);
			}
		}

		/// <inheritdoc/>
		public override void Disconnect()
		{
			CheckMAPortState(eSIMULATION_STOPPED, eSIMULATION_RUNNING);

			// Runs first because it reads Configuration, which is cleared next.
			UndeployVeriStandProjectIfNeeded((Configuration.VendorSpecificConfiguration as VeriStandConfiguration).UndeployVeriStandProjectOnDisconnect);

			Configuration = null;
			_taskInfos.Clear();
			_timeChannelPath = null;
			GatewayBindingManager.Dispose();
			GatewayBindingManager = null;
			_maportState = eDISCONNECTED;
		}

		/// <inheritdoc/>
		public override void Dispose()
		{
			// Only asserts that the port is disconnected; it throws in any other state and
			// releases nothing.
			CheckMAPortState(eDISCONNECTED);
		}
		#endregion

		/// <summary>
		/// Checks if the current State of the Port lies inside the state array
		/// Otherwise throw exception.
		/// </summary>
		/// <param name="allowedStates">An Array of allowed MAPortState</param>
		private void CheckMAPortState(params MAPortState[] allowedStates)
		{
			// Compares against the current State. With no allowed states given, every call throws.
			if (!Array.Exists(allowedStates, p => p == State))
			{
				throw TestbenchPortExceptionFactory.Create_eCOMMON_INVALID_STATE();
			}
		}

	}
}
