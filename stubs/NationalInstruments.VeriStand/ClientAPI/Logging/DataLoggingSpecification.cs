// Stand-in for NI VeriStand's ClientAPI: what a data logging session logs, when and how.
using NationalInstruments.VeriStand.VMWrapper;

namespace NationalInstruments.VeriStand.ClientAPI.Logging
{
    public class DataLoggingSpecification
    {
        public DataLoggingSpecification(TdmsLogFile logFile)
        {
            LogFile = logFile;
        }

        public TdmsLogFile LogFile { get; }

        public Trigger StartTrigger { get; set; }

        public double PreTriggerDuration { get; set; }

        public Trigger StopTrigger { get; set; }

        public double PostTriggerDuration { get; set; }

        public long RetriggerCount { get; set; }

        public bool SegmentFileOnTrigger { get; set; }

        public TimeSegmentingSpecification SegmentingSpecification { get; set; }

        public bool LogDataAtTargetRate { get; set; }

        public double CustomRate { get; set; }

        public int MinimumBufferSize { get; set; }

        public bool StopLogOnDataLoss { get; set; }
    }

    public class TimeSegmentingSpecification
    {
        /// <summary>
        /// This stub drops the maximum file count, which the library uses to cap the number of
        /// segment files.
        /// </summary>
        public TimeSegmentingSpecification(int maximumFileCount, double segmentDuration)
        {
            SegmentDuration = segmentDuration;
        }

        public double SegmentDuration { get; }
    }
}
