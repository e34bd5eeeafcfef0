/*
 * Converts an in-memory XIL signal generator into the STI object model that the STI serializer
 * writes to XML, and exposes the result through SignalDescriptionFile. All the work happens in the
 * constructor. It rejects cyclic signal dependencies, picks a directory for MAT files, then
 * converts the assignments, the custom properties and the signal description set. Signal
 * descriptions are converted through a work queue: the top-level ones are queued first, and every
 * signal reached through a signal symbol or an operation operand gets an ID and is queued too, so
 * the output holds that closure of referenced signals. Signal value segments write their vectors
 * to new MATLAB files as a side effect of conversion.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using NationalInstruments.CBSCommon.UsiDotNetApi;
using NationalInstruments.VeriStand;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI
{
    /// <summary>
    /// Each instance converts exactly one generator; the queue, the converted set and the ID
    /// counter are never reset, so the object is not reused after construction.
    /// </summary>
    internal class AsamToSti
    {
        /// <summary>
        /// Combined with signalIDSuffix to build IDs such as ID_SIGNAL_0, ID_SIGNAL_1 and so on.
        /// </summary>
        private const string IdPrefix = "ID_SIGNAL_";
        /// <summary>
        /// Holds the signals already emitted, so a signal queued more than once (as a top-level
        /// entry and as a reference, or through several references) is converted only once.
        /// </summary>
        private HashSet<ISignalDescription> convertedAsamSignals;
        /// <summary>
        /// The output in the order signals are dequeued: top-level signals in set order first, then
        /// referenced signals in the order they were discovered.
        /// </summary>
        private List<SignalDescriptionType> convertedStiSignals;
        /// <summary>
        /// FIFO queue of signals still to convert; references found while converting one signal are
        /// appended here rather than converted recursively.
        /// </summary>
        private Queue<ISignalDescription> toBeConvertedAsamSignals;
        /// <summary>
        /// Keeps the ID handed out for each signal, so every reference to the same signal and that
        /// signal's own id attribute carry the same string.
        /// </summary>
        private Dictionary<ISignalDescription, string> signalIDs;
        /// <summary>
        /// Starts at the default value 0 and grows by one per new signal, so IDs stay unique within
        /// one conversion.
        /// </summary>
        private ulong signalIDSuffix;
        /// <summary>
        /// Built once by the constructor and returned unchanged by the SignalDescriptionFile
        /// property.
        /// </summary>
        private SignalDescriptionFile signalGeneratorSti;
        /// <summary>
        /// Target folder for the MAT files written for signal value segments; the STI document
        /// stores only file names relative to it.
        /// </summary>
        private string matFilesDir;

        /// <summary>
        /// Validates the generator and runs the whole conversion eagerly, so construction may
        /// create a directory and write MAT files.
        /// </summary>
        public AsamToSti(ISignalGenerator signalGenerator, string matFilesDir)
        {
            if (signalGenerator == null)
            {
                throw new ArgumentNullException("signalGenerator.");
            }

            // The collections must exist before ConvertSignalGenerator runs, because ID generation
            // and the work queue use them during conversion.
            this.convertedAsamSignals = new HashSet<ISignalDescription>();
            this.convertedStiSignals = new List<SignalDescriptionType>();
            this.toBeConvertedAsamSignals = new Queue<ISignalDescription>();
            this.signalIDs = new Dictionary<ISignalDescription, string>();

            this.matFilesDir = matFilesDir;

            //First stage validation
            Stack<Object> parents = new Stack<object>();

            // Checks the description set for a dependency cycle before anything is converted or
            // any file is written, and rejects it with DependenciesCycleException.
            if (SignalUtilities.HasCycle(signalGenerator.SignalDescriptionSet, ref parents))
            {
                throw new DependenciesCycleException();
            }

            // A null or empty directory falls back to the system temp path, so ConvertSignalValues
            // always has a place to write MAT files.
            if (String.IsNullOrEmpty(this.matFilesDir))
            {
                this.matFilesDir = Path.GetTempPath();
            }

            // Runs last, after the directory default is settled, because converting signal value
            // segments depends on matFilesDir.
            this.signalGeneratorSti = this.ConvertSignalGenerator(signalGenerator);
        }

        public SignalDescriptionFile SignalDescriptionFile
        {
            get
            {
                return this.signalGeneratorSti;
            }
        }

        #region StiGeneratorGenerator

        /// <summary>
        /// Returns the ID already assigned to sd, or assigns the next one. Example: the first
        /// signal asked for gets ID_SIGNAL_0, a second gets ID_SIGNAL_1, and asking for the first
        /// again returns ID_SIGNAL_0. A signal can get its ID when it is first referenced, before
        /// it is converted, which lets references point at signals emitted later.
        /// </summary>
        private string GenerateSignalDescriptionID(ISignalDescription sd)
        {
            if (this.signalIDs.ContainsKey(sd))
            {
                return this.signalIDs[sd];
            }

            // The post-increment builds the ID from the current counter value and then advances it
            // for the next signal.
            string signalID = $"{IdPrefix}{this.signalIDSuffix++}";
            this.signalIDs.Add(sd, signalID);

            return signalID;
        }

        /// <summary>
        /// The object initializer evaluates in source order, so assignments and custom properties
        /// are converted before the signal description set, which drives the queue. The version
        /// comes from StiToAsam so that writer and reader use the same STI version.
        /// </summary>
        private SignalDescriptionFile ConvertSignalGenerator(ISignalGenerator sg)
        {
            return new SignalDescriptionFile
            {
                version = StiToAsam.Version,
                Assignments = this.ConvertAssignments(sg.Assignments),
                CustomProperties = this.ConvertCustomProperties(sg.CustomProperties),
                SignalDescriptionSet = this.ConvertSignalDescriptionSet(sg.SignalDescriptionSet)
            };
        }

        #endregion StiGeneratorGenerator

        #region SignalDescriptionSet

        /// <summary>
        /// Seeds the queue with every top-level signal, then drains it. Converting a signal can
        /// enqueue more signals, so the loop runs until no new references appear. Example: a set
        /// holding only A, where A is an operation on B and C, dequeues A, which enqueues B and C;
        /// both are converted next, giving [A, B, C].
        /// </summary>
        private SignalDescriptionSetType ConvertSignalDescriptionSet(ISignalDescriptionSet sds)
        {
            foreach (var sd in sds)
            {
                this.toBeConvertedAsamSignals.Enqueue(sd);
            }

            while (this.toBeConvertedAsamSignals.Count > 0)
            {
                ISignalDescription asamSD = this.toBeConvertedAsamSignals.Dequeue();
                // Signals already emitted are skipped, which stops a signal referenced several
                // times from producing duplicate entries.
                if (!this.convertedAsamSignals.Contains(asamSD))
                {
                    // The signal is marked converted only after its conversion returns, and the
                    // output list keeps dequeue order.
                    SignalDescriptionType stiSD = ConvertSignalDescription(asamSD);
                    this.convertedAsamSignals.Add(asamSD);
                    this.convertedStiSignals.Add(stiSD);
                }
            }

            // Create description file
            return new SignalDescriptionSetType
            {
                SignalDescription = this.convertedStiSignals.ToArray(),
                name = sds.Name,
                Comment = sds.Comment,
                CustomProperties = this.ConvertCustomProperties(sds.CustomProperties),
            };
        }

        /// <summary>
        /// Fills the fields shared by all descriptions, then sets Item to a segment or an operation
        /// body. The id reuses any ID already handed out when the signal was referenced earlier.
        /// </summary>
        private SignalDescriptionType ConvertSignalDescription(ISignalDescription sd)
        {
            var signalDescription = new SignalDescriptionType()
            {
                name = sd.Name,
                Comment = sd.Comment,
                CustomProperties = this.ConvertCustomProperties(sd.CustomProperties),
                id = this.GenerateSignalDescriptionID(sd),
            };

            // Segment descriptions are tested before operation descriptions, so an object matching
            // both is converted as a segment.
            if (sd is ISegmentSignalDescription)
            {
                // Convert the Segment
                signalDescription.Item = this.ConvertSegmentSignalDescription(sd as ISegmentSignalDescription);
            }
            else if (sd is IOperationSignalDescription)
            {
                // Convert the signal Operation
                signalDescription.Item = this.ConvertOperationSignalDescription(sd as IOperationSignalDescription);
            }
            else
            {
                // Any description that is neither a segment nor an operation description stops the
                // whole conversion with this exception.
                throw new UnexpectedErrorException();
            }

            return signalDescription;
        }

        /// <summary>
        /// Copies a string dictionary into an array of key/value entries in the dictionary's
        /// enumeration order. A null dictionary gives null, and an empty one gives an empty array.
        /// </summary>
        private CustomPropertiesType ConvertCustomProperties(IDictionary<string, string> cp)
        {
            if (cp == null)
            {
                return null;
            }

            CustomPropertiesType cpt = new CustomPropertiesType();

            // The array is sized from Count, and index walks it in step with the enumeration, so
            // each slot is filled exactly once.
            var entryArray = new KeyValuePairType[cp.Count];
            int index = 0;
            foreach (var pair in cp)
            {
                var entry = new KeyValuePairType();
                entry.key = pair.Key;
                entry.value = pair.Value;

                entryArray[index] = entry;
                index++;
            }

            cpt.Entry = entryArray;

            return cpt;
        }

        #endregion SignalDescriptionSet

        #region SignalDescription

        /// <summary>
        /// Converts an ordered segment list together with its loop count; each segment goes through
        /// ConvertSignalSegment, which may in turn queue referenced signals.
        /// </summary>
        private SegmentSignalDescriptionType ConvertSegmentSignalDescription(ISegmentSignalDescription ssd)
        {
            if (ssd == null)
            {
                return null;
            }

            var segmentSignalDescription = new SegmentSignalDescriptionType()
            {
                loopCount = (uint)ssd.LoopCount
            };

            // A list of object is used because the converted segments are of different STI types.
            var orderedSegments = new List<object>();
            foreach (var seg in ssd)
            {
                orderedSegments.Add(this.ConvertSignalSegment(seg));
            }

            segmentSignalDescription.OrderedSegments = orderedSegments.ToArray();
            // Under the XmlSerializer Specified convention, a zero loop count leaves
            // loopCountSpecified false, so the loopCount attribute is omitted rather than written
            // as 0.
            segmentSignalDescription.loopCountSpecified = ssd.LoopCount != 0;
            segmentSignalDescription.name = ssd.Name;

            return segmentSignalDescription;
        }

        /// <summary>
        /// Duration and Seed-style fields accept only constant symbols, while Value may be any
        /// symbol kind, including a signal reference.
        /// </summary>
        private ConstSegmentType ConvertConstantSegment(IConstSegment cs)
        {
            return new ConstSegmentType()
            {
                Comment = cs.Comment,
                CustomProperties = this.ConvertCustomProperties(cs.CustomProperties),
                Duration = this.ConvertConstSymbol(cs.Duration),
                StopTrigger = this.ConvertStopTrigger(cs.StopTrigger),
                Value = this.ConvertSymbol(cs.Value),
            };
        }

        /// <summary>
        /// Copies the file and channel locators as they are; unlike signal value segments, no data
        /// file is read or written here.
        /// </summary>
        private DataFileSegmentType ConvertDataSegment(IDataFileSegment dfs)
        {
            return new DataFileSegmentType
            {
                ChannelPath = dfs.ChannelPath,
                ChannelSource = dfs.ChannelSource,
                Comment = dfs.Comment,
                CustomProperties = this.ConvertCustomProperties(dfs.CustomProperties),
                DataVectorName = dfs.DataVectorName,
                Duration = this.ConvertConstSymbol(dfs.Duration),
                FileName = dfs.FileName,
                GroupName = dfs.GroupName,
                GroupPath = dfs.GroupPath,
                GroupSource = dfs.GroupSource,
                Interpolation = this.ConvertInterpolation(dfs.Interpolation),
                Start = this.ConvertConstSymbol(dfs.Start),
                StopTrigger = this.ConvertStopTrigger(dfs.StopTrigger),
                TimeVectorName = dfs.TimeVectorName,
            };
        }

        /// <summary>
        /// Start, Stop and Tau may be any symbol kind; Duration is always a constant.
        /// </summary>
        private ExpSegmentType ConvertExpSegment(IExpSegment es)
        {
            return new ExpSegmentType
            {
                Comment = es.Comment,
                CustomProperties = this.ConvertCustomProperties(es.CustomProperties),
                Duration = this.ConvertConstSymbol(es.Duration),
                Start = this.ConvertSymbol(es.Start),
                Stop = this.ConvertSymbol(es.Stop),
                StopTrigger = this.ConvertStopTrigger(es.StopTrigger),
                Tau = this.ConvertSymbol(es.Tau),
            };
        }

        /// <summary>
        /// Idle segments carry only a duration and an optional stop trigger.
        /// </summary>
        private IdleSegmentType ConvertIdleSegment(IIdleSegment ids)
        {
            return new IdleSegmentType
            {
                Comment = ids.Comment,
                CustomProperties = this.ConvertCustomProperties(ids.CustomProperties),
                Duration = this.ConvertConstSymbol(ids.Duration),
                StopTrigger = this.ConvertStopTrigger(ids.StopTrigger),
            };
        }

        /// <summary>
        /// Mean and Sigma may be any symbol kind, while Seed and Duration must be constants.
        /// </summary>
        private NoiseSegmentType ConvertNoiseSegment(INoiseSegment ns)
        {
            return new NoiseSegmentType
            {
                Comment = ns.Comment,
                CustomProperties = this.ConvertCustomProperties(ns.CustomProperties),
                Duration = this.ConvertConstSymbol(ns.Duration),
                Mean = this.ConvertSymbol(ns.Mean),
                Seed = this.ConvertConstSymbol(ns.Seed),
                Sigma = this.ConvertSymbol(ns.Sigma),
                StopTrigger = this.ConvertStopTrigger(ns.StopTrigger),
            };
        }

        /// <summary>
        /// Each operand is optional; a present operand is wrapped and converted through
        /// ConvertSignalSegment, so nested operation segments are converted depth-first.
        /// </summary>
        private OperationSegmentType ConvertOperationSegment(IOperationSegment os)
        {
            var oSeg = new OperationSegmentType()
            {
                Comment = os.Comment,
                CustomProperties = this.ConvertCustomProperties(os.CustomProperties),
            };

            var op = new OperationSegmentTypeOperation();
            if (os.LeftSegment != null)
            {
                op.LeftSegment = new OperationSegmentTypeOperationSegment();
                op.LeftSegment.Item = this.ConvertSignalSegment(os.LeftSegment);
            }

            if (os.RightSegment != null)
            {
                op.RightSegment = new OperationSegmentTypeOperationSegment();
                op.RightSegment.Item = this.ConvertSignalSegment(os.RightSegment);
            }

            oSeg.Operation = op;
            // oSeg.Operation is the same object as op, so this sets the operator on the operation
            // built above; an unsupported operator throws here.
            oSeg.Operation.value = this.ConvertOperationType(os.Operation);

            return oSeg;
        }

        /// <summary>
        /// Every waveform parameter may be any symbol kind; only Duration must be a constant.
        /// </summary>
        private PulseSegmentType ConvertPulseSegment(IPulseSegment ps)
        {
            return new PulseSegmentType
            {
                Amplitude = this.ConvertSymbol(ps.Amplitude),
                Comment = ps.Comment,
                CustomProperties = this.ConvertCustomProperties(ps.CustomProperties),
                Duration = this.ConvertConstSymbol(ps.Duration),
                DutyCycle = this.ConvertSymbol(ps.DutyCycle),
                Offset = this.ConvertSymbol(ps.Offset),
                Period = this.ConvertSymbol(ps.Period),
                Phase = this.ConvertSymbol(ps.Phase),
                StopTrigger = this.ConvertStopTrigger(ps.StopTrigger),
            };
        }

        /// <summary>
        /// Start and Stop may be any symbol kind; Duration must be a constant.
        /// </summary>
        private RampSegmentType ConvertRampSegment(IRampSegment rs)
        {
            return new RampSegmentType
            {
                Comment = rs.Comment,
                CustomProperties = this.ConvertCustomProperties(rs.CustomProperties),
                Duration = this.ConvertConstSymbol(rs.Duration),
                Start = this.ConvertSymbol(rs.Start),
                Stop = this.ConvertSymbol(rs.Stop),
            };
        }

        /// <summary>
        /// Offset and Slope may be any symbol kind; Duration must be a constant.
        /// </summary>
        private RampSlopeSegmentType ConvertRampSlopeSegment(IRampSlopeSegment rss)
        {
            return new RampSlopeSegmentType
            {
                Comment = rss.Comment,
                CustomProperties = this.ConvertCustomProperties(rss.CustomProperties),
                Duration = this.ConvertConstSymbol(rss.Duration),
                Offset = this.ConvertSymbol(rss.Offset),
                Slope = this.ConvertSymbol(rss.Slope),
                StopTrigger = this.ConvertStopTrigger(rss.StopTrigger),
            };
        }

        /// <summary>
        /// Same parameter set as the pulse segment, mapped onto the saw STI type.
        /// </summary>
        private SawSegmentType ConvertSawSegment(ISawSegment ss)
        {
            return new SawSegmentType
            {
                Amplitude = this.ConvertSymbol(ss.Amplitude),
                Comment = ss.Comment,
                CustomProperties = this.ConvertCustomProperties(ss.CustomProperties),
                Duration = this.ConvertConstSymbol(ss.Duration),
                DutyCycle = this.ConvertSymbol(ss.DutyCycle),
                Offset = this.ConvertSymbol(ss.Offset),
                Period = this.ConvertSymbol(ss.Period),
                Phase = this.ConvertSymbol(ss.Phase),
                StopTrigger = this.ConvertStopTrigger(ss.StopTrigger),
            };
        }

        /// <summary>
        /// The only segment whose conversion writes a file: ConvertSignalValues stores the vectors
        /// in a MAT file and returns its name.
        /// </summary>
        private SignalValueSegmentType ConvertSignalValueSegment(ISignalValueSegment svs)
        {
            return new SignalValueSegmentType
            {
                Comment = svs.Comment,
                CustomProperties = this.ConvertCustomProperties(svs.CustomProperties),
                Interpolation = this.ConvertInterpolation(svs.Interpolation),
                SignalValues = this.ConvertSignalValues(svs.SignalValue),
            };
        }

        /// <summary>
        /// Same parameters as the pulse segment without DutyCycle.
        /// </summary>
        private SineSegmentType ConvertSineSegment(ISineSegment ss)
        {
            return new SineSegmentType
            {
                Amplitude = this.ConvertSymbol(ss.Amplitude),
                Comment = ss.Comment,
                CustomProperties = this.ConvertCustomProperties(ss.CustomProperties),
                Duration = this.ConvertConstSymbol(ss.Duration),
                Offset = this.ConvertSymbol(ss.Offset),
                Period = this.ConvertSymbol(ss.Period),
                Phase = this.ConvertSymbol(ss.Phase),
                StopTrigger = this.ConvertStopTrigger(ss.StopTrigger),
            };
        }

        /// <summary>
        /// Nested segments are converted recursively through ConvertSignalSegment; a loop with no
        /// children keeps Segments null, so no empty container is emitted.
        /// </summary>
        private LoopSegmentType ConvertLoopSegment(ILoopSegment ils)
        {
            var segment = new LoopSegmentType();
            segment.Comment = ils.Comment;

            segment.CustomProperties = this.ConvertCustomProperties(ils.CustomProperties);
            segment.LoopCount = (uint)ils.LoopCount;

            // Do not export empty loop segments
            if (ils.Count > 0)
            {
                // Loop contains nested elements
                var seg = new LoopSegmentTypeSegments();

                var lSegments = new List<object>();
                foreach (var nSeg in ils)
                {
                    lSegments.Add(this.ConvertSignalSegment(nSeg));
                }

                seg.Items = lSegments.ToArray();
                segment.Segments = seg;
            }

            return segment;
        }

        /// <summary>
        /// Dispatches on the first interface the segment implements, in the order tested here, so
        /// an object matching several interfaces takes the earliest branch. The result is typed
        /// object because the STI segment types have no common base used here.
        /// </summary>
        private object ConvertSignalSegment(ISignalSegment ss)
        {
            object seg;
            // Convert the Segment
            if (ss is IConstSegment)
            {
                // segment Const
                seg = this.ConvertConstantSegment((IConstSegment)ss);
            }
            else if (ss is IDataFileSegment)
            {
                // segment Data
                seg = this.ConvertDataSegment((IDataFileSegment)ss);
            }
            else if (ss is IExpSegment)
            {
                // segment Exp
                seg = this.ConvertExpSegment((IExpSegment)ss);
            }
            else if (ss is IIdleSegment)
            {
                // segment Idle
                seg = this.ConvertIdleSegment((IIdleSegment)ss);
            }
            else if (ss is ILoopSegment)
            {
                // segment Loop
                seg = this.ConvertLoopSegment((ILoopSegment)ss);
            }
            else if (ss is INoiseSegment)
            {
                // segment noise
                seg = this.ConvertNoiseSegment((INoiseSegment)ss);
            }
            else if (ss is IOperationSegment)
            {
                // segment Operation
                seg = this.ConvertOperationSegment((IOperationSegment)ss);
            }
            else if (ss is IPulseSegment)
            {
                // segment pulse
                seg = this.ConvertPulseSegment((IPulseSegment)ss);
            }
            else if (ss is IRampSegment)
            {
                // segment Ramp
                seg = this.ConvertRampSegment((IRampSegment)ss);
            }
            else if (ss is IRampSlopeSegment)
            {
                // segment RampSlope
                seg = this.ConvertRampSlopeSegment((IRampSlopeSegment)ss);
            }
            else if (ss is ISawSegment)
            {
                // segment saw
                seg = this.ConvertSawSegment((ISawSegment)ss);
            }
            else if (ss is ISignalValueSegment)
            {
                // segment signal value
                seg = this.ConvertSignalValueSegment((ISignalValueSegment)ss);
            }
            else if (ss is ISineSegment)
            {
                // segment sine
                seg = this.ConvertSineSegment((ISineSegment)ss);
            }
            else
            {
                // A segment kind with no branch here aborts the whole conversion.
                throw new NotImplementedException("Unknown segment type");
            }

            return seg;
        }

        #endregion SignalDescription

        #region Atributes

        /// <summary>
        /// Only the value is carried over into the STI constant symbol.
        /// </summary>
        private ConstSymbol ConvertConstSymbol(IConstSymbol isym)
        {
            var cs = new ConstSymbol();
            cs.Value = isym.Value;
            return cs;
        }

        /// <summary>
        /// Writes a reference by ID and queues the referenced signal, which is how signals outside
        /// the top-level set reach the output. Queuing a signal that is already converted is
        /// harmless, because the drain loop skips it.
        /// </summary>
        private SignalSymbol ConvertSignalSymbol(ISignalSymbol iss)
        {
            var ss = new SignalSymbol();
            ss.Value = this.GenerateSignalDescriptionID(iss.Signal);
            this.toBeConvertedAsamSignals.Enqueue(iss.Signal);

            return ss;
        }

        private StringSymbol ConvertStringSymbol(IStringSymbol iss)
        {
            var ss = new StringSymbol();
            ss.Value = iss.Value;
            return ss;
        }

        /// <summary>
        /// A null symbol gives null; any other symbol kind is rejected with
        /// UnexpectedErrorException.
        /// </summary>
        private SymbolType ConvertSymbol(ISymbol st)
        {
            if (st == null)
            {
                return null;
            }

            if (st is IConstSymbol)
            {
                return this.ConvertConstSymbol((IConstSymbol)st);
            }
            else if (st is ISignalSymbol)
            {
                return this.ConvertSignalSymbol((ISignalSymbol)st);
            }
            else if (st is IStringSymbol)
            {
                return this.ConvertStringSymbol((IStringSymbol)st);
            }
            else
            {
                throw new UnexpectedErrorException();
            }
        }

        /// <summary>
        /// Operands are stored as ID references and queued for conversion, not inlined, so the same
        /// operand signal shared by several operations appears once in the output.
        /// </summary>
        private OperationSignalDescriptionType ConvertOperationSignalDescription(IOperationSignalDescription osd)
        {
            var operationSignal = new OperationSignalDescriptionType();
            operationSignal.Operation = new OperationSignalType();

            if (osd.LeftSignal != null)
            {
                operationSignal.Operation.LeftSignal = new SignalRefType() { value = this.GenerateSignalDescriptionID(osd.LeftSignal) };
                this.toBeConvertedAsamSignals.Enqueue(osd.LeftSignal);
            }

            if (osd.RightSignal != null)
            {
                operationSignal.Operation.RightSignal = new SignalRefType() { value = this.GenerateSignalDescriptionID(osd.RightSignal) };
                this.toBeConvertedAsamSignals.Enqueue(osd.RightSignal);
            }

            operationSignal.Operation.value = this.ConvertOperationType(osd.Operation);
            return operationSignal;
        }

        /// <summary>
        /// Turns both vectors into double arrays, picks the channel names, writes them into a new
        /// MAT file in matFilesDir and returns a description that names the file and both channels.
        /// </summary>
        private SignalValuesType ConvertSignalValues(ISignalValue sv)
        {
            var valuesType = new SignalValuesType();

            double[] timeVector = DataTypeConvertor.GetDoubleArrayFromVectorValue(sv.XVector);
            double[] dataVector = DataTypeConvertor.GetDoubleArrayFromVectorValue(sv.FcnValues);

            // An unnamed vector falls back to a fixed channel name, because the STI entry and the
            // MAT channel both need a name.
            if (String.IsNullOrEmpty(sv.XVector.Attributes.Name))
            {
                valuesType.TimeVectorName = "TimeVector";
            }
            else
            {
                valuesType.TimeVectorName = sv.XVector.Attributes.Name;
            }

            if (String.IsNullOrEmpty(sv.FcnValues.Attributes.Name))
            {
                valuesType.DataVectorName = "DataVector";
            }
            else
            {
                valuesType.DataVectorName = sv.FcnValues.Attributes.Name;
            }

            // The directory may not exist yet, for example a fresh folder chosen for the output
            // file, so it is created before writing.
            if (!Directory.Exists(this.matFilesDir))
            {
                Directory.CreateDirectory(this.matFilesDir);
            }

            // The name comes from the current time down to milliseconds; if that file already
            // exists, the loop retries until the clock gives an unused name, so an existing file
            // is never overwritten.
            do
            {
                valuesType.fileName = DateTime.Now.ToString("yyyy-dd-M-HH-mm-ss-fff") + ".mat";
            } while (File.Exists(Path.Combine(this.matFilesDir, valuesType.fileName)));

            // The file is opened in new read/write mode with the MatLab format, and the using
            // block disposes it after the commit.
            using (UsiFile usiFile = new UsiFile(Path.Combine(this.matFilesDir, valuesType.fileName), "MatLab", NI.USI.tUsiOpenMode.USI_FILE_NEW_READ_WRITE))
            {
                UsiChannelGroup[] channelGroups = new UsiChannelGroup[]
                {
                    // Constructor accepts null, but throws an usiException. Add string.empty parameter.
                    new UsiChannelGroup(string.Empty)
                };
                // A single group holds both channels; it is registered on the file before its
                // channels are set.
                usiFile.SetChannelGroups(channelGroups);

                // create UsiChannels for DataArray
                UsiChannel usiChannelTimeVector = new UsiChannel(valuesType.TimeVectorName, NI.USI.tUsiType.USI_DOUBLE, string.Empty);
                // Both channels are typed as doubles to match the arrays produced above.
                UsiChannel usiChannelDataVector = new UsiChannel(valuesType.DataVectorName, NI.USI.tUsiType.USI_DOUBLE, string.Empty);
                UsiChannel[] usiChannelsArray = new UsiChannel[]
                {
                            usiChannelTimeVector, usiChannelDataVector
                };

                // Add Usi channels to group
                channelGroups[0].SetChannels(usiChannelsArray);

                // Add data to UsiChannels
                usiChannelTimeVector.AppendDoubleData(timeVector);
                // Time and data are appended separately, so a difference in their lengths is
                // passed through to the file unchanged.
                usiChannelDataVector.AppendDoubleData(dataVector);

                // Write down all changes to disk. usiFile will be disposed afterwards
                usiFile.CommitTransaction();
            }

            // Only the bare file name is returned; a reader resolves it against the STI file's
            // directory, which is the directory STIFileIO passes in when saving.
            return valuesType;
        }

        /// <summary>
        /// Converts an optional stop trigger: null gives null, a condition watcher keeps its
        /// condition and timeout, and a duration watcher keeps its duration.
        /// </summary>
        private WatcherType ConvertStopTrigger(IWatcher watcher)
        {
            if (watcher == null)
            {
                return null;
            }

            WatcherType watcherType;
            if (watcher is IConditionWatcher)
            {
                string condition = ((IConditionWatcher)watcher).Condition;

                watcherType = new ConditionWatcher();
                ((ConditionWatcher)watcherType).Condition = condition;
                ((ConditionWatcher)watcherType).Timeout = ((IConditionWatcher)watcher).TimeOut;
            }
            else if (watcher is IDurationWatcher)
            {
                watcherType = new DurationWatcher();
                ((DurationWatcher)watcherType).Duration = ((IDurationWatcher)watcher).Duration;
            }
            else
            {
                // Watcher kinds other than condition and duration abort the conversion.
                throw new UnexpectedErrorException();
            }

            return watcherType;
        }

        #endregion Atributes

        #region EnumConversion

        /// <summary>
        /// Maps the three supported interpolation modes one to one; any other value throws
        /// NotImplementedException.
        /// </summary>
        private InterpolationType ConvertInterpolation(InterpolationTypes it)
        {
            var interpolation = new InterpolationType();
            switch (it)
            {
                case InterpolationTypes.Backward:
                    interpolation.value = InterpolationEnumType.eBackward;
                    break;

                case InterpolationTypes.Forward:
                    interpolation.value = InterpolationEnumType.eForward;
                    break;

                case InterpolationTypes.Linear:
                    interpolation.value = InterpolationEnumType.eLinear;
                    break;

                default:
                    throw new NotImplementedException();
            }

            return interpolation;
        }

        /// <summary>
        /// Only addition and multiplication have STI equivalents here; any other operation throws
        /// NotImplementedException.
        /// </summary>
        private OperationEnumType ConvertOperationType(OperationTypes ot)
        {
            if (ot == OperationTypes.Addition)
            {
                return OperationEnumType.eAdd;
            }
            else if (ot == OperationTypes.Multiplication)
            {
                return OperationEnumType.eMult;
            }
            else
            {
                throw new NotImplementedException();
            }
        }

        #endregion EnumConversion

        #region Assignments

        /// <summary>
        /// The mapping contains the assignments. It is defined as dictionary. The key is the link path along a data model.
        /// The value contains the source object (the right side of the assignment operator in a _.m file).
        /// </summary>
        private MappingType ConvertAssignments(IDictionary<string, string> assignments)
        {
            // A null dictionary yields a null mapping, and an empty one yields a mapping with a
            // zero-length Link array.
            if (assignments == null)
            {
                return null;
            }

            var mapping = new MappingType();
            // The array is sized from Count and filled in the dictionary's enumeration order, with
            // index tracking the next free slot.
            mapping.Link = new LinkType[assignments.Count];
            var index = 0;
            foreach (KeyValuePair<string, string> pair in assignments)
            {
                // Create the Link object
                var link = new LinkType();
                link.key = pair.Key;
                link.value = pair.Value;

                // Add the single link to the mapping
                mapping.Link[index] = link;
                index++;
            }

            return mapping;
        }

        #endregion Assignments
    }
}
