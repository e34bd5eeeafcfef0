/*
 * Builds VeriStand signal description objects behind the ASAM XIL ISignalFactory interface. Each
 * parameterless Create method returns a new, empty segment, description or set. The By... variants
 * check their arguments first, then fill a new object through an object initializer. Checks run in
 * a fixed order and the first failing one decides the error. Most failures come from
 * TestbenchPortExceptionFactory, but the data-file variant throws System argument exceptions. STI
 * and STZ readers and writers are built inside try blocks, so any constructor failure reaches the
 * caller as a common other-fail testbench exception that wraps the original. The factory holds no
 * state, so calls can come in any order.
 */
namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    using System;
    using ASAM.XIL.Implementation.Testbench.Common.Error;
    using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
    using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal;
    using ASAM.XIL.Interfaces.Testbench.Common.Signal;
    using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
    using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
    using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
    using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
    using NationalInstruments.VeriStand.ClientAPI;

    /// <summary>
    /// VeriStand specific implementation of ASAM XIL ISignalFactory
    /// </summary>
    class ELNELIOSignalFactory : ISignalFactory
    {
        /// <summary>
        /// see <see cref="ISignalFactory.CreateSignalDescriptionParameter"/>
        /// </summary>
        public ISignalDescriptionParameter CreateSignalDescriptionParameter(string name, string description, double defaultValue)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateOperationSignalDescription"/>
        /// </summary>
        public IOperationSignalDescription CreateOperationSignalDescription()
        {
            // Returns a fresh, empty description on each call. The caller sets name, operands and
            // operation afterwards, unlike the By... overload further down, which fills them in at
            // once.
            return new ELNELIOOperationSignalDescription();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateRampSegment"/>
        /// </summary>
        public IRampSegment CreateRampSegment()
        {
            return new ELNELIORampSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateRampSegmentBySymbols"/>
        /// </summary>
        public IRampSegment CreateRampSegmentBySymbols(IConstSymbol duration, ISymbol start, ISymbol stop)
        {
            // Rejects zero and negative durations before anything is built. For example, a
            // constant symbol of 0.0 fails here while 0.001 passes. Start and stop are taken as
            // given, without null or range checks.
            if( duration.Value <= 0.0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("duration", "0 < duration <= MAX(A_FLOAT64)");
            }

            // Object initializer assignments run in the order written. Any setter validation on
            // the segment therefore runs after the duration check above, and an exception from it
            // leaves this method without returning a partly filled object.
            return new ELNELIORampSegment
            {
                Duration = duration,
                Start = start,
                Stop = stop,
            };

        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateRampSlopeSegment"/>
        /// </summary>
        public IRampSlopeSegment CreateRampSlopeSegment()
        {
            return new ELNELIORampSlopeSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateRampSlopeSegmentBySymbols"/>
        /// </summary>
        public IRampSlopeSegment CreateRampSlopeSegmentBySymbols(IConstSymbol duration, ISymbol offset, ISymbol slope, IWatcher stopTrigger)
        {
            // Same duration rule as the ramp segment. Offset, slope and stop trigger are passed
            // through unchecked, so a null stop trigger is stored as null.
            if (duration.Value <= 0.0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("duration", "0 < duration <= MAX(A_FLOAT64)");
            }

            return new ELNELIORampSlopeSegment
            {
                Duration = duration,
                Offset = offset,
                Slope = slope,
                StopTrigger = stopTrigger
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateDataFileSegment"/>
        /// </summary>
        public IDataFileSegment CreateDataFileSegment()
        {
            return new ELNELIODataFileSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSignalDescriptionSetSTIReaderByFileName"/>
        /// </summary>
        public ISignalDescriptionSetSTIReader CreateSignalDescriptionSetSTIReaderByFileName(string fileName)
        {
            // The null check sits outside the try block, so a missing name surfaces as an
            // argument-null error rather than being wrapped as a general failure below. An empty
            // string is not rejected here and goes on to the reader constructor.
            if (null == fileName)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("fileName");
            }

            try
            {
                // The reader is created inside the try, so anything its constructor throws is
                // caught and rewrapped below.
                return new ELNELIOSignalDescriptionSetSTIReader(fileName);
            }
            catch (Exception ex)
            {
                // Rethrows as a common other-fail error that carries the caught exception as its
                // cause, together with the fixed extra arguments shown.
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(ex, null, 0ul, "");
            }
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSignalDescriptionSetSTIWriterByFileName"/>
        /// </summary>
        public ISignalDescriptionSetSTIWriter CreateSignalDescriptionSetSTIWriterByFileName(string fileName)
        {
            // Same pattern as the STI reader: null is reported as an argument error, and anything
            // thrown while constructing the writer is rewrapped as a common other-fail error.
            if (null == fileName)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("fileName");
            }

            try
            {
                return new ELNELIOSignalDescriptionSetSTIWriter(fileName);
            }
            catch (Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(ex, null, 0ul, "");
            }
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSignalValueSegmentByValueAndInterpolation"/>
        /// </summary>
        public ISignalValueSegment CreateSignalValueSegmentByValueAndInterpolation(ISignalValue value, InterpolationTypes interpolation)
        {
            // The segment's SignalValue setter also rejects null, but this check runs first. A
            // null value is therefore reported under the parameter name value, not the setter's
            // name. Interpolation is not checked against the enum in this method.
            if (null == value)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("value");
            }

            return new ELNELIOSignalValueSegment
            {
                Interpolation = interpolation,
                SignalValue = value,
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSegmentSignalDescription"/>
        /// </summary>
        public ISegmentSignalDescription CreateSegmentSignalDescription()
        {
            return new ELNELIOSegmentSignalDescription();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateIdleSegment"/>
        /// </summary>
        public IIdleSegment CreateIdleSegment()
        {
            return new ELNELIOIdleSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSegmentSignalDescriptionByName"/>
        /// </summary>
        public ISegmentSignalDescription CreateSegmentSignalDescriptionByName(string name)
        {
            // The name is stored as given, including null or empty, since no check runs before the
            // initializer.
            return new ELNELIOSegmentSignalDescription
            {
                Name = name
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateDataFileSegmentByParameters"/>
        /// </summary>
        public IDataFileSegment CreateDataFileSegmentByParameters(string fileName, string timeVectorName, string dataVectorName, string channelSource, string channelPath, string groupName, string groupSource, string groupPath, IConstSymbol duration, InterpolationTypes interpolation, IConstSymbol start, IWatcher stopTrigger)
        {
            // Every string argument must be non-null and non-empty, and an empty string is
            // reported with ArgumentNullException just like null. Checks run in the order shown,
            // so only the first missing argument is reported. For example, with both groupSource
            // and groupName empty, the error names groupSource because it is checked first.
            if (string.IsNullOrEmpty(fileName))
            {
                throw new System.ArgumentNullException("fileName");
            }

            if (string.IsNullOrEmpty(timeVectorName))
            {
                throw new System.ArgumentNullException("timeVectorName");
            }

            if (string.IsNullOrEmpty(dataVectorName))
            {
                throw new System.ArgumentNullException("dataVectorName");
            }

            if (string.IsNullOrEmpty(channelSource))
            {
                throw new System.ArgumentNullException("channelSource");
            }

            if (string.IsNullOrEmpty(channelPath))
            {
                throw new System.ArgumentNullException("channelPath");
            }

            if (string.IsNullOrEmpty(groupSource))
            {
                throw new System.ArgumentNullException("groupSource");
            }

            if (string.IsNullOrEmpty(groupName))
            {
                throw new System.ArgumentNullException("groupName");
            }

            if (string.IsNullOrEmpty(groupPath))
            {
                throw new System.ArgumentNullException("groupPath");
            }

            // Only presence is checked for duration here. Unlike the other By... methods, its
            // value is not compared against zero in this method.
            if (null == duration)
            {
                throw new System.ArgumentNullException("duration");
            }

            // Enum.IsDefined rejects any value cast from an integer that matches no named member
            // of InterpolationTypes, so such values never reach the segment.
            if (false == Enum.IsDefined(typeof(InterpolationTypes), interpolation))
            {
                throw new System.ArgumentOutOfRangeException("interpolation");
            }

            if (null == start)
            {
                throw new System.ArgumentNullException("start");
            }

            // stopTrigger is the only reference argument left unchecked and may be stored as null;
            // every other argument is known to be non-null by this point.
            return new ELNELIODataFileSegment
            {
                ChannelPath = channelPath,
                ChannelSource = channelSource,
                DataVectorName = dataVectorName,
                Duration = duration,
                FileName = fileName,
                GroupName = groupName,
                GroupPath = groupPath,
                GroupSource = groupSource,
                Interpolation = interpolation,
                Start = start,
                StopTrigger = stopTrigger,
                TimeVectorName = timeVectorName
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSignalDescriptionSetSTZReaderByFileName"/>
        /// </summary>
        public ISignalDescriptionSetSTZReader CreateSignalDescriptionSetSTZReaderByFileName(string fileName)
        {
            // Same shape as the STI reader method: a null name gives an argument-null error, and
            // construction failures are rewrapped as a common other-fail error.
            if (null == fileName)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("fileName");
            }

            try
            {
                return new ELNELIOSignalDescriptionSetSTZReader(fileName);
            }
            catch (Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(ex, null, 0ul, "");
            }
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSignalDescriptionSetSTZWriterByFileName"/>
        /// </summary>
        public ISignalDescriptionSetSTZWriter CreateSignalDescriptionSetSTZWriterByFileName(string fileName)
        {
            // Same shape as the STI writer method: null is rejected before the try, and anything
            // the writer constructor throws is rewrapped.
            if (null == fileName)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("fileName");
            }

            try
            {
                return new ELNELIOSignalDescriptionSetSTZWriter(fileName);
            }
            catch (Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(ex, null, 0ul, "");
            }
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateLoopSegment"/>
        /// </summary>
        public ILoopSegment CreateLoopSegment()
        {
            return new ELNELIOLoopSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateLoopSegmentByLoopCount"/>
        /// </summary>
        public ILoopSegment CreateLoopSegmentByLoopCount(ulong loopCount)
        {
            // The loop count is stored without a range check, so zero is passed through to the
            // segment unchanged.
            return new ELNELIOLoopSegment
            {
                LoopCount = loopCount
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSignalDescriptionSetByReader"/>
        /// </summary>
        public ISignalDescriptionSet CreateSignalDescriptionSetByReader(ISignalDescriptionSetReader reader)
        {
            // Rejected up front, because the call below would otherwise run on a null reader.
            if (null == reader)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("reader");
            }

            ISignalDescriptionSet result;
            // The set comes entirely from the reader's Load, and whatever Load writes to the out
            // parameter is returned. Unlike the file-name factories, this call is not wrapped, so
            // any exception from Load propagates unchanged.
            reader.Load(out result);
            return result;
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateExpSegment"/>
        /// </summary>
        public IExpSegment CreateExpSegment()
        {
            return new ELNELIOExpSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateOperationSegmentBySignalSegmentsAndOperationTypes"/>
        /// </summary>
        public IOperationSegment CreateOperationSegmentBySignalSegmentsAndOperationTypes(ISignalSegment leftSegment, ISignalSegment rightSegment, OperationTypes operation)
        {
            // Both operand segments and the operation are stored as given, with no null or enum
            // checks.
            return new ELNELIOOperationSegment
            {
                LeftSegment = leftSegment,
                RightSegment = rightSegment,
                Operation = operation
            };

        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateNoiseSegment"/>
        /// </summary>
        public INoiseSegment CreateNoiseSegment()
        {
            return new ELNELIONoiseSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateConstSegmentBySymbols"/>
        /// </summary>
        public IConstSegment CreateConstSegmentBySymbols(IConstSymbol duration, IWatcher stopTrigger, ISymbol value)
        {
            // The duration must be strictly positive. The stop trigger and value symbols are not
            // checked here.
            if (duration.Value <= 0.0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("duration", "0 < duration <= MAX(A_FLOAT64)");
            }

            return new ELNELIOConstSegment
            {
                Duration = duration,
                StopTrigger = stopTrigger,
                Value = value
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateOperationSignalDescriptionBySignalDescriptionAndOperationTypes"/>
        /// </summary>
        public IOperationSignalDescription CreateOperationSignalDescriptionBySignalDescriptionAndOperationTypes(string name, ISignalDescription leftsignal, ISignalDescription rightsignal, OperationTypes operation)
        {
            // Name, operand descriptions and operation are stored as given. No argument is
            // checked, matching the segment-level operation factory above.
            return new ELNELIOOperationSignalDescription()
            {
                Name = name,
                LeftSignal = leftsignal,
                RightSignal = rightsignal,
                Operation = operation
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSignalDescriptionSet"/>
        /// </summary>
        public ISignalDescriptionSet CreateSignalDescriptionSet()
        {
            return new ELNELIOSignalDescriptionSet();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateNoiseSegmentBySymbols"/>
        /// </summary>
        public INoiseSegment CreateNoiseSegmentBySymbols(IConstSymbol duration, ISymbol mean, ISymbol sigma, IConstSymbol seed, IWatcher stopTrigger)
        {
            // Only the duration is validated. Mean, sigma, seed and stop trigger reach the segment
            // unchecked.
            if (duration.Value <= 0.0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("duration", "0 < duration <= MAX(A_FLOAT64)");
            }

            return new ELNELIONoiseSegment
            {
                Duration = duration,
                Mean = mean,
                Seed = seed,
                Sigma = sigma,
                StopTrigger = stopTrigger
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSignalValueSegment"/>
        /// </summary>
        public ISignalValueSegment CreateSignalValueSegment()
        {
            return new ELNELIOSignalValueSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateConstSegment"/>
        /// </summary>
        public IConstSegment CreateConstSegment()
        {
            return new ELNELIOConstSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSineSegment"/>
        /// </summary>
        public ISineSegment CreateSineSegment()
        {
            return new ELNELIOSineSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateIdleSegmentByDuration"/>
        /// </summary>
        public IIdleSegment CreateIdleSegmentByDuration(IConstSymbol duration, IWatcher stopTrigger)
        {
            // The same strict positive-duration rule applies. The stop trigger may be null.
            if (duration.Value <= 0.0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("duration", "0 < duration <= MAX(A_FLOAT64)");
            }

            return new ELNELIOIdleSegment
            {
                Duration = duration,
                StopTrigger = stopTrigger
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateExpSegmentBySymbols"/>
        /// </summary>
        public IExpSegment CreateExpSegmentBySymbols(IConstSymbol duration, ISymbol start, ISymbol stop, IWatcher stopTrigger, ISymbol tau)
        {
            // Only the duration is checked here. Start, stop and tau are stored without range
            // checks.
            if (duration.Value <= 0.0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("duration", "0 < duration <= MAX(A_FLOAT64)");
            }

            return new ELNELIOExpSegment
            {
                Duration = duration,
                Start = start,
                Stop = stop,
                StopTrigger = stopTrigger,
                Tau = tau
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSawSegment"/>
        /// </summary>
        public ISawSegment CreateSawSegment()
        {
            return new ELNELIOSawSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSawSegmentBySymbols"/>
        /// </summary>
        public ISawSegment CreateSawSegmentBySymbols(IConstSymbol duration, ISymbol offset, ISymbol amplitude, ISymbol period, ISymbol dutyCycle, ISymbol phase, IWatcher stopTrigger)
        {
            // Three checks run in order: duration, then duty cycle against [0, 1], then phase
            // against [-1, 1]. The first failure decides which argument the error names. For
            // example, a duration of 2.0, a duty cycle of 1.2 and a phase of 3.0 reports
            // dutyCycle. How symbols that are not constant are treated is decided by
            // SignalUtilities.SymbolIsOutOfRange.
            if (duration.Value <= 0.0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("duration", "0 < duration <= MAX(A_FLOAT64)");
            }
            if (SignalUtilities.SymbolIsOutOfRange(dutyCycle, 0.0, 1.0))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("dutyCycle", "0 <= dutyCycle <= +1.0");
            }
            if (SignalUtilities.SymbolIsOutOfRange(phase, -1.0, 1.0))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("phase", "-1.0 <= phase <= +1.0");
            }

            // Offset, amplitude and period are stored without checks in this method.
            return new ELNELIOSawSegment
            {
                Amplitude = amplitude,
                Duration = duration,
                DutyCycle = dutyCycle,
                Offset = offset,
                Period = period,
                Phase = phase,
                StopTrigger = stopTrigger
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreatePulseSegment"/>
        /// </summary>
        public IPulseSegment CreatePulseSegment()
        {
            return new ELNELIOPulseSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreatePulseSegmentBySymbols"/>
        /// </summary>
        public IPulseSegment CreatePulseSegmentBySymbols(IConstSymbol duration, ISymbol offset, ISymbol amplitude, ISymbol period, ISymbol dutyCycle, ISymbol phase, IWatcher stopTrigger)
        {
            // Same checks in the same order as the saw segment: positive duration, duty cycle
            // within [0, 1], then phase within [-1, 1].
            if (duration.Value <= 0.0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("duration", "0 < duration <= MAX(A_FLOAT64)");
            }
            if (SignalUtilities.SymbolIsOutOfRange(dutyCycle, 0.0, 1.0))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("dutyCycle", "0 <= dutyCycle <= +1.0");
            }
            if (SignalUtilities.SymbolIsOutOfRange(phase, -1.0, 1.0))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("phase", "-1.0 <= phase <= +1.0");
            }

            return new ELNELIOPulseSegment
            {
                Amplitude = amplitude,
                Duration = duration,
                DutyCycle = dutyCycle,
                Offset = offset,
                Period = period,
                Phase = phase,
                StopTrigger = stopTrigger
            };
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateOperationSegment"/>
        /// </summary>
        public IOperationSegment CreateOperationSegment()
        {
            return new ELNELIOOperationSegment();
        }

        /// <summary>
        /// see <see cref="ISignalFactory.CreateSineSegmentBySymbols"/>
        /// </summary>
        public ISineSegment CreateSineSegmentBySymbols(IConstSymbol duration, ISymbol offset, ISymbol amplitude, ISymbol period, ISymbol phase, IWatcher stopTrigger)
        {
            // Phase is checked here against [-1, 1], and the segment's Phase setter checks it
            // again for constant symbols. This method does not check the period, but the Period
            // setter rejects null and non-positive constants, and that exception leaves this
            // method unwrapped.
            if (duration.Value <= 0.0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("duration", "0 < duration <= MAX(A_FLOAT64)");
            }
            if (SignalUtilities.SymbolIsOutOfRange(phase, -1.0, 1.0))
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("phase", "-1.0 <= phase <= +1.0");
            }

            // The setters run in the listed order. With a valid duration and phase, a constant
            // period of 0.0 fails at Period after Duration, Offset and Amplitude have already been
            // set, and the object is then discarded.
            return new ELNELIOSineSegment
            {
                Duration = duration,
                Offset = offset,
                Amplitude = amplitude,
                Period = period,
                Phase = phase,
                StopTrigger = stopTrigger
            };
        }

    }
}
