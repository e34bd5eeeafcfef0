using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.ClientAPI;
using NationalInstruments.VeriStand.ClientAPI.Logging;
using NationalInstruments.VeriStand.ClientAPI.WaveformStreaming;

namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    /// <summary>
    /// Interface for class that creates interfaces with Factory method
    /// </summary>
    public interface ITestFactory
    {
        /// <summary>
        /// Gets an IChannelMonitor
        /// </summary>
        /// <returns>IChannelMonitor</returns>
        IChannelMonitor GetChannelMonitor(string gatewayIpAddress);

        /// <summary>
        /// Gets an IWaveformStreaming
        /// </summary>
        /// <returns>IWaveformStreaming</returns>
        IWaveformStreaming GetIWaveformStreaming(string gatewayIpAddress);

        /// <summary>
        /// Gets an IWorkspace
        /// </summary>
        /// <returns>IWorkspace</returns>
        IWorkspace2 GetIWorkspace2(string gatewayIpAddress);

        /// <summary>
        /// Gets an IModelManager
        /// </summary>
        /// <returns>IModelManager</returns>
        IModelManager2 GetIModelManager2(string gatewayIpAddress);

        /// <summary>
        ///  Gets an ICalibration
        /// </summary>
        /// <returns>ICalibration</returns>
        ICalibration2 GetICalibration2(string gatewayAddress);

        /// <summary>
        ///  Gets an IDataLogging
        /// </summary>
        /// <returns>IDataLogging</returns>
        IDataLogging GetIDataLogging(string gatewayAddress);

        /// <summary>
        ///  Gets an IChannelFault
        /// </summary>
        /// <returns>IChannelFault</returns>
        IChannelFault GetIChannelFault(string gatewayAddress);

        /// <summary>
        ///  Gets an IErrorProviding
        /// </summary>
        /// <returns>IErrorProviding</returns>
        IErrorProviding GetIErrorProviding(string gatewayIpAddress);

        /// <summary>
        ///  Gets an IStimulusProfileSession
        /// </summary>
        /// <returns>IStimulusProfileSession</returns>
        /// <exception cref="NationalInstruments.VeriStand.StimulusProfileSessionNotFoundException">Session not found</exception>
        IStimulusProfileSession GetIStimulusProfileSession(string gatewayAddress, string sessionName, SequenceCallInfo[] sequences, string description);

        /// <summary>
        ///  Gets an IStimulusProfileSession
        /// </summary>
        /// <returns>IStimulusProfileSession</returns>
        /// <exception cref="NationalInstruments.VeriStand.StimulusProfileSessionNotFoundException">Session not found</exception>
        IStimulusProfileSession GetIStimulusProfileSession(string gatewayAddress, string sessionName);

        /// <summary>
        ///  Gets all active gateway projects on a target
        /// </summary>
        /// <returns>string array of all project paths that are currently open on gateway</returns>
        string[] GetActiveProjects(string gatewayIpAddress);

        /// <summary>
        ///  Gets a IProject
        /// </summary>
        /// <returns>IProject</returns>
        IProject GetIProject(string gatewayIpAddress, string projectPath, string username, string password,
            out Error error);

        /// <summary>
        ///  Starts the gateway and the project server
        /// </summary>
        void StartGatewayAndProjectServer();
    }
}
