// Stand-in for NI VeriStand's ClientAPI: the factory handing out the gateway interfaces.
using System;
using NationalInstruments.VeriStand.ClientAPI.Logging;
using NationalInstruments.VeriStand.ClientAPI.WaveformStreaming;

namespace NationalInstruments.VeriStand.ClientAPI
{
    public class Factory
    {
        public IChannelMonitor GetChannelMonitor(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public IWaveformStreaming GetIWaveformStreaming(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public IWorkspace2 GetIWorkspace2(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public IModelManager2 GetIModelManager2(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public ICalibration2 GetICalibration2(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public IDataLogging GetIDataLogging(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public IChannelFault GetIChannelFault(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public IErrorProviding GetIErrorProviding(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public IAlarm GetIAlarm(string name)
        {
            throw new NotImplementedException();
        }

        public IStimulusProfileSession GetIStimulusProfileSession(string gatewayIpAddress, string sessionName, SequenceCallInfo[] sequences, string description)
        {
            throw new NotImplementedException();
        }

        public IStimulusProfileSession GetIStimulusProfileSession(string sessionName, string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public string[] GetActiveProjects(string gatewayIpAddress)
        {
            throw new NotImplementedException();
        }

        public IProject GetIProject(string gatewayIpAddress, string projectPath, string username, string password, out Error error)
        {
            throw new NotImplementedException();
        }
    }
}
