// Stand-in for NI VeriStand's ClientAPI: the project interfaces.
namespace NationalInstruments.VeriStand.ClientAPI
{
    public interface IProject
    {
        Error OpenWorkspace();

        Error Undeploy();

        Error Close();
    }

    public interface IProjectInternal
    {
        Error Deploy(bool showUI, bool waitForDeploy);

        Error ConnectUIManager();
    }
}
