// Stand-in for NI VeriStand's ClientAPI: the state of the gateway's system.
namespace NationalInstruments.VeriStand.ClientAPI
{
    public enum SystemState
    {
        Idle,
        Active
    }
}
