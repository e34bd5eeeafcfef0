// Stand-in for NI VeriStand's ClientAPI: model parameter writes on the in-process gateway, by target and parameter expression.
using System.Linq;
using NationalInstruments.VeriStand.SystemDefinitionAPI;
using NationalInstruments.VeriStand.SystemStorage.Utilities;

namespace NationalInstruments.VeriStand.ClientAPI
{
    internal class ModelManager : IModelManager2
    {
        private readonly Gateway _gateway;

        internal ModelManager(Gateway gateway)
        {
            _gateway = gateway;
        }

        public Error SetSingleParameterValue(string target, string parameter, double value)
        {
            return SetParameter(target, parameter, new[] { value });
        }

        public Error SetParameterVectorValues(string target, string parameter, double[] values)
        {
            return SetParameter(target, parameter, values);
        }

        private Error SetParameter(string target, string expression, double[] values)
        {
            ChannelStore store = _gateway.Channels;
            ModelParameter parameter = store?.SystemDefinition.Root.FindChildrenByGUID(SystemDefinition.ModelParameterTypeGuid).OfType<ModelParameter>()
                .FirstOrDefault(node => node.Expression == expression && NodeLookup.GetOwningTarget(node.BaseNodeType).Name == target);
            if (parameter == null || !store.TrySet(parameter.NodePath, values))
            {
                return new Error(ErrorCode.ChannelNotFound, $"{target}: {expression}");
            }
            return Error.NoError;
        }
    }
}
