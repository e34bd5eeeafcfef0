// Stand-in for NI VeriStand's system storage utilities: node lookups.
using System;

namespace NationalInstruments.VeriStand.SystemStorage.Utilities
{
    public static class NodeLookup
    {
        public static TargetType GetOwningTarget(BaseNodeType node)
        {
            throw new NotImplementedException();
        }
    }
}
