// Stand-in for NI VeriStand's ClientAPI: the factory handing out the interfaces of the in-process gateway at an address.
using System;
using NationalInstruments.VeriStand.ClientAPI.Logging;
using NationalInstruments.VeriStand.ClientAPI.WaveformStreaming;

namespace NationalInstruments.VeriStand.ClientAPI
{
    public class Factory
    {
        public IChannelMonitor GetChannelMonitor(string gatewayIpAddress)
        {
            return new ChannelMonitor(Gateway.At(gatewayIpAddress));
        }

        public IWaveformStreaming GetIWaveformStreaming(string gatewayIpAddress)
        {
            // This stub throws, unlike VeriStand's Factory, which returns a waveform streaming
            // interface; calibration, channel fault and alarm throw the same way.
            throw new NotImplementedException();
        }

        public IWorkspace2 GetIWorkspace2(string gatewayIpAddress)
        {
            return new Workspace(Gateway.At(gatewayIpAddress));
        }

        public IModelManager2 GetIModelManager2(string gatewayIpAddress)
        {
            return new ModelManager(Gateway.At(gatewayIpAddress));
        }

        public ICalibration2 GetICalibration2(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public IDataLogging GetIDataLogging(string gatewayIpAddress)
        {
            return new DataLogging(Gateway.At(gatewayIpAddress));
        }

        public IChannelFault GetIChannelFault(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public IErrorProviding GetIErrorProviding(string gatewayIpAddress)
        {
            return new ErrorProviding(Gateway.At(gatewayIpAddress));
        }

        public IAlarm GetIAlarm(string name)
        {
            throw new NotImplementedException();
        }

        public IStimulusProfileSession GetIStimulusProfileSession(string gatewayIpAddress, string sessionName, SequenceCallInfo[] sequences, string description)
        {
            return new StimulusProfileSession(Gateway.At(gatewayIpAddress), sessionName, sequences);
        }

        public IStimulusProfileSession GetIStimulusProfileSession(string sessionName, string gatewayIpAddress)
        {
            return StimulusProfileSession.Find(Gateway.At(gatewayIpAddress), sessionName) ?? throw new VeriStandException(ErrorCode.StimulusProfileSessionNotFound, sessionName);
        }

        public string[] GetActiveProjects(string gatewayIpAddress)
        {
            string projectPath = Gateway.At(gatewayIpAddress).ProjectPath;
            return projectPath == null ? new string[0] : new[] { projectPath };
        }

        public IProject GetIProject(string gatewayIpAddress, string projectPath, string username, string password, out Error error)
        {
            error = Error.NoError;
            return new Project(Gateway.At(gatewayIpAddress), projectPath);
        }
    }
}
