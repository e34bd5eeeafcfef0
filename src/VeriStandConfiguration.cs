/*
 * Wraps the port configuration XML in a typed object model and validates the VeriStand project and
 * system definition it points to. The file-path constructor deserializes against an embedded
 * schema with version transforms, resolves a relative project path against the configuration
 * file's folder, fills in missing MA and EES sections, then validates the project and caches its
 * system definition path; the ProjectFilePath setter repeats the same checks. Other properties
 * read and write the object model directly, substituting defaults or empty collections for absent
 * values. The remaining classes are the serializable shapes of that XML.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using ASAM.XIL.Implementation.VeriStand.TestBench.ELNELIOPortConfiguration;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using ASAM.XIL.Interfaces.Testbench;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.Internal;
using NationalInstruments.VeriStand.SystemStorage;
using NationalInstruments.VeriStand.VMWrapper;

namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    /// <summary>
    /// Includes global testbench configuration including access to the VeriStand system definition,
    /// global log file path, and geographic system diagram file.
    /// </summary>
    public class VeriStandConfiguration : IVendorSpecificConfiguration
    {
        #region Internal Fields

        internal const bool KDefaultShowWorkspace = false;
        internal const bool KDefaultUndeployVeriStandProjectOnDisconnect = false;
        internal const bool KDefaultShowVeriStandScreen = false;
        internal const int KDefaultWaitAfterShowWorkspaceS = 10;
        /// <summary>
        /// Returned by LogPostProcessPeriodMS when the configuration gives no period.
        /// </summary>
        internal const int KDefaultLogPostProcessPeriod = -1;

        #endregion
        #region Private Fields

        /// <summary>
        /// Pack URI of the schema embedded in this assembly; the deserializer validates the
        /// configuration against it.
        /// </summary>
        internal static readonly string PortConfigurationSchemaFilePath = "pack://application:,,,/NationalInstruments.VeriStand.ASAM.XIL.Implementation.TestBench;component/Resources/ELNELIOPortConfig.xsd";
        /// <summary>
        /// Resource path, with its space encoded as %20, under which TransformFiles looks in this
        /// assembly for the version transform files.
        /// </summary>
        private static readonly string _portConfigurationMutationPath = @"resources/mutationfiles/asam%20port%20configuration%20mutation";

        /// <summary>
        /// One serializer shared by all instances, since it is static.
        /// </summary>
        private static readonly XMLSerializerUtils<ELNELIOPortConfigType> _serializer = new XMLSerializerUtils<ELNELIOPortConfigType>();
        internal const string TaskNamePrefix = @"Task";

        /// <summary>
        /// Backing object model for every property; the reference is fixed after construction but
        /// its contents change through the setters.
        /// </summary>
        private readonly ELNELIOPortConfigType _portConfigurationType;
        /// <summary>
        /// Guards only the three display and undeploy flags and the log post-process period; the
        /// other properties access the model without it.
        /// </summary>
        private readonly object _portConfigurationTypeLock = new object();
        /// <summary>
        /// Kept in step with the project path: it is set only after the project and its system
        /// definition pass validation.
        /// </summary>
        private string _systemDefinitionFilePath;

        #endregion

        #region Public Properties

        /// <summary>
        /// Returns a new VersionType on each read; the default constructor stamps it into a fresh
        /// configuration.
        /// </summary>
        public static VersionType Version => new VersionType()
        {
            Major = 2020,
            Minor = 4,
            Fix = 0,
            Build = 0
        };

        public string SystemDefinitionFilePath => _systemDefinitionFilePath;
        #endregion

        #region Constructors

        /// <summary>
        /// Creates empty MA and EES sections so the properties can dereference them; the project
        /// stays null and the system definition path empty until ProjectFilePath is set.
        /// </summary>
        public VeriStandConfiguration()
        {
            _portConfigurationType = new ELNELIOPortConfigType
            {
                Version = Version,
                MAPortConfig = new MAPortConfigType()
                {
                },
                EESPortConfig = new EESPortConfigType()
                {
                }
            };
            _systemDefinitionFilePath = string.Empty;
        }

        public VeriStandConfiguration(string filePath)
        {
            var transformFiles = new TransformFiles(Assembly.GetAssembly(typeof(VeriStandConfiguration)), _portConfigurationMutationPath);
            // Deserializes the file with schema validation, using the element named Version and
            // the versions and files found by TransformFiles; a false result throws BadXmlFormat
            // with the merge text as its message.
            if (!_serializer.DeserializeFrom(filePath,
                PortConfigurationSchemaFilePath,
                "Version",
                transformFiles.Versions,
                transformFiles.FilePaths,
                out _,
                false,
                out _portConfigurationType,
                out string mergeText))
            {
                throw new VeriStandException(ErrorCode.BadXmlFormat, mergeText);
            }

            // Must run before ValidateProject so a relative project path is resolved against the
            // configuration file's folder rather than the process working directory.
            FixProjectPath(filePath);

            // Either section may be absent from the XML; replacing it with an empty one keeps
            // later property access from hitting null.
            if (_portConfigurationType.MAPortConfig == null)
            {
                _portConfigurationType.MAPortConfig = new MAPortConfigType();
            }
            if (_portConfigurationType.EESPortConfig == null)
            {
                _portConfigurationType.EESPortConfig = new EESPortConfigType();
            }

            VeriStandConfigurationUtils.ValidateProject(ProjectFilePath);

            // A null system definition path is reported as a file access error that names the
            // project file, not the system definition.
            string systemDefinitionFilePath = DocumentType.GetSystemDefinitionFilePath(ProjectFilePath);
            if (systemDefinitionFilePath == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_FILE_ACCESS_ERROR(ProjectFilePath);
            }

            VeriStandConfigurationUtils.ValidateSystemDefinition(systemDefinitionFilePath);
            _systemDefinitionFilePath = systemDefinitionFilePath;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Path to the VeriStand project.
        /// </summary>
        public string ProjectFilePath
        {
            get => _portConfigurationType.Project;
            // Validation runs before anything is stored, so a rejected path throws and leaves both
            // the project and the cached system definition path unchanged; unlike the file
            // constructor, no relative-path resolution is done here.
            set
            {
                VeriStandConfigurationUtils.ValidateProject(value);
                string systemDefinitionFilePath = DocumentType.GetSystemDefinitionFilePath(value);
                if (systemDefinitionFilePath == null)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_FILE_ACCESS_ERROR(value);
                }
                VeriStandConfigurationUtils.ValidateSystemDefinition(systemDefinitionFilePath);
                _portConfigurationType.Project = value;
                _systemDefinitionFilePath = systemDefinitionFilePath;
            }
        }

        public List<string> TaskNames
        {
            // When the list is absent a new empty list is returned and not stored, so adding to it
            // changes nothing; assign the property instead.
            get => _portConfigurationType.MAPortConfig.TaskList ?? new List<string>();
            set
            {
                VeriStandConfigurationUtils.ValidateTaskNames(value);
                _portConfigurationType.MAPortConfig.TaskList = value;
            }
        }

        public string LogFilePath
        {
            get
            {
                // Null or empty falls back to the system temp folder; a value of only spaces is
                // trimmed to an empty string, and the setter stores its value untrimmed.
                string logFilePath = _portConfigurationType.MAPortConfig.LogFilePath;
                return !string.IsNullOrEmpty(logFilePath)
                    ? logFilePath.Trim()
                    : System.IO.Path.GetTempPath();
            }
            set
            {
                VeriStandConfigurationUtils.ValidateFolder(value);
                _portConfigurationType.MAPortConfig.LogFilePath = value;
            }
        }

        public bool ShowWorkspace
        {
            get
            {
                lock (_portConfigurationTypeLock)
                {
                    // Reads as false unless the flag was set, either by the loaded XML or by the
                    // setter, which marks the value as specified from then on.
                    return _portConfigurationType.ShowWorkspaceSpecified && _portConfigurationType.ShowWorkspace;
                }
            }
            set
            {
                lock (_portConfigurationTypeLock)
                {
                    _portConfigurationType.ShowWorkspaceSpecified = true;
                    _portConfigurationType.ShowWorkspace = value;
                }
            }
        }

        public bool ShowVeriStandScreen
        {
            get
            {
                lock (_portConfigurationTypeLock)
                {
                    return _portConfigurationType.ShowVeriStandScreenSpecified && _portConfigurationType.ShowVeriStandScreen;
                }
            }
            set
            {
                lock (_portConfigurationTypeLock)
                {
                    _portConfigurationType.ShowVeriStandScreenSpecified = true;
                    _portConfigurationType.ShowVeriStandScreen = value;
                }
            }
        }

        public bool UndeployVeriStandProjectOnDisconnect
        {
            get
            {
                lock (_portConfigurationTypeLock)
                {
                    return _portConfigurationType.UndeployVeriStandProjectOnDisconnectSpecified && _portConfigurationType.UndeployVeriStandProjectOnDisconnect;
                }
            }
            set
            {
                lock (_portConfigurationTypeLock)
                {
                    _portConfigurationType.UndeployVeriStandProjectOnDisconnectSpecified = true;
                    _portConfigurationType.UndeployVeriStandProjectOnDisconnect = value;
                }
            }
        }

        /// <summary>
        /// Log Post Process Period in Mili-seconds
        /// </summary>
        public int LogPostProcessPeriodMS
        {
            get
            {
                lock (_portConfigurationTypeLock)
                {
                    // Without the specified flag the stored number is ignored and -1 is returned.
                    return _portConfigurationType.MAPortConfig.LogPostProcessPeriodMSSpecified ?
                        _portConfigurationType.MAPortConfig.LogPostProcessPeriodMS :
                        KDefaultLogPostProcessPeriod;
                }
            }
            set
            {
                lock (_portConfigurationTypeLock)
                {
                    _portConfigurationType.MAPortConfig.LogPostProcessPeriodMS = value;
                    _portConfigurationType.MAPortConfig.LogPostProcessPeriodMSSpecified = true;
                }
            }
        }

        public Dictionary<string, DataType> ChannelDataTypeOverrides
        {
            // Builds a new dictionary on each read, so changes to it are not kept; two overrides
            // with the same channel name make ToDictionary throw, and unmatched XML types map to
            // Unknown.
            get => _portConfigurationType.MAPortConfig.ChannelDataTypeOverrideList == null ?
               new Dictionary<string, DataType>() :
               _portConfigurationType.MAPortConfig.ChannelDataTypeOverrideList.ToDictionary(
                       channelDataTypeOverrideType => channelDataTypeOverrideType.ChannelName,
                       channelDataTypeOverrideType => ELNELIOPortDataTypeToASAMDataType(channelDataTypeOverrideType.DataType));
            // ToList runs the conversion before the assignment, so an Unknown data type throws
            // ArgumentOutOfRangeException and leaves the old list in place; a null dictionary
            // makes Select throw.
            set => _portConfigurationType.MAPortConfig.ChannelDataTypeOverrideList = value.Select(x =>
                new ChannelDataTypeOverrideType
                {
                    ChannelName = x.Key,
                    DataType = ASAMDataTypeToNiVeriStandPortDataType(x.Value)
                }).ToList();
        }
        public List<HWTriggerChannelType> HWTriggerChannelList
        {
            // As with TaskNames, an absent list yields a fresh empty list that is not stored.
            get => _portConfigurationType.EESPortConfig.HWTriggerChannelList ?? new List<HWTriggerChannelType>();
            set => _portConfigurationType.EESPortConfig.HWTriggerChannelList = value;
        }

        public List<SWTriggerChannelType> SWTriggerChannelList
        {
            get => _portConfigurationType.EESPortConfig.SWTriggerChannelList ?? new List<SWTriggerChannelType>();
            set => _portConfigurationType.EESPortConfig.SWTriggerChannelList = value;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Maps each of the twelve scalar, vector and matrix types of bool, float, int and uint to
        /// its XIL counterpart; for example int_vector becomes IntVector, and any other value stays
        /// Unknown.
        /// </summary>
        private static DataType ELNELIOPortDataTypeToASAMDataType(DataTypeType niVeriStandPortDataType)
        {
            DataType converted = DataType.Unknown;

            switch (niVeriStandPortDataType)
            {
                case DataTypeType.bool_scalar:
                    converted = DataType.Bool;
                    break;
                case DataTypeType.bool_matrix:
                    converted = DataType.BoolMatrix;
                    break;
                case DataTypeType.bool_vector:
                    converted = DataType.BoolVector;
                    break;
                case DataTypeType.float_scalar:
                    converted = DataType.Float;
                    break;
                case DataTypeType.float_matrix:
                    converted = DataType.FloatMatrix;
                    break;
                case DataTypeType.float_vector:
                    converted = DataType.FloatVector;
                    break;
                case DataTypeType.int_scalar:
                    converted = DataType.Int;
                    break;
                case DataTypeType.int_matrix:
                    converted = DataType.IntMatrix;
                    break;
                case DataTypeType.int_vector:
                    converted = DataType.IntVector;
                    break;
                case DataTypeType.uint_scalar:
                    converted = DataType.Uint;
                    break;
                case DataTypeType.uint_matrix:
                    converted = DataType.UintMatrix;
                    break;
                case DataTypeType.uint_vector:
                    converted = DataType.UintVector;
                    break;
            }

            return converted;
        }

        /// <summary>
        /// Inverse of the mapping above for the same twelve types; Unknown or any other value
        /// throws instead of producing a default.
        /// </summary>
        private static DataTypeType ASAMDataTypeToNiVeriStandPortDataType(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.Bool:
                    return DataTypeType.bool_scalar;
                case DataType.BoolMatrix:
                    return DataTypeType.bool_matrix;
                case DataType.BoolVector:
                    return DataTypeType.bool_vector;
                case DataType.Float:
                    return DataTypeType.float_scalar;
                case DataType.FloatMatrix:
                    return DataTypeType.float_matrix;
                case DataType.FloatVector:
                    return DataTypeType.float_vector;
                case DataType.Int:
                    return DataTypeType.int_scalar;
                case DataType.IntMatrix:
                    return DataTypeType.int_matrix;
                case DataType.IntVector:
                    return DataTypeType.int_vector;
                case DataType.Uint:
                    return DataTypeType.uint_scalar;
                case DataType.UintMatrix:
                    return DataTypeType.uint_matrix;
                case DataType.UintVector:
                    return DataTypeType.uint_vector;
                case DataType.Unknown:
                default:
                    throw new ArgumentOutOfRangeException(nameof(dataType), dataType, null);
            }
        }

        /// <summary>
        /// Replaces the relative project path with a full file path using the input filePath for the directory reference.
        /// </summary>
        /// <param name="filePath">Path to the port configuration file.</param>
        private void FixProjectPath(string filePath)
        {
            // Trimming first keeps padding in the XML text from making a rooted path look
            // relative. For example, a configuration at C:\cfg\port.xml naming proj\main.nivsproj
            // gives C:\cfg\proj\main.nivsproj; a rooted project path is kept as is.
            _portConfigurationType.Project = _portConfigurationType.Project.Trim();
            if (!System.IO.Path.IsPathRooted(_portConfigurationType.Project))
            {
                _portConfigurationType.Project = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(filePath)),
                    _portConfigurationType.Project);
            }
        }

        #endregion
    }


    /// <summary>
    /// Root of the configuration XML, element ELNELIOPortConfig with no namespace;
    /// VeriStandConfiguration fills in null sections after loading.
    /// </summary>
    [Serializable]
    [XmlRoot("ELNELIOPortConfig", Namespace = "", IsNullable = false)]
    public class ELNELIOPortConfigType
    {
        /// <summary>
        /// These flags are kept out of the XML and record whether the matching boolean was given;
        /// the configuration getters treat an unset flag as false.
        /// </summary>
        [XmlIgnore]
        public bool ShowWorkspaceSpecified { get; set; }
        [XmlIgnore]
        public bool ShowVeriStandScreenSpecified { get; set; }
        [XmlIgnore]
        public bool UndeployVeriStandProjectOnDisconnectSpecified { get; set; }
        public VersionType Version { get; set; }
        public string Project { get; set; }
        public bool ShowWorkspace { get; set; }
        public bool ShowVeriStandScreen { get; set; }
        public bool UndeployVeriStandProjectOnDisconnect { get; set; }
        public MAPortConfigType MAPortConfig { get; set; }
        public EESPortConfigType EESPortConfig { get; set; }

    }

    [Serializable]
    public class ChannelDataTypeOverrideType
    {
        public string ChannelName { get; set; }
        public DataTypeType DataType { get; set; }
    }

    [Serializable]
    public class MAPortConfigType
    {
        /// <summary>
        /// May be null or empty; VeriStandConfiguration then reports the temp folder.
        /// </summary>
        public string LogFilePath { get; set; }

        /// <summary>
        /// Each task is a Task element inside the list element.
        /// </summary>
        [XmlArrayItem("Task", IsNullable = false)]
        public List<string> TaskList { get; set; }
        public int LogPostProcessPeriodMS { get; set; }

        /// <summary>
        /// Not written as XML itself; marks whether LogPostProcessPeriodMS holds a real value,
        /// otherwise -1 is used.
        /// </summary>
        [XmlIgnore]
        public bool LogPostProcessPeriodMSSpecified { get; set; }

        /// <summary>
        /// Each override is a ChannelDataTypeOverride element holding a channel name and a port
        /// data type.
        /// </summary>
        [XmlArrayItem("ChannelDataTypeOverride", IsNullable = false)]
        public List<ChannelDataTypeOverrideType> ChannelDataTypeOverrideList { get; set; }
    }

    /// <summary>
    /// Both members are ignored by XML here so each subclass can choose its own mapping through its
    /// overrides.
    /// </summary>
    [Serializable]
    public abstract class TriggerChannelBase
    {
        [XmlIgnore]
        public abstract string ChannelPath { get; set; }
        [XmlIgnore]
        public abstract bool AutoReset { get; set; }
    }

    [Serializable]
    public class SWTriggerChannelType : TriggerChannelBase
    {
        public SWTriggerChannelType() { }
        public SWTriggerChannelType(string channelPath, bool autoReset)
        {
            ChannelPath = channelPath;
            AutoReset = autoReset;
        }

        /// <summary>
        /// Written as an attribute; with DefaultValue(true) XmlSerializer omits it when the value
        /// is true.
        /// </summary>
        [XmlAttribute, DefaultValue(true)]
        public override bool AutoReset { get; set; }

        /// <summary>
        /// The channel path is the element's text content.
        /// </summary>
        [XmlText]
        public override string ChannelPath { get; set; }
    }

    [Serializable]
    public class HWTriggerChannelType : TriggerChannelBase
    {
        /// <summary>
        /// Both constructors set AutoReset to false and the XML does not carry it, so loaded
        /// hardware triggers have it false.
        /// </summary>
        public HWTriggerChannelType()
        {
            AutoReset = false;
        }
        public HWTriggerChannelType(string channelPath)
        {
            ChannelPath = channelPath;
            AutoReset = false;
        }

        [XmlText]
        public override string ChannelPath { get; set; }

        [XmlIgnore]
        public override bool AutoReset { get; set; }
    }

    [Serializable]
    public class EESPortConfigType
    {
        /// <summary>
        /// Hardware and software triggers are kept in separate lists of HWTriggerChannel and
        /// SWTriggerChannel elements.
        /// </summary>
        [XmlArrayItem("HWTriggerChannel", IsNullable = false)]
        public List<HWTriggerChannelType> HWTriggerChannelList { get; set; }

        [XmlArrayItem("SWTriggerChannel", IsNullable = false)]
        public List<SWTriggerChannelType> SWTriggerChannelList { get; set; }
    }
}
