// Stand-in for NI VeriStand's ClientAPI serialization namespace, which src/ imports without using anything from it.
namespace NationalInstruments.VeriStand.ClientAPI.Internal.Serialization
{
    internal static class Anchor
    {
    }
}
