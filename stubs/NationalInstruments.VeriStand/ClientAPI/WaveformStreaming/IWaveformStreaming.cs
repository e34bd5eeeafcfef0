// Stand-in for NI VeriStand's ClientAPI: the waveform streaming interface, which src/ only passes on.
namespace NationalInstruments.VeriStand.ClientAPI.WaveformStreaming
{
    public interface IWaveformStreaming
    {
    }
}
