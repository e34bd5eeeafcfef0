using System;
using System.IO;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.ClientAPI;
using NationalInstruments.VeriStand.SystemStorage;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Tools
{
    /// <summary>Utilities for controlling the a NI VeriStand project.</summary>
    internal static class ELNELIOProjectUtils
    {
        [Flags]
        public enum UIMode
        {
            EShowNone = 0,
            EShowWorkspace = 1,
            EShowUIManager = 2,
        }

        /// <summary> Loads and closes a VeriStand project. The goal is to cause VeriStand to kick off any workspace plugin logic. </summary>
        /// <param name="projectFilePath">Path to the project file (*.nivssln).</param>
        public static Error CloseProject(string projectFilePath)
        {
            Error result;
            IProject project = InterfaceFactory.TheInstance.GetIProject(KLocalhost, projectFilePath, string.Empty, string.Empty, out result);
            if(!result.IsError)
            {
                // The project is closed only if the lookup succeeded; otherwise the lookup error
                // is returned.
                result = CloseProject(project);
            }
            return result;
        }
        
        /// <summary> Close the project instance. </summary>
        /// <param name="project">The project.</param>
        public static Error CloseProject(IProject project)
        {
            // Only the result of Close is returned to the caller.
            project.Undeploy();
            return project.Close();
        }

        /// <summary>Retrieve the list of active projects.</summary>
        public static string[] GetActiveProjects()
        {
            return InterfaceFactory.TheInstance.GetActiveProjects(KLocalhost);
        }

        /// <summary>Closes any active projects.</summary>
        public static Error CloseActiveProjects()
        {
            // Starts as NoError, so an empty list of active projects reports success.
            Error result = ErrorCode.NoError;
            foreach(string projectPath in GetActiveProjects())
            {
                IProject projectInstance = InterfaceFactory.TheInstance.GetIProject(KLocalhost, projectPath, string.Empty, string.Empty, out result);

                if(result.IsError)
                {
                    // Stops at the first failure and returns that error; the remaining projects
                    // stay open.
                    break;
                }

                result = CloseProject(projectInstance);
                if(result.IsError)
                {
                    break;
                }
            }
            return result;
        }

        /// <summary>Loads, configures and starts a VeriStand project.</summary>
        /// <param name="projectFilePath">Path to the project file (*.nivssln).</param>
        /// <param name="uiMode">How the project should be presented to the user.</param>
        public static Error RunProject(string projectFilePath, UIMode uiMode)
        {
            Error result;
            IProject project = InterfaceFactory.TheInstance.GetIProject(KLocalhost, projectFilePath, string.Empty, string.Empty, out result);
            if(!result.IsError)
            {
                // Relies on the returned project implementing IProjectInternal; if it does not,
                // the cast yields null and the Deploy call throws.
                IProjectInternal projectInternal = project as IProjectInternal;

                result = projectInternal.Deploy(false, true);

                // A project that is already deployed counts as success, so the UI steps below
                // still run.
                if(result.ErrorCode == (ErrorCode)NI_ERR_PROJECT_ALREADY_DEPLOYED)
                {
                    result = ErrorCode.NoError;
                }

                if(!result.IsError)
                {
                    // UIMode is a flags enum, so workspace and UI manager can be requested
                    // together; EShowNone skips both.
                    if((uiMode & UIMode.EShowWorkspace) != 0)
                    {
                        project.OpenWorkspace();
                    }

                    if((uiMode & UIMode.EShowUIManager) != 0)
                    {
                        projectInternal.ConnectUIManager();
                    }
                }
            }
            return result;
        }

        /// <summary>Tries to start the underlying VeriStand engine.</summary>
        public static void TryStartVeriStand()
        {
            InterfaceFactory.TheInstance.StartGatewayAndProjectServer();
        }

        /// <summary>
        /// Method parses a VeriStand project to check for the IP of the gateway.
        /// </summary>
        /// <param name="projectFilePath">The path to the VeriStand project.</param>
        /// <returns>The gateway IP of the VeriStand project.</returns>
        public static string GetGatewayIpAddress(string projectFilePath)
        {
            using(DocumentType document = new DocumentType())
            {
                if(!document.LoadProjectXMLFile(projectFilePath, out string _, out _))
                {
                    // A load failure throws rather than returning an Error like the other methods.
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_FILE_ACCESS_ERROR(projectFilePath);
                }

                // When the project has no "Gateway IP" property, the local host is used.
                if(!document.Item.GetStringProperty("Gateway IP", out string gatewayIP))
                {
                    gatewayIP = KLocalhost;
                }
                return gatewayIP;
            }
        }

        private const int NI_ERR_PROJECT_ALREADY_DEPLOYED = -307658;
        private const double VeriStandStartTimeout = 30.0;
        private const string KLocalhost = "localhost";
    }
}
