/*
 * Converts error configurations between the testbench's in-memory interface objects and the
 * serializable file types, so they can be loaded from and saved to a file. Load checks its
 * arguments, has EESSerializer read the file into an ErrorConfigurationType tree, then clears the
 * target configuration and rebuilds every error set and error through the configuration's error
 * factory. Save goes the other way: it turns each error's runtime ErrorType and interface into the
 * matching file subtype, copies signals and load types, and hands the tree to EESSerializer. The
 * nested EESEnumConverter maps trigger types, error categories and load types in both directions.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using System;
using System.Linq;
using System.IO;
using XConvert = System.Convert;
using ASAM.XIL.Interfaces.Testbench.EESPort;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using LoadType = ASAM.XIL.Interfaces.Testbench.EESPort.Enum.LoadType;
using ErrorType = ASAM.XIL.Interfaces.Testbench.EESPort.Enum.ErrorType;
using ErrorCategory = ASAM.XIL.Interfaces.Testbench.EESPort.Enum.ErrorCategory;
using TriggerType = ASAM.XIL.Interfaces.Testbench.EESPort.Enum.TriggerType;


namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.IO
{
    /// <summary>
    /// Stateless helper: each call works only on its arguments, and the only shared members are the
    /// two read-only message strings.
    /// </summary>
    internal static class EESFileIO
    {
        /// <summary>
        /// Message for the failure thrown when a category that needs exactly one or two signals
        /// gets a different count.
        /// </summary>
        private static readonly string UnexpectedNumberOfSignals = "unexpected number of signals in the xml file";
        /// <summary>
        /// Message for the ArgumentException thrown by every EESEnumConverter mapping when a value
        /// has no case.
        /// </summary>
        private static readonly string NotSupportedEnum = "Not supported Enum.";

        /// <summary>
        /// Replaces the contents of errorConfiguration with what the file holds. The configuration
        /// is checked before the file name, so a call with both null reports errorConfiguration.
        /// </summary>
        internal static void Load(string fileName, IErrorConfiguration errorConfiguration)
        {
            if (errorConfiguration == null)
            {
                throw new ArgumentNullException(nameof(errorConfiguration));
            }
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName));
            }
            // Checked before deserializing, so a missing path fails with FileNotFoundException,
            // whose message is the file name itself.
            if (!File.Exists(fileName))
            {
                throw new FileNotFoundException(fileName);
            }

            // The whole file is read before the configuration is touched, so a deserialization
            // failure leaves the target as it was.
            ErrorConfigurationType errorConfigurationType = EESSerializer.Deserialize(fileName);

            // The target is cleared only inside this call; if a later entry fails, error sets
            // already added stay added.
            ConvertErrorConfigurationTypeToAsam(errorConfigurationType, errorConfiguration);
        }


        /// <summary>
        /// Writes errorConfiguration to fileName; note the argument order is the reverse of Load.
        /// </summary>
        internal static void Save(IErrorConfiguration errorConfiguration, string fileName)
        {
            if (errorConfiguration == null)
            {
                throw new ArgumentNullException(nameof(errorConfiguration));
            }
            if (fileName == null)
            {
                throw new ArgumentNullException(nameof(fileName));
            }

            // GetFullPath resolves a relative name against the current directory, so a bare name
            // such as "out.xml" still yields a parent folder; CreateDirectory does nothing when
            // the folder exists.
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(fileName)));

            // The whole tree is built before Serialize is called, so a conversion failure does not
            // reach the file.
            EESSerializer.Serialize(ConvertFromAsamToErrorConfigurationType(errorConfiguration), fileName);
        }

        /// <summary>
        /// The file's name is copied only when the target is the concrete
        /// ELNELIOErrorConfiguration; other implementations keep their own name. Clear runs after
        /// that and before any set is built.
        /// </summary>
        private static void ConvertErrorConfigurationTypeToAsam(ErrorConfigurationType errorConfigurationType, IErrorConfiguration errorConfiguration)
        {
            if (errorConfiguration is ELNELIOErrorConfiguration elnelioErrorConfiguration)
            {
                elnelioErrorConfiguration.Name = errorConfigurationType.Name;
            }

            errorConfiguration.Clear();

            // One factory is fetched and shared by every error of every set.
            IErrorFactory errorFactory = errorConfiguration.GetErrorFactory();

            foreach (ErrorSetType errorSetType in errorConfigurationType.ErrorSet)
            {
                // Each set is created by the configuration with its converted trigger type, filled
                // with its errors, and only then added.
                IErrorSet errorSet = errorConfiguration.CreateErrorSet(errorSetType.Name, EESEnumConverter.Convert(errorSetType.TriggerType));

                foreach (BaseErrorType baseErrorType in errorSetType.Items)
                {
                    IBaseError item = CreateErrorFromErrorType(baseErrorType, errorFactory);

                    errorSet.AddError(item);
                }

                errorConfiguration.AddErrorSet(errorSet);
            }
        }

        /// <summary>
        /// Picks the factory method by category. Single-signal categories are checked for exactly
        /// one signal, PIN_2_PIN and INTERCHANGED for exactly two, and the MULTI_ categories take
        /// any count, including zero.
        /// </summary>
        private static IBaseError CreateErrorFromErrorType(BaseErrorType baseErrorType, IErrorFactory errorFactory)
        {
            switch (baseErrorType.ErrorCategory)
            {
                case ErrorCategoryTypeEnum.SHORT_CIRCUIT_GROUND:
                    ValidateNumberOfSignals(baseErrorType, 1);
                    return CreateErrorFromSpecificErrorFactory(baseErrorType, errorFactory.CreateErrorToGround(baseErrorType.Signal[0].Name, EESEnumConverter.Convert(baseErrorType.Signal[0].LoadType)));
                case ErrorCategoryTypeEnum.SHORT_CIRCUIT_POTENTIAL:
                    ValidateNumberOfSignals(baseErrorType, 1);
                    // PotentialType is stored as text; Convert.ToInt64 turns "12" into 12, turns
                    // null into 0 and throws FormatException on non-numeric text.
                    return CreateErrorFromSpecificErrorFactory(baseErrorType, errorFactory.CreateErrorToPotential(XConvert.ToInt64(baseErrorType.PotentialType), baseErrorType.Signal[0].Name, EESEnumConverter.Convert(baseErrorType.Signal[0].LoadType)));
                case ErrorCategoryTypeEnum.SHORT_CIRCUIT_UBATT:
                    ValidateNumberOfSignals(baseErrorType, 1);
                    return CreateErrorFromSpecificErrorFactory(baseErrorType, errorFactory.CreateErrorToUbatt(baseErrorType.Signal[0].Name, EESEnumConverter.Convert(baseErrorType.Signal[0].LoadType)));
                case ErrorCategoryTypeEnum.INTERRUPT:
                    ValidateNumberOfSignals(baseErrorType, 1);
                    return CreateErrorFromSpecificErrorFactory(baseErrorType, errorFactory.CreateInterruptError(baseErrorType.Signal[0].Name));
                case ErrorCategoryTypeEnum.INTERRUPT_AT_POSITION:
                    ValidateNumberOfSignals(baseErrorType, 1);
                    // The interrupt position from the file is passed through unchanged.
                    return CreateErrorFromSpecificErrorFactory(baseErrorType, errorFactory.CreateInterruptAtPositionError(baseErrorType.Signal[0].Name, baseErrorType.InterruptPosition));
                case ErrorCategoryTypeEnum.PIN_2_PIN:
                    ValidateNumberOfSignals(baseErrorType, 2);
                    // Load types are passed in the same order as the two signal names.
                    return CreateErrorFromSpecificErrorFactory(baseErrorType, errorFactory.CreateErrorPin2Pin(baseErrorType.Signal[0].Name, baseErrorType.Signal[1].Name, EESEnumConverter.Convert(baseErrorType.Signal[0].LoadType), EESEnumConverter.Convert(baseErrorType.Signal[1].LoadType)));
                case ErrorCategoryTypeEnum.MULTI_SHORT_CIRCUIT_GROUND:
                    // Names and load types come from two passes over the same Signal list, so
                    // index i in both lists refers to the same signal.
                    return CreateErrorFromSpecificErrorFactory(baseErrorType, errorFactory.CreateErrorMultiToGround(baseErrorType.Signal.Select(signalType => signalType.Name).ToList(),
                                                                                                                                      baseErrorType.Signal.Select(signalType => EESEnumConverter.Convert(signalType.LoadType)).ToList()));
                case ErrorCategoryTypeEnum.MULTI_SHORT_CIRCUIT_POTENTIAL:
                    return CreateErrorFromSpecificErrorFactory(baseErrorType, errorFactory.CreateErrorMultiToPotential(XConvert.ToInt64(baseErrorType.PotentialType),
                                                                                                                                         baseErrorType.Signal.Select(signalType => signalType.Name).ToList(),
                                                                                                                                         baseErrorType.Signal.Select(signalType => EESEnumConverter.Convert(signalType.LoadType)).ToList()));
                case ErrorCategoryTypeEnum.MULTI_SHORT_CIRCUIT_UBATT:
                    return CreateErrorFromSpecificErrorFactory(baseErrorType, errorFactory.CreateErrorMultiToUbatt(baseErrorType.Signal.Select(signalType => signalType.Name).ToList(),
                                                                                                                                     baseErrorType.Signal.Select(signalType => EESEnumConverter.Convert(signalType.LoadType)).ToList()));
                case ErrorCategoryTypeEnum.INTERCHANGED:
                    ValidateNumberOfSignals(baseErrorType, 2);
                    // INTERCHANGED skips the simple/dynamic shaping and converts straight to a
                    // base error, so durations or resistors on such an element are not applied.
                    return errorFactory.CreateErrorInterchangedPins(baseErrorType.Signal[0].Name, baseErrorType.Signal[1].Name).ToBaseError();
                case ErrorCategoryTypeEnum.MULTI_PIN_2_PIN:
                    // Multi pin-to-pin returns an ISpecificErrorFactory2, which is shaped by the
                    // resistor-free helper.
                    return CreateErrorFromSpecificErrorFactory2(baseErrorType, errorFactory.CreateErrorMultiPin2Pin(baseErrorType.Signal.Select(signalType => signalType.Name).ToList(),
                                                                                                                                   baseErrorType.Signal.Select(signalType => EESEnumConverter.Convert(signalType.LoadType)).ToList()));
                default:
                    // Categories without a case here fail with a generic testbench exception.
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
            }
        }

        /// <summary>
        /// The count must match exactly. For PIN_2_PIN, one signal fails here, before Signal[1]
        /// could be indexed, and three signals fail too.
        /// </summary>
        private static void ValidateNumberOfSignals(BaseErrorType baseErrorType, int expectedSignalCount)
        {
            if (baseErrorType.Signal.Count != expectedSignalCount)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, UnexpectedNumberOfSignals);
            }
        }

        /// <summary>
        /// Shapes a multi pin-to-pin error from the file subtype. Only the simple, dynamic and
        /// loose-contact shapes are built here, and no resistor is applied.
        /// </summary>
        private static IBaseError CreateErrorFromSpecificErrorFactory2(BaseErrorType baseErrorType, ASAM.XIL.Interfaces.Testbench.EESPort.ErrorFactory.ISpecificErrorFactory2 specificErrorFactory2)
        {
            switch (baseErrorType)
            {
                case SimpleErrorType _:
                    return specificErrorFactory2.AsSimple().ToBaseError();
                case DynamicErrorType dynamicErrorType:
                    // Duration is stored as text: "500" becomes 500, and null becomes 0.
                    Int64 duration = XConvert.ToInt64(dynamicErrorType.Duration);
                    // Loose contact adds frequency and duty cycle on top of the duration; any
                    // other dynamic element gets the duration alone.
                    if (dynamicErrorType is LooseContactErrorType looseContactErrorType)
                        return specificErrorFactory2.AsDynamic(duration)
                                                    .WithFrequency(looseContactErrorType.Frequency, looseContactErrorType.DutyCycle)
                                                    .ToBaseError();
                    return specificErrorFactory2.AsDynamic(duration).ToBaseError();

                default:
                    // Subtypes matched by neither case fail with a generic testbench exception.
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
            }
        }

        /// <summary>
        /// Shapes a single-category error from the file subtype by chaining the factory's fluent
        /// calls: AsSimple or AsDynamic first, then optional WithFrequency and WithResistor, then
        /// ToBaseError.
        /// </summary>
        private static IBaseError CreateErrorFromSpecificErrorFactory(BaseErrorType baseErrorType, ASAM.XIL.Interfaces.Testbench.EESPort.ErrorFactory.ISpecificErrorFactory specificErrorFactory)
        {
            switch (baseErrorType)
            {
                case SimpleErrorType _:
                    return specificErrorFactory.AsSimple().ToBaseError();
                // This case comes after SimpleErrorType in the switch, and the compiler would
                // reject it if it were covered by that case, so a resistor element does reach
                // here.
                case ResistorErrorType resistorErrorType:
                    return specificErrorFactory.AsSimple()
                                               .WithResistor(resistorErrorType.Resistor)
                                               .ToBaseError();
                case DynamicErrorType dynamicErrorType:
                    // Duration is parsed the same way for every dynamic shape below.
                    Int64 duration = XConvert.ToInt64(dynamicErrorType.Duration);
                    // Checked on baseErrorType, the same object as dynamicErrorType. A dynamic
                    // resistor element takes this path before any loose-contact test.
                    if (baseErrorType is DynamicResistorErrorType dynamicResistorErrorType)
                        return specificErrorFactory.AsDynamic(duration)
                                                   .WithResistor(dynamicResistorErrorType.Resistor)
                                                   .ToBaseError();
                    if (dynamicErrorType is LooseContactErrorType looseContactErrorType)
                    {
                        // The more specific loose-contact-with-resistor form is tested first.
                        // Otherwise the plain loose-contact return below would drop the resistor.
                        if (dynamicErrorType is LooseContactResistorErrorType looseContactResistorErrorType)
                            return specificErrorFactory.AsDynamic(duration)
                                                       .WithFrequency(looseContactErrorType.Frequency, looseContactErrorType.DutyCycle)
                                                       .WithResistor(looseContactResistorErrorType.Resistor)
                                                       .ToBaseError();
                        return specificErrorFactory.AsDynamic(duration)
                                                   .WithFrequency(looseContactErrorType.Frequency, looseContactErrorType.DutyCycle)
                                                   .ToBaseError();
                    }
                    // A dynamic element with none of the extra subtypes gets only its duration.
                    return specificErrorFactory.AsDynamic(duration).ToBaseError();
                default:
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
            }
        }
        /// <summary>
        /// Builds the file tree in the configuration's own order of sets and of errors within each
        /// set.
        /// </summary>
        private static ErrorConfigurationType ConvertFromAsamToErrorConfigurationType(IErrorConfiguration errorConfiguration)
        {
            var errorConfigurationType = new ErrorConfigurationType(errorConfiguration.Name);

            foreach (IErrorSet errorSet in errorConfiguration.ErrorSets)
            {
                ErrorSetType errorSetType = new ErrorSetType(errorSet.Name, EESEnumConverter.Convert(errorSet.TriggerType));

                foreach (IBaseError error in errorSet.Errors)
                {
                    var baseErrorType = CreateErrorTypeFromError(error);
                    errorSetType.Items.Add(baseErrorType);
                }
                errorConfigurationType.ErrorSet.Add(errorSetType);
            }
            return errorConfigurationType;
        }

        /// <summary>
        /// The concrete subtype must exist before the common properties and signals are set,
        /// because those setters write into that object.
        /// </summary>
        private static BaseErrorType CreateErrorTypeFromError(IBaseError baseError)
        {
            BaseErrorType returnBaseErrorType = CreateErrorTypeAndSetSpecificProperties(baseError);

            SetCommonErrorTypeProperties(returnBaseErrorType, baseError);
            SetErrorTypeSignalsAndLoadTypes(returnBaseErrorType, baseError);

            return returnBaseErrorType;
        }

        /// <summary>
        /// Creates the file subtype matching the runtime ErrorType and copies its specific values.
        /// The cast to the matching interface throws InvalidCastException if an error reports a
        /// type that its object does not implement.
        /// </summary>
        private static BaseErrorType CreateErrorTypeAndSetSpecificProperties(IBaseError baseError)
        {
            switch (baseError.ErrorType)
            {
                case ErrorType.SIMPLE:
                    return new SimpleErrorType();
                case ErrorType.DYNAMIC:
                    var dynamicErrorType = new DynamicErrorType();
                    var dynamicError = (IDynamicError)baseError;
                    // Durations are written as text, which Load reads back with Convert.ToInt64.
                    dynamicErrorType.Duration = dynamicError.Duration.ToString();
                    return dynamicErrorType;
                case ErrorType.DYNAMIC_LOOSE_CONTACT:
                    var looseContactErrorType = new LooseContactErrorType();
                    var looseContactError = (ILooseContactError)baseError;
                    looseContactErrorType.Duration = looseContactError.Duration.ToString();
                    looseContactErrorType.DutyCycle = looseContactError.DutyCycle;
                    looseContactErrorType.Frequency = looseContactError.Frequency;
                    return looseContactErrorType;
                case ErrorType.SIMPLE_RESISTOR:
                    var resistorErrorType = new ResistorErrorType();
                    // A simple resistor error carries only the resistor value; the category and
                    // signals are added afterwards by the caller.
                    var resistorError = (IResistorError)baseError;
                    resistorErrorType.Resistor = resistorError.Resistor;
                    return resistorErrorType;
                case ErrorType.DYNAMIC_RESISTOR:
                    var dynamicResistorErrorType = new DynamicResistorErrorType();
                    var dynamicResistorError = (IDynamicResistorError)baseError;
                    dynamicResistorErrorType.Resistor = dynamicResistorError.Resistor;
                    dynamicResistorErrorType.Duration = dynamicResistorError.Duration.ToString();
                    return dynamicResistorErrorType;
                case ErrorType.DYNAMIC_LOOSE_CONTACT_RESISTOR:
                    var looseContactResistorErrorType = new LooseContactResistorErrorType();
                    var looseContactResistorError = (ILooseContactResistorError)baseError;
                    looseContactResistorErrorType.Duration = looseContactResistorError.Duration.ToString();
                    looseContactResistorErrorType.DutyCycle = looseContactResistorError.DutyCycle;
                    looseContactResistorErrorType.Frequency = looseContactResistorError.Frequency;
                    looseContactResistorErrorType.Resistor = looseContactResistorError.Resistor;
                    return looseContactResistorErrorType;
                default:
                    // An ErrorType without a case fails with a generic testbench exception.
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL();
            }

        }

        /// <summary>
        /// Category, interrupt position and potential are written for every error, whatever its
        /// category.
        /// </summary>
        private static void SetCommonErrorTypeProperties(BaseErrorType baseErrorType, IBaseError baseError)
        {
            baseErrorType.ErrorCategory = EESEnumConverter.Convert(baseError.ErrorCategory);
            baseErrorType.InterruptPosition = baseError.InterruptPosition;
            // The potential is stored as its ToString text, which Load parses back with
            // Convert.ToInt64.
            baseErrorType.PotentialType = baseError.PotentialType.ToString();
        }

        /// <summary>
        /// Writes one SignalType per signal name, in list order. Load types are used only when the
        /// load type list is not empty. In that case it is indexed in step with the signal list, so
        /// a shorter non-empty list makes ElementAt throw ArgumentOutOfRangeException.
        /// </summary>
        private static void SetErrorTypeSignalsAndLoadTypes(BaseErrorType baseErrorType, IBaseError baseError)
        {
            int count = baseError.SignalList.Count;
            for (int index = 0; index < count; index++)
            {
                var signal = new SignalType();
                signal.Name = baseError.SignalList.ElementAt(index);
                // For errors that have no load types, such as an empty list, the signals are
                // written with a name only.
                if (baseError.LoadTypeList.Count != 0)
                {
                    signal.LoadType = EESEnumConverter.Convert(baseError.LoadTypeList.ElementAt(index));
                }
                baseErrorType.Signal.Add(signal);
            }
        }

        /// <summary>
        /// Pairs of Convert overloads, one per direction, that map enum members by matching
        /// meaning. C# resolves the overload from the argument's enum type, and any value without a
        /// case throws ArgumentException with NotSupportedEnum.
        /// </summary>
        private static class EESEnumConverter
        {
            /// <summary>
            /// Interface trigger type to file trigger type, used by Save.
            /// </summary>
            internal static TriggerTypeEnum Convert(TriggerType triggerType)
            {
                switch (triggerType)
                {
                    case TriggerType.HARDWARE:
                        return TriggerTypeEnum.HARDWARE;
                    case TriggerType.MANUAL:
                        return TriggerTypeEnum.MANUAL;
                    case TriggerType.SOFTWARE:
                        return TriggerTypeEnum.SOFTWARE;
                    default:
                        throw new ArgumentException(NotSupportedEnum);
                }
            }

            /// <summary>
            /// File trigger type to interface trigger type, used by Load.
            /// </summary>
            internal static TriggerType Convert(TriggerTypeEnum triggerTypeEnum)
            {
                switch (triggerTypeEnum)
                {
                    case TriggerTypeEnum.HARDWARE:
                        return TriggerType.HARDWARE;
                    case TriggerTypeEnum.MANUAL:
                        return TriggerType.MANUAL;
                    case TriggerTypeEnum.SOFTWARE:
                        return TriggerType.SOFTWARE;
                    default:
                        throw new ArgumentException(NotSupportedEnum);
                }
            }

            /// <summary>
            /// Interface category to file category, used when writing the common properties.
            /// </summary>
            internal static ErrorCategoryTypeEnum Convert(ErrorCategory errorCategory)
            {
                switch (errorCategory)
                {
                    case ErrorCategory.PIN_2_PIN:
                        return ErrorCategoryTypeEnum.PIN_2_PIN;
                    case ErrorCategory.INTERRUPT:
                        return ErrorCategoryTypeEnum.INTERRUPT;
                    case ErrorCategory.SHORT_CIRCUIT_GROUND:
                        return ErrorCategoryTypeEnum.SHORT_CIRCUIT_GROUND;
                    case ErrorCategory.SHORT_CIRCUIT_UBATT:
                        return ErrorCategoryTypeEnum.SHORT_CIRCUIT_UBATT;
                    case ErrorCategory.SHORT_CIRCUIT_POTENTIAL:
                        return ErrorCategoryTypeEnum.SHORT_CIRCUIT_POTENTIAL;
                    case ErrorCategory.MULTI_PIN_2_PIN:
                        return ErrorCategoryTypeEnum.MULTI_PIN_2_PIN;
                    case ErrorCategory.MULTI_SHORT_CIRCUIT_GROUND:
                        return ErrorCategoryTypeEnum.MULTI_SHORT_CIRCUIT_GROUND;
                    case ErrorCategory.MULTI_SHORT_CIRCUIT_UBATT:
                        return ErrorCategoryTypeEnum.MULTI_SHORT_CIRCUIT_UBATT;
                    case ErrorCategory.MULTI_SHORT_CIRCUIT_POTENTIAL:
                        return ErrorCategoryTypeEnum.MULTI_SHORT_CIRCUIT_POTENTIAL;
                    case ErrorCategory.INTERRUPT_AT_POSITION:
                        return ErrorCategoryTypeEnum.INTERRUPT_AT_POSITION;
                    case ErrorCategory.INTERCHANGED:
                        return ErrorCategoryTypeEnum.INTERCHANGED;
                    default:
                        throw new ArgumentException(NotSupportedEnum);
                }
            }

            /// <summary>
            /// File category to interface category; the reverse of the overload above, with the
            /// same members.
            /// </summary>
            internal static ErrorCategory Convert(ErrorCategoryTypeEnum errorCategoryEnum)
            {
                switch (errorCategoryEnum)
                {
                    case ErrorCategoryTypeEnum.PIN_2_PIN:
                        return ErrorCategory.PIN_2_PIN;
                    case ErrorCategoryTypeEnum.INTERRUPT:
                        return ErrorCategory.INTERRUPT;
                    case ErrorCategoryTypeEnum.SHORT_CIRCUIT_GROUND:
                        return ErrorCategory.SHORT_CIRCUIT_GROUND;
                    case ErrorCategoryTypeEnum.SHORT_CIRCUIT_UBATT:
                        return ErrorCategory.SHORT_CIRCUIT_UBATT;
                    case ErrorCategoryTypeEnum.SHORT_CIRCUIT_POTENTIAL:
                        return ErrorCategory.SHORT_CIRCUIT_POTENTIAL;
                    case ErrorCategoryTypeEnum.MULTI_PIN_2_PIN:
                        return ErrorCategory.MULTI_PIN_2_PIN;
                    case ErrorCategoryTypeEnum.MULTI_SHORT_CIRCUIT_GROUND:
                        return ErrorCategory.MULTI_SHORT_CIRCUIT_GROUND;
                    case ErrorCategoryTypeEnum.MULTI_SHORT_CIRCUIT_UBATT:
                        return ErrorCategory.MULTI_SHORT_CIRCUIT_UBATT;
                    case ErrorCategoryTypeEnum.MULTI_SHORT_CIRCUIT_POTENTIAL:
                        return ErrorCategory.MULTI_SHORT_CIRCUIT_POTENTIAL;
                    case ErrorCategoryTypeEnum.INTERRUPT_AT_POSITION:
                        return ErrorCategory.INTERRUPT_AT_POSITION;
                    case ErrorCategoryTypeEnum.INTERCHANGED:
                        return ErrorCategory.INTERCHANGED;
                    default:
                        throw new ArgumentException(NotSupportedEnum);
                }
            }

            /// <summary>
            /// Interface load types carry an "e" prefix, so eWITH_LOAD becomes WITH_LOAD in the
            /// file.
            /// </summary>
            internal static LoadTypeEnum Convert(LoadType loadType)
            {
                switch (loadType)
                {
                    case LoadType.eWITH_LOAD:
                        return LoadTypeEnum.WITH_LOAD;
                    case LoadType.eWITHOUT_LOAD:
                        return LoadTypeEnum.WITHOUT_LOAD;
                    default:
                        throw new ArgumentException(NotSupportedEnum);
                }
            }

            /// <summary>
            /// File load type back to the prefixed interface member, used when building errors on
            /// Load.
            /// </summary>
            internal static LoadType Convert(LoadTypeEnum loadTypeEnum)
            {
                switch (loadTypeEnum)
                {
                    case LoadTypeEnum.WITH_LOAD:
                        return LoadType.eWITH_LOAD;
                    case LoadTypeEnum.WITHOUT_LOAD:
                        return LoadType.eWITHOUT_LOAD;
                    default:
                        throw new ArgumentException(NotSupportedEnum);
                }
            }
        }
    }
}
