// Stand-in for NI VeriStand's system definition API: a system definition file and its root node.
using System;

namespace NationalInstruments.VeriStand.SystemDefinitionAPI
{
    public class SystemDefinition
    {
        public SystemDefinition(string filePath)
        {
            throw new NotImplementedException();
        }

        public Root Root { get; }
    }
}
