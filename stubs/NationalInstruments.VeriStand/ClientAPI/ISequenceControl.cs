// Stand-in for NI VeriStand's ClientAPI: control of one sequence of a stimulus profile session, its state and events.
using System;
using NationalInstruments.VeriStand.Data;

namespace NationalInstruments.VeriStand.ClientAPI
{
    public interface ISequenceControl
    {
        event EventHandler<SequenceStateChangeEventArgs> StateChange;

        event EventHandler<SequenceCompleteEventArgs> SequenceComplete;

        string Name { get; }

        int InstanceNumber { get; }

        IStimulusProfileSession Owner { get; }

        double GetSequenceTime(out Error error);
    }

    public enum SequenceState
    {
        SequenceStateStarted,
        SequenceStatePaused
    }

    public class SequenceStateChangeEventArgs : EventArgs
    {
        public SequenceState state { get; set; }

        public bool aborted { get; set; }
    }

    public class SequenceCompleteEventArgs : EventArgs
    {
        public bool Aborted { get; set; }

        public Error Error { get; set; }

        public DataValue ReturnValue { get; set; }
    }
}
