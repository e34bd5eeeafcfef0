// Stand-in for NI VeriStand's real-time sequence helpers: valid sequence identifiers.
using System.Linq;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi
{
    public static class Utilities
    {
        public static string ConvertToValidIdentifier(string name)
        {
            var identifier = new string(name.Select(c => char.IsLetterOrDigit(c) && c < 128 ? c : '_').ToArray());
            return identifier.Length == 0 || char.IsDigit(identifier[0]) ? "_" + identifier : identifier;
        }
    }
}
