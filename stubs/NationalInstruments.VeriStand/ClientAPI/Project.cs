// Stand-in for NI VeriStand's ClientAPI: a project opened on an in-process gateway; deploying loads its system definition into the
// gateway that the project file names.
namespace NationalInstruments.VeriStand.ClientAPI
{
    internal class Project : IProject, IProjectInternal
    {
        private readonly Gateway _gateway;
        private readonly string _projectPath;

        internal Project(Gateway gateway, string projectPath)
        {
            _gateway = gateway;
            _projectPath = projectPath;
        }

        public Error Deploy(bool showUI, bool waitForDeploy)
        {
            return _gateway.Deploy(_projectPath);
        }

        public Error Undeploy()
        {
            _gateway.Undeploy(_projectPath);
            return Error.NoError;
        }

        public Error Close()
        {
            return Error.NoError;
        }

        public Error OpenWorkspace()
        {
            return Error.NoError;
        }

        public Error ConnectUIManager()
        {
            return Error.NoError;
        }
    }
}
