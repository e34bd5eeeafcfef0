// Stand-in for NI VeriStand's sequence compilation error: the events the compiler reported.
namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi
{
    public class StimulusProfileCompilationException : VeriStandException
    {
        public StimulusProfileCompilationException(CompilationEvent[] events)
            : base(ErrorCode.SequenceCompilationFailed)
        {
            Events = events;
        }

        public CompilationEvent[] Events { get; }
    }

    public class CompilationEvent
    {
        public CompilationEvent(string message)
        {
            Message = message;
        }

        public string Message { get; }
    }
}
