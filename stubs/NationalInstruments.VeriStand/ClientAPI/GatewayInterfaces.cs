// Stand-in for NI VeriStand's ClientAPI: gateway interfaces that src/ only passes on.
namespace NationalInstruments.VeriStand.ClientAPI
{
    public interface IChannelMonitor
    {
    }

    public interface ICalibration2
    {
    }

    public interface IChannelFault
    {
    }

    public interface IAlarm
    {
    }
}
