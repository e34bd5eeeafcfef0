// Stand-in for the VeriStand gateway: one in-process gateway per address, holding the project deployed from it and the channel
// store of the system definition deployed to it.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.VeriStand.SystemDefinitionAPI;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.ClientAPI
{
    internal class Gateway
    {
        private static readonly ConcurrentDictionary<string, Gateway> _gateways = new ConcurrentDictionary<string, Gateway>(StringComparer.OrdinalIgnoreCase);
        private readonly object _lock = new object();
        private Gateway _target;

        internal static Gateway At(string address)
        {
            return _gateways.GetOrAdd(string.IsNullOrEmpty(address) ? "localhost" : address, _ => new Gateway());
        }

        internal string ProjectPath { get; private set; }

        internal string SystemDefinitionFilePath { get; private set; }

        // null while no project is deployed
        internal ChannelStore Channels { get; private set; }

        // Deploying a project opened on this gateway loads its system definition into the gateway that the project file names.
        internal Error Deploy(string projectPath)
        {
            lock (_lock)
            {
                if (ProjectPath != null)
                {
                    return ProjectPath == projectPath ? ErrorCode.ProjectAlreadyDeployed : ErrorCode.OtherProjectDeployed;
                }
                using (var document = new DocumentType())
                {
                    Gateway target = At(document.LoadProjectXMLFile(projectPath, out _, out _) && document.Item.GetStringProperty("Gateway IP", out string address) ? address : null);
                    try
                    {
                        // Deploying here only builds a channel store, at default values, from the
                        // system definition file. In VeriStand, deploying also downloads the
                        // system definition to its targets and starts their models and hardware
                        // I/O.
                        target.Channels = new ChannelStore(new SystemDefinition(document.SystemDefinitionFilePath));
                    }
                    catch (Exception e)
                    {
                        return new Error(ErrorCode.SystemDefinationFileNotSupported, e.Message);
                    }
                    ProjectPath = projectPath;
                    target.SystemDefinitionFilePath = document.SystemDefinitionFilePath;
                    _target = target;
                    return Error.NoError;
                }
            }
        }

        internal void Undeploy(string projectPath)
        {
            lock (_lock)
            {
                if (ProjectPath == projectPath)
                {
                    ProjectPath = null;
                    _target.SystemDefinitionFilePath = null;
                    _target.Channels = null;
                }
            }
        }
    }

    // The channel values of a deployed system definition by channel path (aliases resolve to their channel), starting at the defaults.
    internal class ChannelStore
    {
        internal const string ModelCommandTypeGuid = "03D3BABE-1485-13A6-56C34B877844B2C1";
        internal const string ModelStatusTypeGuid = "03D3BB6A-1485-13A6-5643A7AFDA3A2658";
        private const double ModelStart = 0.0;
        private const double ModelStop = 2.0;
        private const double StatusRunning = 0.0;
        private const double StatusStopped = 1.0;
        private readonly Dictionary<string, double[]> _values;
        private readonly object _lock = new object();

        internal ChannelStore(SystemDefinition systemDefinition)
        {
            SystemDefinition = systemDefinition;
            // These values change only when something writes them through TrySet, because no
            // engine runs here. In VeriStand, the engine updates channel values every loop from
            // hardware, models and calculated channels.
            _values = systemDefinition.Root.Descendants().Where(node => node.BaseNodeType is ChannelType)
                .ToDictionary(node => node.NodePath, node => (double[])((ChannelType)node.BaseNodeType).DefaultValue.Clone());
        }

        internal SystemDefinition SystemDefinition { get; }

        // raised after each write, outside the lock (channel value watchers re-read their channel)
        internal event Action ValuesChanged;

        internal BaseNode FindChannel(string path)
        {
            if (!SystemDefinition.Root.FindNodeByPath(path, out BaseNode node))
            {
                return null;
            }
            if (node is Alias alias)
            {
                node = alias.LinkedChannel;
            }
            return node.BaseNodeType is ChannelType ? node : null;
        }

        internal bool TryGet(string path, out double[] values)
        {
            values = null;
            BaseNode channel = FindChannel(path);
            if (channel == null)
            {
                return false;
            }
            if (channel.Name == "Absolute Time" && channel.BaseNodeType.Parent.Name == "System Channels")
            {
                values = new[] { TimeConvertor.UnixTimestampToLabVIEWTimestamp(DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0) };
                return true;
            }
            lock (_lock)
            {
                values = (double[])_values[channel.NodePath].Clone();
            }
            return true;
        }

        // notify false defers the change notification to NotifyValuesChanged (several writes that show together)
        internal bool TrySet(string path, double[] values, bool notify = true)
        {
            BaseNode channel = FindChannel(path);
            if (channel == null)
            {
                return false;
            }
            lock (_lock)
            {
                _values[channel.NodePath] = (double[])values.Clone();
                if (string.Equals(channel.BaseNodeType.TypeGuid, ModelCommandTypeGuid, StringComparison.OrdinalIgnoreCase) && (values[0] == ModelStart || values[0] == ModelStop))
                {
                    // Here a model's status channels follow only the start and stop commands
                    // written to its command channel, because no model executes. In VeriStand, the
                    // status reflects the model that is actually running.
                    foreach (BaseNode status in SystemDefinition.Root.FindChildrenByGUID(ModelStatusTypeGuid).Where(node => node.BaseNodeType.Parent == channel.BaseNodeType.Parent))
                    {
                        _values[status.NodePath] = new[] { values[0] == ModelStart ? StatusRunning : StatusStopped };
                    }
                }
            }
            if (notify)
            {
                NotifyValuesChanged();
            }
            return true;
        }

        internal void NotifyValuesChanged()
        {
            ValuesChanged?.Invoke();
        }
    }
}
