// Stand-in for NI VeriStand's system definition API: the nodes of the system definition tree.
using System;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemDefinitionAPI
{
    public class BaseNode
    {
        public string Name { get; set; }

        public string NodePath { get; set; }

        public BaseNodeType BaseNodeType { get; set; }
    }

    public class Root : BaseNode
    {
        public bool FindNodeByPath(string nodePath, out BaseNode node)
        {
            throw new NotImplementedException();
        }

        public BaseNode[] FindChildrenByGUID(string typeGuid)
        {
            throw new NotImplementedException();
        }

        public Targets GetTargets()
        {
            throw new NotImplementedException();
        }
    }

    public class Targets : BaseNode
    {
        public Target[] GetTargetList()
        {
            throw new NotImplementedException();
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
