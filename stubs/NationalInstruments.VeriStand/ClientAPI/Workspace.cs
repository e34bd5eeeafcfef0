// Stand-in for NI VeriStand's ClientAPI: the workspace of the in-process gateway (channel values, system nodes, system state).
using System.Linq;
using NationalInstruments.VeriStand.SystemDefinitionAPI;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.ClientAPI
{
    internal class Workspace : IWorkspace2
    {
        private const uint WritableBit = 2u;
        private readonly Gateway _gateway;

        internal Workspace(Gateway gateway)
        {
            _gateway = gateway;
        }

        public Error GetSingleChannelValue(string channel, out double value)
        {
            Error error = GetMultipleChannelValues(new[] { channel }, out double[] values);
            value = values[0];
            return error;
        }

        public Error GetMultipleChannelValues(string[] channels, out double[] values)
        {
            values = new double[channels.Length];
            ChannelStore store = _gateway.Channels;
            for (int i = 0; i < channels.Length; i++)
            {
                if (store == null || !store.TryGet(channels[i], out double[] channelValues))
                {
                    return new Error(ErrorCode.ChannelNotFound, channels[i]);
                }
                values[i] = channelValues[0];
            }
            return Error.NoError;
        }

        public Error SetMultipleChannelValues(string[] channels, double[] values)
        {
            ChannelStore store = _gateway.Channels;
            for (int i = 0; i < channels.Length; i++)
            {
                // the gateway refuses a write to a channel without the writable bit
                BaseNode channel = store?.FindChannel(channels[i]);
                if (channel != null && (((ChannelType)channel.BaseNodeType).BitFields & WritableBit) == 0)
                {
                    return new Error(ErrorCode.VariablePermissionDenied, channels[i]);
                }
                if (store == null || !store.TrySet(channels[i], new[] { values[i] }))
                {
                    return new Error(ErrorCode.ChannelNotFound, channels[i]);
                }
            }
            return Error.NoError;
        }

        public Error GetChannelVectorValues(string channel, out uint rows, out uint columns, out double[] values)
        {
            rows = columns = 0;
            values = new double[0];
            ChannelStore store = _gateway.Channels;
            BaseNode node = store?.FindChannel(channel);
            if (node == null || !store.TryGet(channel, out values))
            {
                return new Error(ErrorCode.ChannelNotFound, channel);
            }
            var channelType = (ChannelType)node.BaseNodeType;
            rows = (uint)channelType.RowDim;
            columns = (uint)channelType.ColDim;
            return Error.NoError;
        }

        public Error GetSystemState(out SystemState state, out string systemDefinitionFile, out string[] targets)
        {
            ChannelStore store = _gateway.Channels;
            state = store == null ? SystemState.Idle : SystemState.Active;
            systemDefinitionFile = _gateway.SystemDefinitionFilePath ?? string.Empty;
            targets = store == null ? new string[0] : store.SystemDefinition.Root.GetTargets().GetTargetList().Select(target => target.Name).ToArray();
            return Error.NoError;
        }

        public Error GetSystemNodeChannelList(string nodePath, out NodeInfo[] nodes)
        {
            nodes = new NodeInfo[0];
            Root root = _gateway.Channels?.SystemDefinition.Root;
            if (root == null)
            {
                return Error.NoError;
            }
            BaseNode start = root;
            if (!string.IsNullOrEmpty(nodePath) && !root.FindNodeByPath(nodePath, out start))
            {
                return new Error(ErrorCode.ChannelNotFound, nodePath);
            }
            nodes = start.Descendants().Where(node => node.BaseNodeType is ChannelType || node is Alias).Select(ToNodeInfo).ToArray();
            return Error.NoError;
        }

        public Error GetMultipleSystemNodesData(string[] nodePaths, out NodeInfo[] nodes)
        {
            Root root = _gateway.Channels?.SystemDefinition.Root;
            nodes = nodePaths.Select(path => root != null && root.FindNodeByPath(path, out BaseNode node)
                ? ToNodeInfo(node)
                : new NodeInfo { Name = string.Empty, FullPath = path, Type = string.Empty }).ToArray();
            return Error.NoError;
        }

        private static NodeInfo ToNodeInfo(BaseNode node)
        {
            return new NodeInfo { Name = node.Name, FullPath = node.NodePath, Type = node.BaseNodeType.TypeGuid };
        }
    }
}
