/*
 * Connects to one gateway address and opens the workspace, channel-monitor, model-manager,
 * data-logging and error interfaces once, in the constructor. Every later read, write and logging
 * call goes through those interfaces. Failed calls pass through CheckForError, which turns them
 * into a VeriStandException. Channel metadata comes from the loaded system definition and sits in
 * a cache keyed by path, filled for every reported channel at construction and lazily for any path
 * missed later. Reads and writes use that metadata to choose between plain channel calls and
 * parameter vector calls, and writes may poll until the value reads back.
 */
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.ClientAPI;
using NationalInstruments.VeriStand.ClientAPI.Logging;
using NationalInstruments.VeriStand.SystemDefinitionAPI;
using NationalInstruments.VeriStand.SystemStorage;
using NationalInstruments.VeriStand.SystemStorage.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ErrorCode = NationalInstruments.VeriStand.ErrorCode;

namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    /// <summary>
    /// Wraps the native VeriStand VeriStand.ClientAPI, providing instance control for each
    /// VeriStand gateway. Also provides local caching for system definition and channel attributes
    /// for better performance
    /// </summary>
    internal class GatewayBindingManager
    {
        /// <summary>
        /// Logging sessions and stimulus profile sessions are only created when GatewayIP equals
        /// this string exactly, so any other spelling of the local address is rejected.
        /// </summary>
        internal const string KLocalhost = "localhost";
        /// <summary>
        /// Compared against NodeInfo.Type in AddChannelInfoToCache to pick the alias and model
        /// parameter branches; the switch compares strings exactly and case-sensitively.
        /// </summary>
        private const string AliasTypeGuid = "2c11e122-dad9-44da-989c-a66ff203fa31";
        private const string ModelParameterTypeGuid = "03D3B9A5-1485-13A6-56C6D6209A7E7998";
        /// <summary>
        /// Masks applied to ChannelType.BitFields; for example, BitFields 3 gives readable and
        /// writable but not faultable.
        /// </summary>
        private const uint ReadableBit = 1u;
        private const uint WritableBit = 2u;
        private const uint FaultableBit = 4u;
        /// <summary>
        /// Data rate per target, keyed by the first two segments of a channel path, so
        /// SetChannelValue searches the system definition only once per target.
        /// </summary>
        private readonly Dictionary<string, double> dataRateDictionary = new Dictionary<string, double>();
        /// <summary>
        /// Channel metadata keyed by the path string the caller supplied; entries are only added in
        /// AddChannelInfoToCache and only removed by Dispose.
        /// </summary>
        private readonly Dictionary<string, MAPortVariableInfo> pathToDataDictionary = new Dictionary<string, MAPortVariableInfo>();
        /// <summary>
        /// Data types keyed by channel type node path; when a path is present here, its type
        /// replaces the one inferred from the channel dimensions.
        /// </summary>
        private Dictionary<string, DataType> channelDataTypeOverrides = new Dictionary<string, DataType>();

        #region Initialization

        /// <summary>
        /// Loads the system definition and opens all client interfaces before GetAllChannelData,
        /// because filling the cache needs both the gateway channel list and the definition tree;
        /// any failure there throws out of the constructor.
        /// </summary>
        internal GatewayBindingManager(string gatewayIPAddress, VeriStandConfiguration vsc)
        {
            GatewayIP = gatewayIPAddress;
            SystemDefinition = new SystemDefinition(vsc.SystemDefinitionFilePath);
            channelDataTypeOverrides = vsc.ChannelDataTypeOverrides;

            WorkspaceInterface = InterfaceFactory.TheInstance.GetIWorkspace2(GatewayIP);
            ChannelMonitor = InterfaceFactory.TheInstance.GetChannelMonitor(GatewayIP);
            ModelInterface = InterfaceFactory.TheInstance.GetIModelManager2(GatewayIP);
            DataLoggingInterface = InterfaceFactory.TheInstance.GetIDataLogging(GatewayIP);
            ErrorProvidingInterface = InterfaceFactory.TheInstance.GetIErrorProviding(GatewayIP);

            GetAllChannelData();
        }

        #endregion Initialization

        #region VeriStand Client API Instance Members

        internal SystemDefinition SystemDefinition { get; private set; }

        internal string GatewayIP { get; private set; }

        private IChannelMonitor ChannelMonitor { get; set; }

        private IModelManager2 ModelInterface { get; set; }

        private IWorkspace2 WorkspaceInterface { get; set; }

        private IDataLogging DataLoggingInterface { get; set; }

        private IErrorProviding ErrorProvidingInterface { get; set; }

        #endregion VeriStand Client API Instance Members

        #region Querying and setting state

        /// <summary>
        /// Reads all status channels in one batch call; the result holds one value per channel, in
        /// the order GetModelStatusChannels returns them.
        /// </summary>
        internal double[] GetModelsState()
        {
            var channelStatusNames = GetModelStatusChannels();
            var statuses = new double[channelStatusNames.Length];
            CheckForError(WorkspaceInterface.GetMultipleChannelValues(channelStatusNames, out statuses));
            return statuses;
        }

        /// <summary>
        /// Writes 0.0 to every model command channel in a single call; StopModels writes 2.0 to the
        /// same channels.
        /// </summary>
        internal void StartModels()
        {
            var commandChannels = GetModelCommandChannels();
            var startValues = Enumerable.Repeat(0.0, commandChannels.Length).ToArray();
            CheckForError(WorkspaceInterface.SetMultipleChannelValues(commandChannels, startValues));
        }

        internal void StopModels()
        {
            var commandChannels = GetModelCommandChannels();
            var stopValues = Enumerable.Repeat(2.0, commandChannels.Length).ToArray();
            CheckForError(WorkspaceInterface.SetMultipleChannelValues(commandChannels, stopValues));
        }

        /// <summary>
        /// Only the state is returned; the info text and history details supplied by the gateway
        /// are discarded.
        /// </summary>
        internal SystemState GetSystemState()
        {
            string infoText;
            string[] historyDetailTexts;
            SystemState currentState;
            CheckForError(WorkspaceInterface.GetSystemState(out currentState, out infoText, out historyDetailTexts));
            return currentState;
        }

        #endregion Querying and setting state

        #region Querying and setting port and channel values

        /// <summary>
        /// Goes through GetChannelData, so a path missing from the cache triggers a gateway lookup
        /// and may throw ChannelNotFoundException.
        /// </summary>
        internal DataType GetChannelDataType(string channel)
        {
            return GetChannelData(channel).DataType;
        }

        /// <summary>
        /// Queries the gateway on every call instead of reading the cache, and returns the full
        /// path of each node.
        /// </summary>
        internal IList<string> GetChannelList()
        {
            NodeInfo[] retrievedSystemNodes;
            CheckForError(WorkspaceInterface.GetSystemNodeChannelList(string.Empty, out retrievedSystemNodes));
            string toFullPath(NodeInfo x) { return x.FullPath; }
            return retrievedSystemNodes.Select(toFullPath).ToList();
        }

        /// <summary>
        /// Parameters are read through the vector call so that their shape is known. The row and
        /// column counts choose the DataArray form: 1x1 gives a scalar, 1x4 or 4x1 a vector of
        /// four, and 2x3 a flat vector with Dim set to {2, 3}. All other channels are read as a
        /// single double.
        /// </summary>
        internal DataArray GetChannelValue(string channel)
        {
            var value = new DataArray();
            var channels = new[] { channel };
            double[] receivedValue;
            if (GetChannelData(channel).IsParameter)
            {
                uint nCols, nRows;
                CheckForError(WorkspaceInterface.GetChannelVectorValues(channel, out nRows, out nCols, out receivedValue));
                if (nRows == 1 && nCols == 1) // not a vector or matrix
                {
                    value.FromDouble(receivedValue[0]);
                }
                else if (nCols == 1 || nRows == 1) // vector
                {
                    value.FromVector(receivedValue);
                }
                else // matrix
                {
                    value.FromVector(receivedValue);
                    value.Dim = new[] { nRows, nCols };
                }
            }
            else
            {
                CheckForError(WorkspaceInterface.GetMultipleChannelValues(channels, out receivedValue));
                value.FromDouble(receivedValue[0]);
            }
            return value;
        }

        /// <summary>
        /// Skips the cache and parameter handling and reads the channel as one double.
        /// </summary>
        internal double GetChannelValueAsDouble(string channel)
        {
            double value;
            CheckForError(WorkspaceInterface.GetSingleChannelValue(channel, out value));
            return value;
        }

        /// <summary>
        /// Parameters are written through the model manager by target name and expression, with the
        /// scalar or vector call chosen from the shape of the converted value; other channels are
        /// written as one double. When synchronous is true, the method then polls until the channel
        /// reads back the written value or the timeout expires, and on timeout it returns without
        /// an error.
        /// </summary>
        internal void SetChannelValue(string channel, IBaseValue newValue, bool synchronous = true)
        {
            var channels = new[] { channel };

            DataArray newValueDataArray;
            // Throws before anything is written if the value cannot be converted.
            if (!Tools.DataTypeConvertor.IBaseValueToDataArray(newValue, out newValueDataArray))
            {
                throw new ArgumentException("Could not convert base value to DataArray", nameof(newValue));
            }

            var ci = GetChannelData(channel);
            if (ci.IsParameter)
            {
                if (newValueDataArray.IsScalar())
                {
                    CheckForError(ModelInterface.SetSingleParameterValue(ci.Target, ci.Expression, newValueDataArray.ToDouble()));
                }
                else if (newValueDataArray.IsVector())
                {
                    CheckForError(ModelInterface.SetParameterVectorValues(ci.Target, ci.Expression, newValueDataArray.ToVector()));
                }
                else if (newValueDataArray.IsMatrix())
                {
                    // A matrix is reshaped into one row before it is sent; for example, a 2x3
                    // value becomes Dim {1, 6}.
                    newValueDataArray.Dim = new[] { 1u, newValueDataArray.Dim[0] * newValueDataArray.Dim[1] };
                    CheckForError(ModelInterface.SetParameterVectorValues(ci.Target, ci.Expression, newValueDataArray.ToVector()));
                }
                else
                {
                    throw new ArgumentException("Unknown dimensions", nameof(newValue));
                }
            }
            else
            {
                CheckForError(WorkspaceInterface.SetMultipleChannelValues(channels, new[] { newValueDataArray.ToDouble() }));
            }

            if (synchronous)
            {
                double dataRate;

                // The first two segments of the channel type path serve as both the target node
                // path and the cache key; Array.Copy throws if the path has fewer than two
                // segments.
                var lookupPath = new string[2];
                Array.Copy(
                    NationalInstruments.VeriStand.StringArrayToNodePathUtils.NodePathToStringArray(ci.ChannelPath),
                    0,
                    lookupPath,
                    0,
                    2);
                string path = NationalInstruments.VeriStand.StringArrayToNodePathUtils.PathArrayToString(lookupPath);
                if (!dataRateDictionary.TryGetValue(path, out dataRate))
                {
                    // Fallback rate, also cached, used when the path does not resolve to a Target
                    // node.
                    dataRate = 2;
                    if (SystemDefinition.Root.FindNodeByPath(path, out BaseNode targetNode))
                    {
                        if (targetNode is Target target)
                        {
                            dataRate = target.DataRate;
                        }
                    }

                    dataRateDictionary[path] = dataRate;
                }

                // The wait lasts one and a half sample periods; for example, a rate of 100 gives
                // 0.015 s and the fallback rate of 2 gives 0.75 s.
                var waitingPeriod = (1.0 / dataRate) * 1.5;

                var startWaitTime = DateTime.Now;
                TimeSpan waitingTime;
                do
                {
                    // Stops as soon as the read-back value equals the written one; each check is a
                    // full GetChannelValue call and can throw.
                    if (GetChannelValue(channel) == newValueDataArray)
                    {
                        break;
                    }

                    // Polls about every 10 ms and measures elapsed time with the wall clock.
                    Thread.Sleep(10);
                    waitingTime = DateTime.Now - startWaitTime;
                } while (waitingTime.TotalSeconds < waitingPeriod);
            }
        }

        /// <summary>
        /// Unlike the other setters, returns the Error to the caller without checking it.
        /// </summary>
        internal Error SetMultipleChannelValues(string[] names, double[] values)
        {
            return WorkspaceInterface.SetMultipleChannelValues(names, values);
        }
        #endregion Querying and setting port and channel values

        #region Data logging

        /// <summary>
        /// Rejects a gateway that is not local before contacting the logging interface; the
        /// returned Error is not checked here.
        /// </summary>
        internal Error StartDataLoggingSession(string sessionName, DataLoggingSpecification dataLoggingSpecification)
        {
            if (GatewayIP != KLocalhost)
            {
                throw new GatewayNotOnLocalhostException();
            }

            return DataLoggingInterface.StartDataLoggingSession(sessionName, dataLoggingSpecification);
        }

        internal Error StopDataLoggingSession(string sessionName, out string[] logFilePaths)
        {
            return DataLoggingInterface.StopDataLoggingSession(sessionName, out logFilePaths);
        }

        /// <summary>
        /// The handlers attach to the logging interface created in the constructor.
        /// UnregisterDataLoggingEventHandlers must receive the same delegate instances to detach
        /// them.
        /// </summary>
        internal void RegisterDataLoggingEventHandlers(
            EventHandler<DataLoggingSessionStateChangeEventArgs> sessionStateChangeHnd,
            EventHandler<LogFileClosedEventArgs> logFileClosedHnd,
            EventHandler<DataLoggingSessionStopEventArgs> sessionStopHnd)
        {
            DataLoggingInterface.DataLoggingSessionStateChange += sessionStateChangeHnd;
            DataLoggingInterface.LogFileClosed += logFileClosedHnd;
            DataLoggingInterface.DataLoggingSessionStop += sessionStopHnd;
        }

        internal void UnregisterDataLoggingEventHandlers(
            EventHandler<DataLoggingSessionStateChangeEventArgs> sessionStateChangeHnd,
            EventHandler<LogFileClosedEventArgs> logFileClosedHnd,
            EventHandler<DataLoggingSessionStopEventArgs> sessionStopHnd)
        {
            DataLoggingInterface.DataLoggingSessionStateChange -= sessionStateChangeHnd;
            DataLoggingInterface.LogFileClosed -= logFileClosedHnd;
            DataLoggingInterface.DataLoggingSessionStop -= sessionStopHnd;
        }

        #endregion Data logging

        #region Channel Monitoring

        /// <summary>
        /// Each call creates a new watcher on the shared channel monitor.
        /// </summary>
        internal ChannelValueWatcher CreateChannelValueWatcher(string channelName)
        {
            return new ChannelValueWatcher(ChannelMonitor, channelName);
        }

        #endregion Channel Monitoring

        #region Stimulus Profile Session

        /// <summary>
        /// Allowed only when the gateway is local, as in StartDataLoggingSession.
        /// </summary>
        internal IStimulusProfileSession CreateStimulusProfileSession(string sessionName, SequenceCallInfo[] sequences)
        {
            if (GatewayIP != KLocalhost)
            {
                throw new GatewayNotOnLocalhostException();
            }

            return InterfaceFactory.TheInstance.GetIStimulusProfileSession(GatewayIP, sessionName, sequences, string.Empty);
        }

        #endregion Stimulus Profile Session

        #region Error providing

        /// <summary>
        /// Passes the call through to the error-providing interface and returns its Error
        /// unchecked.
        /// </summary>
        internal Error GetChannelNamesAndValuesFromErrors(ASAM.XIL.Interfaces.Testbench.EESPort.IErrorSet errorSet,
            out string[] channelNames, out double[] channelValues)
        {
            return ErrorProvidingInterface.GetChannelNamesAndValuesFromErrors(errorSet, out channelNames, out channelValues);
        }

        #endregion Error providing

        #region Accessors and mutators

        /// <summary>
        /// Returns the cached metadata when present. Otherwise it queries the gateway for this one
        /// path, treats a null or empty name as not found, and builds the entry from the system
        /// definition. The key is the exact string passed in, so a differently spelled path to the
        /// same channel gets a separate entry.
        /// </summary>
        internal MAPortVariableInfo GetChannelData(string channel)
        {
            if (pathToDataDictionary.TryGetValue(channel, out MAPortVariableInfo result))
            {
                return result;
            }

            NodeInfo[] retrievedInfo;
            CheckForError(WorkspaceInterface.GetMultipleSystemNodesData(new[] { channel }, out retrievedInfo));
            if (String.IsNullOrEmpty(retrievedInfo[0].Name))
            {
                throw new ChannelNotFoundException(channel);
            }
            // If the definition tree lacks this path, AddChannelInfoToCache throws
            // ChannelNotFoundException here.
            AddChannelInfoToCache(retrievedInfo, new List<string> { channel });

            return pathToDataDictionary[channel];
        }

        /// <summary>
        /// Lists target names in the order the loaded definition returns them, and throws when no
        /// definition is loaded.
        /// </summary>
        internal string[] GetAllControllerNames()
        {
            if (SystemDefinition == null)
            {
                throw new VeriStandException(ErrorCode.SystemDefinationFileNotSupported);
            }

            var names = new List<string>();

            foreach (var ctrl in SystemDefinition.Root.GetTargets().GetTargetList())
            {
                names.Add(ctrl.Name);
            }

            return names.ToArray();
        }

        /// <summary>
        /// Clears only the metadata cache; the data rate cache and the client interfaces are left
        /// as they are.
        /// </summary>
        internal void Dispose()
        {
            pathToDataDictionary.Clear();
        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Turns a failed client call into an exception; methods that return Error directly skip
        /// this check.
        /// </summary>
        private static void CheckForError(Error error)
        {
            if (error.IsError)
            {
                throw new VeriStandException(error);
            }
        }
        
        /// <summary>
        /// Collects the node paths of every definition node matching the model command type
        /// identifier; StartModels and StopModels write to all of them at once.
        /// </summary>
        private string[] GetModelCommandChannels()
        {
            if (SystemDefinition == null)
            {
                throw new VeriStandException(ErrorCode.SystemDefinationFileNotSupported);
            }
            string toNodePath(BaseNode x) { return x.NodePath; }
            return SystemDefinition.Root.FindChildrenByGUID(VeriStandGlobalStrings.ModelCommandGuid).Select(toNodePath).ToArray();
        }

        /// <summary>
        /// Runs the same search as GetModelCommandChannels with the status type identifier;
        /// GetModelsState reads the resulting channels.
        /// </summary>
        private string[] GetModelStatusChannels()
        {
            if (SystemDefinition == null)
            {
                throw new VeriStandException(ErrorCode.SystemDefinationFileNotSupported);
            }
            string toNodePath(BaseNode x) { return x.NodePath; }
            return SystemDefinition.Root.FindChildrenByGUID("03D3BB6A-1485-13A6-5643A7AFDA3A2658").Select(toNodePath).ToArray();
        }

        /// <summary>
        /// Called once by the constructor to cache every channel the gateway reports, keyed by full
        /// path.
        /// </summary>
        private void GetAllChannelData()
        {
            CheckForError(WorkspaceInterface.GetSystemNodeChannelList(string.Empty, out NodeInfo[] allInfos));
            string toFullPath(NodeInfo x) { return x.FullPath; }
            AddChannelInfoToCache(allInfos, allInfos.Select(toFullPath).ToList());
        }

        /// <summary>
        /// infos and channelsToGet are parallel lists: entry i of each describes the same channel,
        /// so channelsToGet needs at least infos.Length entries. Each new entry resolves its path
        /// in the system definition, takes access flags, dimensions and units from the channel type
        /// node, and gets its data type from the overrides or from the dimensions.
        /// </summary>
        private void AddChannelInfoToCache(NodeInfo[] infos, IList<string> channelsToGet, bool forceCacheUpdate = false)
        {
            for (int i = 0; i < infos.Length; ++i)
            {
                if (!pathToDataDictionary.ContainsKey(channelsToGet[i]) || forceCacheUpdate)
                {
                    if (infos[i].Name == null)
                    {
                        continue; // if we couldn't get the info, don't put bogus info into the cache
                    }
                    bool isParameter = false;
                    string targetName;

                    var targetPath = channelsToGet[i];
                    string expression = string.Empty;
                    string displayPath;
                    bool isReadable;
                    bool isWritable;
                    bool isFaultable;
                    string typeGuid = infos[i].Type;
                    uint[] dim = null;
                    DataType channelVeristandType;
                    string units;

                    ChannelType channelType = null;

                    // A path that the gateway reports but the definition file lacks aborts the
                    // whole fill with ChannelNotFoundException, including during construction.
                    if (!SystemDefinition.Root.FindNodeByPath(targetPath, out BaseNode foundNode))
                    {
                        throw new ChannelNotFoundException(targetPath);
                    }

                    // The display name keeps the node's own path, while targetPath is later
                    // replaced by the channel type's path, which for an alias comes from the
                    // linked channel.
                    displayPath = foundNode.NodePath;

                    switch (typeGuid)
                    {
                        // An alias takes its type and writability from the linked channel;
                        // isParameter stays false even when the link is a model parameter, though
                        // the parameter's expression is still copied.
                        case AliasTypeGuid:
                            {
                                if (!(foundNode is Alias alias))
                                {
                                    throw new ChannelNotFoundException();
                                }

                                channelType = alias.LinkedChannel.BaseNodeType as ChannelType;
                                if (channelType == null)
                                {
                                    throw new ChannelNotFoundException();
                                }

                                if (alias.LinkedChannel is ModelParameter linkedModelParameter)
                                {
                                    expression = linkedModelParameter.Expression;
                                }

                                isWritable = ((channelType.BitFields & WritableBit) != 0);
                                break;
                            }
                        // Model parameters are always marked writable, and reads and writes route
                        // them through the parameter calls.
                        case ModelParameterTypeGuid:
                            {
                                if (!(foundNode is ModelParameter modelParameter) || !(foundNode.BaseNodeType is ChannelType))
                                {
                                    throw new ChannelNotFoundException();
                                }

                                channelType = foundNode.BaseNodeType as ChannelType;
                                isParameter = true;
                                isWritable = true;
                                expression = modelParameter.Expression;
                                break;
                            }
                        default:
                            {
                                if (!(foundNode.BaseNodeType is ChannelType))
                                {
                                    throw new ChannelNotFoundException();
                                }

                                channelType = foundNode.BaseNodeType as ChannelType;
                                // if we get here ( without an exception above ) then it is safe to cast this and set the bit values
                                isWritable = ((channelType.BitFields & WritableBit) != 0);
                                break;
                            }
                    }

                    targetPath = channelType.NodePath;
                    targetName = NodeLookup.GetOwningTarget(channelType).Name;
                    isReadable = ((channelType.BitFields & ReadableBit) != 0);
                    isFaultable = ((channelType.BitFields & FaultableBit) != 0);
                    // Dimensions are stored as {ColDim, RowDim}, and only when either one exceeds
                    // 1; a 1x1 channel keeps dim null.
                    if (channelType.ColDim > 1 || channelType.RowDim > 1)
                    {
                        dim = new uint[] { (uint)channelType.ColDim, (uint)channelType.RowDim };
                    }

                    units = channelType.Units;

                    // Inference example: dim null gives Float, {1, 8} gives FloatVector, and {3,
                    // 4} gives FloatMatrix.
                    if (!channelDataTypeOverrides.TryGetValue(targetPath, out channelVeristandType))
                    {
                        if (dim == null)
                        {
                            channelVeristandType = DataType.Float;
                        }
                        else if (dim[0] <= 1 || dim[1] <= 1)
                        {
                            channelVeristandType = DataType.FloatVector;
                        }
                        else
                        {
                            channelVeristandType = DataType.FloatMatrix;
                        }
                    }

                    // The node path is passed as the name and the channel type path as
                    // ChannelPath.
                    var info = new MAPortVariableInfo(displayPath, targetPath, isParameter, targetName,
                        expression,
                        isReadable, isWritable, isFaultable,
                        typeGuid, dim,
                        channelVeristandType, units);

                    // Keyed by the caller's path string, not by the resolved channel type path.
                    pathToDataDictionary.Add(channelsToGet[i], info);
                }
            }
        }

        #endregion Private helpers

        #region Event handlers

        private void HandleSystemStateChange(byte state)
        {
            var typedState = (SystemState)Enum.ToObject(typeof(SystemState), state);
        }

        #endregion Event handlers
    }
}
