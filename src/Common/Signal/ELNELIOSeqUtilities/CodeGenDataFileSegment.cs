using System;
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol;
using NationalInstruments.CBSCommon.UsiDotNetApi;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using NationalInstruments.VeriStand.Data;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal
{
    namespace ELNELIOSeqUtilities
    {
        /// <summary>
        /// This class is from a segment a sequence of RT sequence
        /// Due to specialties as for instance reading data from file it is necessary to use separated classes
        /// </summary>
        internal class CodeGenDataFileSegment : CodeGenSimpleSegmentBase
        {
            /// <summary>
            /// The related segment
            /// </summary>
            private IDataFileSegment _segment;

            /// <summary>
            /// Local integer value that stores the currently played out index
            /// </summary>
            private string _currentArrayIndexVarName;

            /// <summary>
            /// Path to the sequence resource copy
            /// </summary>
            private string _customisedBaseSequencePath;

            /// <summary>
            /// Offset from the start value in the file and the value at the start of the segment    
            /// </summary>
            private double _startTimeOffset;

            /// <summary>
            /// Initializes a new instance of the <see cref="CodeGenDataFileSegment"/> class.
            /// </summary>
            /// <param name="segment">The segment. </param>
            /// <param name="activationId">The activation id. </param>
            /// <param name="rtseq">The rt sequence. </param>
            /// <param name="block">The code block where the segment is placed. </param>
            /// <param name="signalActiveVarName">Name of the signal active local variable. </param>
            /// <param name="startTimeVarName">Name of the start time local variable. </param>
            /// <param name="outputVarName">Name of the output local variable. </param>
            public CodeGenDataFileSegment(IDataFileSegment segment, long activationId,
                RealTimeSequence rtseq, Block block, string signalActiveVarName,
                string startTimeVarName, string outputVarName) :
                base(activationId, rtseq, block, signalActiveVarName, startTimeVarName, outputVarName)
            {
                // _segment must be assigned before GenerateBaseSequence reads it. A missing group
                // or channel, or an invalid start or duration, therefore throws from the
                // constructor.
                _segment = segment;
                GenerateBaseSequence();
            }

            /// <summary>
            /// Gets the name of the basic specific sequence
            /// </summary>
            protected override string BaseSequenceName
            {
                get 
                { 
                    return "DataSegmentVal"; 
                }
            }

            /// <summary>
            /// Gets the parameter assignments for the related sequence
            /// </summary>
            protected override IEnumerable<BaseSequenceParameterAssignment> BaseSequenceParameterAssignments
            {
                get
                {
                    // _startTimeOffset is fixed in the constructor. _currentArrayIndexVarName
                    // stays null until GenerateSpecificActiveCode has run.
                    yield return (new BaseSequenceParameterAssignment("StartTimeOffset",
                        new ELNELIOConstSymbol() { Value = _startTimeOffset }));
                    // The interpolation enum is passed as its integer value.
                    yield return (new BaseSequenceParameterAssignment("Interpolation",
                        new ELNELIOConstIntSymbol() { Value = (int)_segment.Interpolation }));
                    yield return (new BaseSequenceParameterAssignment("CurrentArrayIndex",
                        new ELNELIOVariableSymbol(_currentArrayIndexVarName)));
                }
            }

            /// <summary>
            /// Gets the stop trigger.
            /// </summary>
            protected override IWatcher StopTrigger
            {
                get
                {
                    return _segment.StopTrigger;
                }
            }

            /// <summary>
            /// Gets the duration.
            /// </summary>
            protected override IConstSymbol Duration
            {
                get
                {
                    return _segment.Duration;
                }
            }

            /// <summary>
            /// Gets the name of the output parameter
            /// </summary>
            protected override string OutputParamName
            {
                get
                {
                    return "DataOut";
                }
            }

            /// <summary>
            /// Generates the code that has to be executed when the segment is active but not at the start
            /// </summary>
            /// <param name="rtseq">The RealTime sequence</param>
            /// <param name="block">The code block</param>
            protected override void GenerateSpecificActiveCode(RealTimeSequence rtseq, Block block)
            {
                // The U32 index is declared at 0 and reset to 0 in the active block, so each
                // activation starts again at index 0 of the imported arrays.
                _currentArrayIndexVarName = CodeGenUtilities.AddLocalVariable(rtseq, new U32Value(0), "CurrentArrayIndex");

                // initialise CurrentArrayIndex
                CodeGenUtilities.AddAssignment(block, _currentArrayIndexVarName, "0");
            }

            /// <summary>
            /// Gets the path to the base sequence
            /// </summary>
            /// <returns>The path.</returns>
            protected override string GetBaseSequencePath()
            {
                // Returns the customised copy written in the constructor, not the original
                // resource path.
                return _customisedBaseSequencePath;
            }


            /// <summary>
            /// Generates the code of the base sequence from which this one has to derive
            /// Does some special handling
            /// </summary>
            private void GenerateBaseSequence()
            {
                _customisedBaseSequencePath = CodeGenUtilities.GetSequenceResourceCopyPath(BaseSequenceName);
                RealTimeSequence rtsq = new RealTimeSequence(_customisedBaseSequencePath);

                // The DataValues and TimeValues parameters are removed so that local variables
                // with the same names can be added before saving.
                CodeGenUtilities.RemoveParameters(rtsq, new string[] { "DataValues", "TimeValues" });

                #region Handle variable with time array and data array

                ulong startIndex;
                ulong stopIndex;

                // Factor from file time units to seconds. Start, Duration and the min and max
                // timestamps below are all compared in seconds.
                double scale = 1;
                
                using (var usi = new UsiFile(_segment.FileName, NI.USI.tUsiOpenMode.cUsiOpenMode_Read))
                {
                    var channelGroup = Array.Find(usi.GetChannelGroups(), x => x.Name == _segment.GroupName);
                    if (channelGroup == null)
                    {
                        throw new ChannelGroupMissingFromLogFileException(_segment.FileName, _segment.GroupName);
                    }

                    var timeChannel = Array.Find(channelGroup.GetChannels(), x => x.Name == _segment.TimeVectorName);
                    if (timeChannel == null)
                    {
                        throw new ChannelMissingFromLogFileException(_segment.FileName, _segment.GroupName, _segment.TimeVectorName);
                    }
                    string unit = timeChannel.UnitString;
                    // Empty, s and sec mean seconds; ms and msec give 1e-3; us and usec give 1e-6,
                    // all compared case-insensitively. Any other unit keeps scale 1.
                    if (string.IsNullOrEmpty(unit) || (string.Compare(unit, "s", true) == 0) || (string.Compare(unit, "sec", true) == 0))
                    {
                        scale = 1;
                    }
                    else if ((string.Compare(unit, "ms", true) == 0) || (string.Compare(unit, "msec", true) == 0))
                    {
                        scale = 1e-3;
                    }
                    else if ((string.Compare(unit, "us", true) == 0) || (string.Compare(unit, "usec", true) == 0))
                    {
                        scale = 1e-6;
                    }

                    var dataChannel = Array.Find(channelGroup.GetChannels(), x => x.Name == _segment.DataVectorName);
                    if (dataChannel == null)
                    {
                        throw new ChannelMissingFromLogFileException(_segment.FileName, _segment.GroupName, _segment.DataVectorName);
                    }

                    // Both arrays are imported with the same start index and count, so the two
                    // channels must have equal length.
                    if (timeChannel.DataCount != dataChannel.DataCount)
                    {
                        throw new ArgumentException("Time channel and data channel do not have the same length.");
                    }

                    double[] time = null;

                    // Avoid reading all the data since data files could be big and we would then read 
                    // all the data to get just a minimum and a maximum value.
                    double minTimeStamp = timeChannel.GetDataAsDouble(0, 1)[0];
                    // The first and last samples are taken as min and max. That, and the binary
                    // searches below, hold only for ascending timestamps.
                    double maxTimeStamp = timeChannel.GetDataAsDouble(timeChannel.DataCount - 1, 1)[0];
                    if (scale != 1)
                    {
                        minTimeStamp *= scale;
                        maxTimeStamp *= scale;
                    }

                    // Determine the start index
                    double startTimeStamp;

                    // NegativeInfinity starts at the first sample with no offset.
                    if (_segment.Start.Value == Double.NegativeInfinity)
                    { // Case: start at the beginning of the signal 
                        startIndex = 0;
                        startTimeStamp = minTimeStamp;
                        _startTimeOffset = 0;
                    }
                    else
                    {
                        // The start time must lie within [min, max] in seconds, inclusive.
                        if ((_segment.Start.Value < minTimeStamp) || (_segment.Start.Value > maxTimeStamp))
                        {
                            throw new ArgumentException(string.Format("Invalid start timestamp {0} . Timestamp range is [{1}, {2}].",
                                _segment.Start.Value, minTimeStamp, maxTimeStamp));
                        }

                        startTimeStamp = _segment.Start.Value;

                        // The full time array is read at most once and shared with the stop-index
                        // search.
                        if (time == null)
                        {
                            time = timeChannel.GetDataAsDouble(0, timeChannel.DataCount);
                        }

                        // The raw time array is unscaled, so the start is converted back to file
                        // units. For example, 0.5 s with unit ms searches for 500.
                        double searchedValue = _segment.Start.Value;
                        if (scale != 1)
                        {
                            searchedValue = searchedValue / scale;
                        }
                        int index = Array.BinarySearch(time, searchedValue);

                        // Without an exact match, ~index is the first larger sample, and one less
                        // is the last sample before the start. For example, with samples 0, 10, 20
                        // ms and Start 0.015 s, the search for 15 gives index 1 and an offset of
                        // 0.005 s.
                        if (index < 0)
                        {
                            index = ~index; // bitwise negation to get the index from the comparer
                            index--; // results in the biggest time less than the searched timeStamp 
                            _startTimeOffset = startTimeStamp - time[index] * scale;
                        }
                        else
                        {
                            _startTimeOffset = 0;
                        }
                        startIndex = (ulong)index;
                    }

                    // Determine the stop index
                    if (((_segment.StopTrigger == null) || (_segment.StopTrigger is IDurationWatcher)))
                    {
                        if ((_segment.StopTrigger == null) && (_segment.Duration.Value == Double.PositiveInfinity))
                        { // Case: stop at the end of the signal 
                            stopIndex = timeChannel.DataCount - 1;
                        }
                        else
                        {
                            double duration;
                            IDurationWatcher watcher = _segment.StopTrigger as IDurationWatcher;
                            if (watcher != null)
                            {
                                // A duration watcher's duration takes precedence over the
                                // segment's Duration.
                                duration = watcher.Duration;
                            }
                            else
                            {
                                duration = _segment.Duration.Value;
                            }

                            // The end time, start plus duration, must not pass the last timestamp.
                            if (startTimeStamp + duration > maxTimeStamp)
                            {
                                throw new ArgumentException("Duration of DataFileSegment is too large.");
                            }

                            if (time == null)
                            {
                                time = timeChannel.GetDataAsDouble(0, timeChannel.DataCount);
                            }

                            double searchedValue = startTimeStamp + duration;
                            if (scale != 1)
                            {
                                searchedValue = searchedValue / scale;
                            }
                            int index = Array.BinarySearch(time, searchedValue);

                            if (index < 0)
                            {
                                // Without an exact match, ~index is the first sample after the end
                                // time, so the import reaches past the end point. For example,
                                // with samples 0, 10, 20, 30 ms, an end of 0.025 s gives index 3.
                                index = ~index; // bitwise negation to get the index from the comparer
                            }

                            stopIndex = (ulong)index;
                        }
                    }
                    else if (_segment.StopTrigger is IConditionWatcher)
                    {
                        stopIndex = timeChannel.DataCount - 1;
                    }
                    else
                    {
                        throw new UnexpectedErrorException();
                    }
                }

                // Assign sequence variables
                
                ImportedDoubleValueArray time_values = new ImportedDoubleValueArray(_segment.FileName, _segment.GroupName,
                    _segment.TimeVectorName, stopIndex - startIndex + 1, startIndex);
                // Count is stopIndex - startIndex + 1, so both ends are included; start 1 and stop
                // 3 import 3 samples. The scale applies only to the time values, and data values
                // stay as stored.
                time_values.Scale = scale;

                ImportedDoubleValueArray data_values = new ImportedDoubleValueArray(_segment.FileName, _segment.GroupName,
                    _segment.DataVectorName, stopIndex - startIndex + 1, startIndex);

                // Assign new sequence variables to the customized base sequence. 
                rtsq.Variables.LocalVariables.AddLocalVariable(new LocalDeclaration("TimeValues", time_values));
                // Both locals use the names of the parameters removed above.
                rtsq.Variables.LocalVariables.AddLocalVariable(new LocalDeclaration("DataValues", data_values));

                // Saving writes the copy that GetBaseSequencePath returns.
                rtsq.SaveSequence(_customisedBaseSequencePath);

                #endregion
            }

        }
    }
}
