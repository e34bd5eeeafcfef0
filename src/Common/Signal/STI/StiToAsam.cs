/*
 * Turns a deserialized signal description file tree into signal generator and signal description
 * set objects. Conversion runs in two passes over the file's signal descriptions.
 * CreateEmptySignals first registers one empty description object per id in idsAndRefs.
 * ConvertSignalDescription then fills those same objects in place. Because of this, signal symbols
 * and operation operands can point to any description in the set, including one that appears later
 * in the file. Segments are converted recursively through the ConvertSignalSegment type dispatch.
 * Signal value segments read their time and data vectors from a mat file when they are converted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.WatcherHandling;
using ASAM.XIL.Implementation.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.Signal.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using NI.USI;
using NationalInstruments.CBSCommon.UsiDotNetApi;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI
{
    /// <summary>
    /// Each instance wraps one deserialized file and its mat file directory; the id map is rebuilt
    /// by every call to Convert(ISignalDescriptionSet), so calling Convert again yields fresh
    /// description objects.
    /// </summary>
    internal class StiToAsam
    {
        #region Constants
        /// <summary>
        /// {0} receives the vector name that was not found and {1} the mat file path after
        /// resolution, so the message shows where the lookup was actually done.
        /// </summary>
        private const String MissingChannelInMatFileErrMsg = "Invalid Signal Value Segment, vector {0} not found in mat file {1}";
        private const String UnsupportedStiVersionErrMsg = "Unsupported STI version {0}";
        #endregion

        #region Members
        /// <summary>
        /// Static, so it is shared by every instance and changed for all later constructions
        /// through the Version setter; it is the highest file version the constructor accepts.
        /// </summary>
        private static double signalDescrFileVersion = 2d;

        /// <summary>
        /// Base directory for relative mat file names in signal value segments; when null or empty,
        /// relative names are resolved against the process's current directory instead.
        /// </summary>
        private String matFilesDir;
        private SignalDescriptionFile signalDescriptionFile;
        /// <summary>
        /// Holds a map between XIL IDs and actual objects. In XIL 2 each segment and signal has an ID (string), the actual objects are
        /// manged in memory and accessed with a KeyValue collection as soon as the object is getting serialized we instead convert the Id to
        /// its actual reference. This Dictionary is used for this serialization. The empty objects are preregistered in a preprocessing step. <see STI2ASAM CreateEmptySignals>
        /// </summary>
        private IDictionary<string, ELNELIOSignalDescription> idsAndRefs = new Dictionary<string, ELNELIOSignalDescription>();

        #endregion

        #region Construction
        /// <param name="matFilesDir">
        ///  this is a hack to support a hack used by veristand now mat files should become custom properties
        /// </param>
        public StiToAsam(SignalDescriptionFile signalDescriptionFile,
            String matFilesDir)
        {
            // Only newer files are rejected: with the limit at 2, a file with version 2.1 throws,
            // while 2.0 or 1.0 pass and are converted with the same code.
            if (signalDescriptionFile.version > signalDescrFileVersion)
            {
                // only old STI
                throw new NationalInstruments.VeriStand.STIFileException(string.Format(UnsupportedStiVersionErrMsg, signalDescriptionFile.version));
            }

            // Stored only for later use; no file is read until Convert reaches a signal value
            // segment.
            this.matFilesDir = matFilesDir;
            this.signalDescriptionFile = signalDescriptionFile;
        }
        #endregion

        #region Properties
        /// <summary>
        /// this version of STI requested
        /// </summary>
        public static double Version
        {
            get { return StiToAsam.signalDescrFileVersion; }
            // Raising or lowering this affects the version check of every StiToAsam created
            // afterwards, not only the current one.
            set { StiToAsam.signalDescrFileVersion = value; }
        }
        #endregion

        #region Public methods
        /// <summary>
        /// converts the loaded xsd structure to an ASAM signal generator, <see cref="Convert(ISignalDescriptionSet)"/>
        /// for supported features
        /// </summary>
        public void Convert(ISignalGenerator sg)
        {
            // Assignments and generator-level custom properties come from the file root, while the
            // description set is built separately by the overload below into a newly created set.
            sg.Assignments = ConvertAssignments(signalDescriptionFile.Assignments);
            sg.CustomProperties = ConvertCustomProperties(signalDescriptionFile.CustomProperties);
            sg.SignalDescriptionSet = new ELNELIOSignalDescriptionSet();
            Convert(sg.SignalDescriptionSet);
        }

        /// <summary>
        /// converts the loaded xsd structure to an ASAM signal description set, supported are up to the 2.0 version only .
        /// </summary>
        public void Convert(ISignalDescriptionSet signDescSet)
        {
            SignalDescriptionSetType signalDescriptionSet = signalDescriptionFile.SignalDescriptionSet;

            // Must run before any description is converted, since ConvertSignalDescription,
            // ConvertSignalSymbol and the operation operands all look up objects by id in the map
            // this fills.
            CreateEmptySignals(signalDescriptionSet);

            signDescSet.Comment = signalDescriptionSet.Comment;

            SignalDescriptionType[] sdts = signalDescriptionSet.SignalDescription;

            // A set with no descriptions leaves signDescSet empty but still gets its comment,
            // custom properties and name.
            if (sdts != null)
            {
                // Descriptions are added in file order; each added object is the pre-registered
                // instance, so references made earlier already point to it.
                foreach (SignalDescriptionType sdt in sdts)
                {
                    ELNELIOSignalDescription sd = ConvertSignalDescription(sdt);
                    signDescSet.Add(sd);
                }
            }

            signDescSet.CustomProperties = ConvertCustomProperties(signalDescriptionSet.CustomProperties);

            // The set name is copied only when the target is the concrete
            // ELNELIOSignalDescriptionSet, because the interface does not carry a name.
            if (signDescSet is ELNELIOSignalDescriptionSet)
            {
                ((ELNELIOSignalDescriptionSet)signDescSet).Name = signalDescriptionSet.name;
            }
        }
        #endregion

        #region Private Methods used for serializationd
            
        #region BasicSignalDescription
        private ELNELIOSegmentSignalDescription ConvertSegmentSignalDescription(SegmentSignalDescriptionType ssdXsd,
            String preprocessedID)
        {
            // since we do not know the preprocessed id after this second step was completed we need to query the already registered objects.
            // they are stored and accessed through this preprocssed.
            ELNELIOSegmentSignalDescription ssd = (ELNELIOSegmentSignalDescription)idsAndRefs[preprocessedID];

            // A missing name attribute becomes an empty string, never null.
            ssd.Name = ssdXsd.name == null ? string.Empty : ssdXsd.name;
            // The Specified flag tells whether the optional attribute was present; when it is
            // false, LoopCount keeps whatever default the new object has.
            if (ssdXsd.loopCountSpecified)
            {
                ssd.LoopCount = ssdXsd.loopCount;
            }

            // Segments are appended in file order; each one may itself contain nested segments,
            // converted by the recursive dispatch.
            object[] xsdSegments = ssdXsd.OrderedSegments;
            if (xsdSegments != null)
            {
                foreach (object xsdSegment in xsdSegments)
                {
                    ISignalSegment ss = ConvertSignalSegment(xsdSegment);
                    ssd.Add(ss);
                }
            }

            return ssd;
        }

        private ELNELIOIdleSegment ConvertIdleSegment(IdleSegmentType isXsd)
        {
            return new ELNELIOIdleSegment()
            {
                Comment = isXsd.Comment,
                CustomProperties = ConvertCustomProperties(isXsd.CustomProperties),
                Duration = ConvertConstSymbol(isXsd.Duration),
                StopTrigger = ConvertStopTrigger(isXsd.StopTrigger)
            };
        }

        private ELNELIOLoopSegment ConvertLoopSegment(LoopSegmentType losXsd)
        {
            ELNELIOLoopSegment ls = new ELNELIOLoopSegment();

            ls.Comment = losXsd.Comment;
            ls.CustomProperties = ConvertCustomProperties(losXsd.CustomProperties);
            ls.LoopCount = losXsd.LoopCount;

            // A missing Segments element gives null here, which leaves the loop segment with no
            // children instead of throwing.
            object[] xsdSegments = losXsd.Segments?.Items;
            if (xsdSegments != null)
            {
                foreach (object xsdSegment in xsdSegments)
                {
                    ISignalSegment ss = ConvertSignalSegment(xsdSegment);
                    ls.Add(ss);
                }
            }

            return ls;
        }

        private ELNELIONoiseSegment ConvertNoiseSegment(NoiseSegmentType nosXsd)
        {
            return new ELNELIONoiseSegment()
            {
                Comment = nosXsd.Comment,
                CustomProperties = ConvertCustomProperties(nosXsd.CustomProperties),
                Duration = ConvertConstSymbol(nosXsd.Duration),
                Mean = ConvertSymbol(nosXsd.Mean),
                Seed = ConvertConstSymbol(nosXsd.Seed),
                Sigma = ConvertSymbol(nosXsd.Sigma),
                StopTrigger = ConvertStopTrigger(nosXsd.StopTrigger),
            };
        }

        private ELNELIOOperationSegment ConvertOperationSegment(OperationSegmentType opsXsd)
        {
            ELNELIOOperationSegment os = new ELNELIOOperationSegment();

            os.Comment = opsXsd.Comment;
            os.CustomProperties = ConvertCustomProperties(opsXsd.CustomProperties);
            OperationSegmentTypeOperation ott = opsXsd.Operation;

            // Both operands are optional; a present element whose Item is null also yields a null
            // operand, because ConvertSignalSegment returns null for null input.
            if (ott.LeftSegment != null)
            {
                os.LeftSegment = ConvertSignalSegment(ott.LeftSegment.Item);
            }
            if (ott.RightSegment != null)
            {
                os.RightSegment = ConvertSignalSegment(ott.RightSegment.Item);
            }
            // Reads the same Operation object as ott; only addition and multiplication are mapped,
            // and any other value throws NotImplementedException.
            os.Operation = ConvertOperationType(opsXsd.Operation.value);
            return os;
        }

        private ELNELIOPulseSegment ConvertPulseSegment(PulseSegmentType pusXsd)
        {
            return new ELNELIOPulseSegment()
            {
                Amplitude = ConvertSymbol(pusXsd.Amplitude),
                Comment = pusXsd.Comment,
                CustomProperties = ConvertCustomProperties(pusXsd.CustomProperties),
                Duration = ConvertConstSymbol(pusXsd.Duration),
                DutyCycle = ConvertSymbol(pusXsd.DutyCycle),
                Offset = ConvertSymbol(pusXsd.Offset),
                Period = ConvertSymbol(pusXsd.Period),
                Phase = ConvertSymbol(pusXsd.Phase),
                StopTrigger = ConvertStopTrigger(pusXsd.StopTrigger)
            };
        }

        private ELNELIORampSegment ConvertRampSegment(RampSegmentType rasXsd)
        {
            return new ELNELIORampSegment()
            {
                Comment = rasXsd.Comment,
                CustomProperties = ConvertCustomProperties(rasXsd.CustomProperties),
                Duration = ConvertConstSymbol(rasXsd.Duration),
                Start = ConvertSymbol(rasXsd.Start),
                Stop = ConvertSymbol(rasXsd.Stop)
            };
        }

        private ELNELIORampSlopeSegment ConvertRampSlopeSegment(RampSlopeSegmentType rassXsd)
        {
            return new ELNELIORampSlopeSegment()
            {
                Comment = rassXsd.Comment,
                CustomProperties = ConvertCustomProperties(rassXsd.CustomProperties),
                Duration = ConvertConstSymbol(rassXsd.Duration),
                Offset = ConvertSymbol(rassXsd.Offset),
                Slope = ConvertSymbol(rassXsd.Slope),
                StopTrigger = ConvertStopTrigger(rassXsd.StopTrigger),
            };
        }

        private ELNELIOSawSegment ConvertSawSegment(SawSegmentType sasXsd)
        {
            return new ELNELIOSawSegment()
            {
                Amplitude = ConvertSymbol(sasXsd.Amplitude),
                Comment = sasXsd.Comment,
                CustomProperties = ConvertCustomProperties(sasXsd.CustomProperties),
                Duration = ConvertConstSymbol(sasXsd.Duration),
                DutyCycle = ConvertSymbol(sasXsd.DutyCycle),
                Offset = ConvertSymbol(sasXsd.Offset),
                Period = ConvertSymbol(sasXsd.Period),
                Phase = ConvertSymbol(sasXsd.Phase),
                StopTrigger = ConvertStopTrigger(sasXsd.StopTrigger)
            };
        }

        private ELNELIOSignalValueSegment ConvertSignalValueSegment(SignalValueSegmentType sivsXsd)
        {
            return new ELNELIOSignalValueSegment()
            {
                Comment = sivsXsd.Comment,
                CustomProperties = ConvertCustomProperties(sivsXsd.CustomProperties),
                Interpolation = ConvertInterpolation(sivsXsd.Interpolation),
                SignalValue = ConvertSignalValue(sivsXsd.SignalValues)
            };
        }

        /// <summary>
        /// Unlike the data file segment, this loads the sample values immediately, so a missing
        /// file or vector fails during conversion rather than later.
        /// </summary>
        private SignalValue ConvertSignalValue(SignalValuesType svt)
        {
            string dataChannelName = svt.DataVectorName;
            string timeChannelName = svt.TimeVectorName;
            string matFile = svt.fileName;

            // this is an important hack! since the DataFileSegments are not supported we need to load the file from here!
            // DataFileSegments requires custom props with the mat file path, but Veristand needs the sti to be in the same folder right now
            if (!Path.IsPathRooted(matFile))
            {
                if(string.IsNullOrEmpty(matFilesDir))
                {
                    matFile = Path.GetFullPath(matFile);
                }
                else
                {
                    matFile = Path.Combine(matFilesDir, matFile);
                }
            }

            // Open mat file.
            UsiChannel matFileTimeChannel = null;
            UsiChannel matFileDataChannel = null;

            double[] timeChannelDoubles = null;
            double[] dataChannelDoubles = null;

            // The file is opened read-only, and the samples are copied into arrays before
            // disposal, so the returned SignalValue does not depend on the open file.
            using (UsiFile usi = new UsiFile(matFile, "MatLab", tUsiOpenMode.cUsiOpenMode_Read))
            {
                // Only the first channel group is searched. A file with no groups leaves both
                // channels null, which then reports the time vector as missing.
                if (usi.GetChannelGroups().Length > 0)
                {
                    UsiChannelGroup group = usi.GetChannelGroups().First();

                    // Array.Find returns the first channel whose name matches exactly
                    // (case-sensitive) or null, so duplicate names resolve to the earliest
                    // channel.
                    matFileTimeChannel = Array.Find(group.GetChannels(), delegate(UsiChannel x) { return x.Name == timeChannelName; });
                    matFileDataChannel = Array.Find(group.GetChannels(), delegate(UsiChannel x) { return x.Name == dataChannelName; });
                }

                // The time vector is checked first, so when both vectors are missing, the message
                // names only the time vector.
                if (matFileTimeChannel == null || matFileDataChannel == null)
                {
                    String exceptionDetailsDescription;
                    if (matFileTimeChannel == null)
                    {
                        exceptionDetailsDescription = String.Format(MissingChannelInMatFileErrMsg, timeChannelName, matFile);
                    }
                    else // (matFileDataChannel == null)
                    {
                        exceptionDetailsDescription = String.Format(MissingChannelInMatFileErrMsg, dataChannelName, matFile);
                    }

                    throw new NationalInstruments.VeriStand.STIFileException(exceptionDetailsDescription);
                }

                // Reads every sample from index 0 through DataCount; the time and data arrays are
                // not checked against each other for equal length.
                timeChannelDoubles = matFileTimeChannel.GetDataAsDouble(0, matFileTimeChannel.DataCount);
                dataChannelDoubles = matFileDataChannel.GetDataAsDouble(0, matFileDataChannel.DataCount);
            }

            // Each vector keeps the channel name it was found under, and the pair is named after
            // the resolved file path below.
            FloatVectorValue timeData = new FloatVectorValue(timeChannelDoubles);
            FloatVectorValue floatData = new FloatVectorValue(dataChannelDoubles);
          
            timeData.Attributes.Name = timeChannelName;
            floatData.Attributes.Name = dataChannelName;

            // The Attributes initializer sets Name on the Attributes object the SignalValue
            // already has, instead of replacing that object.
            return new SignalValue(timeData, floatData) { Attributes = { Name = matFile } };
        }

        private ELNELIOSineSegment ConvertSineSegment(SineSegmentType sisXsd)
        {
            return new ELNELIOSineSegment()
            {
                Amplitude = ConvertSymbol(sisXsd.Amplitude),
                Comment = sisXsd.Comment,
                CustomProperties = ConvertCustomProperties(sisXsd.CustomProperties),
                Duration = ConvertConstSymbol(sisXsd.Duration),
                Offset = ConvertSymbol(sisXsd.Offset),
                Period = ConvertSymbol(sisXsd.Period),
                Phase = ConvertSymbol(sisXsd.Phase),
                StopTrigger = ConvertStopTrigger(sisXsd.StopTrigger)
            };
        }

        private ELNELIOExpSegment ConvertExpSegment(ExpSegmentType expsXsd)
        {
            return new ELNELIOExpSegment()
            {
                Comment = expsXsd.Comment,
                CustomProperties = ConvertCustomProperties(expsXsd.CustomProperties),
                Duration = ConvertConstSymbol(expsXsd.Duration),
                Start = ConvertSymbol(expsXsd.Start),
                Stop = ConvertSymbol(expsXsd.Stop),
                StopTrigger = ConvertStopTrigger(expsXsd.StopTrigger),
                Tau = ConvertSymbol(expsXsd.Tau)
            };
        }

        /// <summary>
        /// Only file and vector references are copied here; nothing is opened, in contrast to
        /// ConvertSignalValue.
        /// </summary>
        private ELNELIODataFileSegment ConvertDataSegment(DataFileSegmentType dasXsd)
        {
            return new ELNELIODataFileSegment()
            {
                ChannelPath = dasXsd.ChannelPath,
                ChannelSource = dasXsd.ChannelSource,
                Comment = dasXsd.Comment,
                CustomProperties = ConvertCustomProperties(dasXsd.CustomProperties),
                DataVectorName = dasXsd.DataVectorName,
                Duration = ConvertConstSymbol(dasXsd.Duration),
                FileName = dasXsd.FileName,
                GroupName = dasXsd.GroupName,
                GroupPath = dasXsd.GroupPath,
                GroupSource = dasXsd.GroupSource,
                Interpolation = ConvertInterpolation(dasXsd.Interpolation),
                Start = ConvertConstSymbol(dasXsd.Start),
                StopTrigger = ConvertStopTrigger(dasXsd.StopTrigger),
                TimeVectorName = dasXsd.TimeVectorName
            };
        }

        private ELNELIOConstSegment ConvertConstantSegment(ConstSegmentType cosXsd)
        {
            return new ELNELIOConstSegment()
            {
                Comment = cosXsd.Comment,
                CustomProperties = ConvertCustomProperties(cosXsd.CustomProperties),
                Duration = ConvertConstSymbol(cosXsd.Duration),
                Value = ConvertSymbol(cosXsd.Value),
                StopTrigger = ConvertStopTrigger(cosXsd.StopTrigger)
            };
        }

        /// <summary>
        /// Maps each generated segment type to its converter by runtime type; null input returns
        /// null, which the optional operation operands rely on, and any unlisted type throws
        /// UnexpectedErrorException.
        /// </summary>
        private ISignalSegment ConvertSignalSegment(Object xsdSegment)
        {
            if (xsdSegment == null) return null;

            if (xsdSegment is ConstSegmentType) return ConvertConstantSegment((ConstSegmentType)xsdSegment);
            if (xsdSegment is DataFileSegmentType) return ConvertDataSegment((DataFileSegmentType)xsdSegment);
            if (xsdSegment is ExpSegmentType) return ConvertExpSegment((ExpSegmentType)xsdSegment);
            if (xsdSegment is IdleSegmentType) return ConvertIdleSegment((IdleSegmentType)xsdSegment);
            if (xsdSegment is LoopSegmentType) return ConvertLoopSegment((LoopSegmentType)xsdSegment);
            if (xsdSegment is NoiseSegmentType) return ConvertNoiseSegment((NoiseSegmentType)xsdSegment);
            if (xsdSegment is OperationSegmentType) return ConvertOperationSegment((OperationSegmentType)xsdSegment);
            if (xsdSegment is PulseSegmentType) return ConvertPulseSegment((PulseSegmentType)xsdSegment);
            if (xsdSegment is RampSegmentType) return ConvertRampSegment((RampSegmentType)xsdSegment);
            if (xsdSegment is RampSlopeSegmentType) return ConvertRampSlopeSegment((RampSlopeSegmentType)xsdSegment);
            if (xsdSegment is SawSegmentType) return ConvertSawSegment((SawSegmentType)xsdSegment);
            if (xsdSegment is SignalValueSegmentType) return ConvertSignalValueSegment((SignalValueSegmentType)xsdSegment);
            if (xsdSegment is SineSegmentType) return ConvertSineSegment((SineSegmentType)xsdSegment);

            throw new NationalInstruments.VeriStand.UnexpectedErrorException();
        }
        #endregion

        #region Watchers

        /// <summary>
        /// A missing stop trigger gives null. A condition watcher is created with an empty variable
        /// dictionary plus the timeout from the file. A duration watcher takes its duration
        /// directly. Any other watcher type throws.
        /// </summary>
        private IWatcher ConvertStopTrigger(WatcherType stopTr)
        {
            if (stopTr == null) return null;

            IWatcher watcher = null;
            if (stopTr is ConditionWatcher)
            {
                string condition = ((ConditionWatcher)stopTr).Condition;
                IDictionary<string, string> variables = new Dictionary<string, string>();
                watcher = new ELNELIOConditionWatcher(condition, variables);
                ((ELNELIOConditionWatcher)watcher).TimeOut = ((ConditionWatcher)stopTr).Timeout;
            }
            else if (stopTr is DurationWatcher)
            {
                watcher = new ELNELIODurationWatcher(((DurationWatcher)stopTr).Duration);
            }
            else
            {
                throw new NationalInstruments.VeriStand.UnexpectedErrorException();
            }

            return watcher;
        }
        #endregion

        #region Symbols

        /// <summary>
        /// Null input returns null, so optional symbols stay unset. Scalar variable symbols are
        /// rejected with NotImplementedException, and unknown symbol types throw
        /// UnexpectedErrorException.
        /// </summary>
        private ISymbol ConvertSymbol(SymbolType st)
        {
            if (st == null) return null;

            if (st is ConstSymbol) return ConvertConstSymbol((ConstSymbol)st);
            if (st is ScalarVariableSymbol) throw new NotImplementedException("ScalarVariableSymbol");
            if (st is SignalSymbol) return ConvertSignalSymbol((SignalSymbol)st);
            if (st is StringSymbol) return ConvertStringSymbol((StringSymbol)st);

            throw new NationalInstruments.VeriStand.UnexpectedErrorException();
        }

        /// <summary>
        /// Expects a non-null symbol; the value is copied as is, with no null mapping as
        /// ConvertSymbol has.
        /// </summary>
        private ELNELIOConstSymbol ConvertConstSymbol(ConstSymbol ct)
        {
            return new ELNELIOConstSymbol { Value = ct.Value };
        }

        private ELNELIOStringSymbol ConvertStringSymbol(StringSymbol strSymb)
        {
            return new ELNELIOStringSymbol { Value = strSymb.Value };
        }

        /// <summary>
        /// The id is resolved through the pre-registered map, so the symbol can name a description
        /// defined later in the file; an id not present in the set makes the indexer throw
        /// KeyNotFoundException.
        /// </summary>
        private ELNELIOSignalSymbol ConvertSignalSymbol(SignalSymbol signSymb)
        {
            return new ELNELIOSignalSymbol
            {
                // id to reference ( this reference is fetched from a kv map
                Signal = idsAndRefs[signSymb.Value]
            };
        }
        #endregion

        /// <summary>
        /// Only backward, forward and linear interpolation are mapped; any other enum value throws
        /// NotImplementedException.
        /// </summary>
        private InterpolationTypes ConvertInterpolation(InterpolationType it)
        {
            switch (it.value)
            {
                case InterpolationEnumType.eBackward:
                    return InterpolationTypes.Backward;
                case InterpolationEnumType.eForward:
                    return InterpolationTypes.Forward;
                case InterpolationEnumType.eLinear:
                    return InterpolationTypes.Linear;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// An absent element or an element with no entries gives null, not an empty dictionary. A
        /// repeated key makes Dictionary.Add throw ArgumentException.
        /// </summary>
        private IDictionary<string, string> ConvertCustomProperties(CustomPropertiesType cptXsd)
        {
            if (cptXsd == null || cptXsd.Entry == null)
            {
                return null;
            }
            else
            {
                IDictionary<string, string> customProps = new Dictionary<string,string>();
                foreach (KeyValuePairType entry in cptXsd.Entry)
                {
                    customProps.Add(entry.key, entry.value);
                }

                return customProps;
            }
        }

        /// <summary>
        /// Shared by operation segments and operation signal descriptions; any value other than add
        /// or multiply throws.
        /// </summary>
        private OperationTypes ConvertOperationType(OperationEnumType oet)
        {
            if (oet == OperationEnumType.eAdd) return OperationTypes.Addition;
            if (oet == OperationEnumType.eMult) return OperationTypes.Multiplication;

            throw new NotImplementedException();
        }


        /// <summary>
        /// A missing mapping gives null, while a mapping with no links gives an empty dictionary.
        /// Repeated link keys make Add throw ArgumentException.
        /// </summary>
        private IDictionary<string, string> ConvertAssignments(MappingType mt)
        {
            if (mt == null) return null;

            IDictionary<string, string> assignments = new Dictionary<string, string>();
            LinkType[] arrayLink = mt.Link;
            if (arrayLink != null)
            {
                foreach (LinkType linkType in mt.Link)
                {
                    assignments.Add(linkType.key, linkType.value);
                }
            }
            return assignments;
        }

        /// <summary>
        /// The type-specific part fills the pre-registered object found by the description id. The
        /// name, comment and custom properties shared by both kinds are then set on that result.
        /// </summary>
        private ELNELIOSignalDescription ConvertSignalDescription(SignalDescriptionType sdtXsd)
        {
            ELNELIOSignalDescription sd;

            object xsdItemType = sdtXsd.Item;
            if (xsdItemType is SegmentSignalDescriptionType)
            {
                SegmentSignalDescriptionType ssdXsd = (SegmentSignalDescriptionType)xsdItemType;
                sd = ConvertSegmentSignalDescription(ssdXsd, sdtXsd.id);
            }
            else if (xsdItemType is OperationSignalDescriptionType)
            {
                OperationSignalDescriptionType ossdXsd = (OperationSignalDescriptionType)xsdItemType;
                sd = ConvertOperationSignalDescription(ossdXsd, sdtXsd.id);
            }
            else
            {
                throw new NationalInstruments.VeriStand.UnexpectedErrorException();
            }

            // Common things.
            sd.Name = sdtXsd.name == null ? string.Empty : sdtXsd.name;
            sd.Comment = sdtXsd.Comment;
            sd.CustomProperties = ConvertCustomProperties(sdtXsd.CustomProperties);

            return sd;
        }

        /// <summary>
        /// Like the segment case, the object is reused from the map so existing references remain
        /// valid.
        /// </summary>
        private ELNELIOOperationSignalDescription ConvertOperationSignalDescription(OperationSignalDescriptionType osdXsd,
            String preprocessedID)
        {
            // since we do not know the preprocessed id after this second step was completed we need to query the already registered objects.
            // they are stored and accessed through this preprocssed.
            ELNELIOOperationSignalDescription osd = (ELNELIOOperationSignalDescription)idsAndRefs[preprocessedID];

            // Operands are resolved by id through the same map, so they may point to descriptions
            // appearing later in the file; an unknown id throws KeyNotFoundException.
            if(osdXsd.Operation.LeftSignal != null )
            {
                osd.LeftSignal = idsAndRefs[osdXsd.Operation.LeftSignal.value];
            }

            if (osdXsd.Operation.RightSignal != null)
            {
                osd.RightSignal = idsAndRefs[osdXsd.Operation.RightSignal.value];
            }

            osd.Operation = ConvertOperationType(osdXsd.Operation.value);
            return osd;
        }

        private void CreateEmptySignals(SignalDescriptionSetType sdsXsd)
        {
            // Clearing first makes each Convert call start from a map holding only this file's
            // ids.
            idsAndRefs.Clear();

            // A set with no descriptions is treated as an empty array, so the map stays empty. A
            // repeated id makes Add throw ArgumentException before any description is filled.
            foreach (SignalDescriptionType stdXsd in sdsXsd.SignalDescription ?? new SignalDescriptionType[0])
            {
                ELNELIOSignalDescription sd = null;
                if (stdXsd.Item is SegmentSignalDescriptionType)
                {
                    sd = new ELNELIOSegmentSignalDescription();
                }
                else if (stdXsd.Item is OperationSignalDescriptionType)
                {
                    sd = new ELNELIOOperationSignalDescription();
                }

                // An item that is neither kind is registered with a null value;
                // ConvertSignalDescription later throws UnexpectedErrorException when it reaches
                // that item.
                idsAndRefs.Add(stdXsd.id, sd);
            }
        }
        #endregion
    }
}
