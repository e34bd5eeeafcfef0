// Stand-in for NI VeriStand's ClientAPI: a sequence call of a stimulus profile session and its parameter assignments.
using NationalInstruments.VeriStand.Data;

namespace NationalInstruments.VeriStand.ClientAPI
{
    public class SequenceCallInfo
    {
        /// <summary>
        /// This stub drops the background flag and timeout, which the library keeps with the call.
        /// </summary>
        public SequenceCallInfo(string sequenceFilePath, string name, SequenceParameterAssignmentInfo[] parameterAssignments, bool runInBackground, double timeout)
        {
            SequenceFilePath = sequenceFilePath;
            Name = name;
            ParameterAssignments = parameterAssignments;
        }

        public string SequenceFilePath { get; }

        public string Name { get; }

        public SequenceParameterAssignmentInfo[] ParameterAssignments { get; }
    }

    public class SequenceParameterAssignmentInfo
    {
        public SequenceParameterAssignmentInfo(string name, DataResource value)
        {
            Name = name;
            Value = value;
        }

        public string Name { get; }

        public DataResource Value { get; }
    }
}
