// Stand-in for NI VeriStand's ClientAPI: starting the VeriStand server (in-process here, so nothing to start).
namespace NationalInstruments.VeriStand.ClientAPI
{
    public class ServerCreateOptions
    {
        public bool HideGettingStartedWindow { get; set; }

        public bool ShutDownServerOnProcessExit { get; set; }
    }

    public static class VeriStandServerProcessManager
    {
        public static void TryStartServerIfNeeded(ServerCreateOptions options)
        {
        }
    }
}
