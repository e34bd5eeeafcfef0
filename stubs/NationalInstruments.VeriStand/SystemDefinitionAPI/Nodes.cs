// Stand-in for NI VeriStand's system definition API: the nodes of the system definition tree.
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemDefinitionAPI
{
    public class BaseNode
    {
        public string Name { get; set; }

        public string NodePath { get; set; }

        public BaseNodeType BaseNodeType { get; set; }

        internal List<BaseNode> Children { get; } = new List<BaseNode>();

        internal IEnumerable<BaseNode> Descendants()
        {
            return Children.SelectMany(child => new[] { child }.Concat(child.Descendants()));
        }
    }

    public class Root : BaseNode
    {
        internal Dictionary<string, BaseNode> NodesByPath { get; } = new Dictionary<string, BaseNode>();

        public bool FindNodeByPath(string nodePath, out BaseNode node)
        {
            return NodesByPath.TryGetValue(nodePath ?? string.Empty, out node);
        }

        public BaseNode[] FindChildrenByGUID(string typeGuid)
        {
            return Descendants().Where(node => string.Equals(node.BaseNodeType.TypeGuid, typeGuid, System.StringComparison.OrdinalIgnoreCase)).ToArray();
        }

        public Targets GetTargets()
        {
            return Children.OfType<Targets>().First();
        }
    }

    public class Targets : BaseNode
    {
        public Target[] GetTargetList()
        {
            return Children.OfType<Target>().ToArray();
        }
    }

    public class Target : BaseNode
    {
        public double TargetRate { get; set; }

        public uint DataProcessingLoopDecimation { get; set; }

        public double DataRate { get; set; }
    }

    public class Alias : BaseNode
    {
        public BaseNode LinkedChannel { get; set; }
    }

    public class ModelParameter : BaseNode
    {
        public string Expression { get; set; }
    }
}
