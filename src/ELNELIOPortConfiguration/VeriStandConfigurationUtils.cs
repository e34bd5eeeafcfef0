using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using NationalInstruments.Restricted;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.SystemDefinitionAPI;
using NationalInstruments.VeriStand.SystemStorage;
using NationalInstruments.VeriStand.SystemStorage.Utilities;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.ELNELIOPortConfiguration
{
    public static class VeriStandConfigurationUtils
    {
        internal const string KNullOrEmptyLogFilePathError = "The logging folder path is null or empty.";
        internal const string KNullOrEmptyTaskNameError = "Null or empty task name.";
        internal const string KIncorrectTaskNameError = "Task name should have the form 'Task' and a number representing the frequency, for example 'Task100'.";
        internal const string KMoreTriggerChannelsForOneTargetError = "There are more than one EESPort trigger channels defined for target: {0}.";
        internal const string KChannelNotInSystemDefinitionError = "The following channel is set as an EESPort Trigger Channel, but it was not found in the System Definition: {0}.";

        /// <summary>
        /// Method to validate if the project is a valid.
        /// </summary>
        /// <param name="projectFilePath">The project to be validated.</param>
        internal static void ValidateProject(string projectFilePath)
        {
            // Existence is checked first, so a missing file is reported as not found rather than
            // as a load failure.
            ValidateConfigurationFile(projectFilePath);
            using(DocumentType document = new DocumentType())
            {
                // Only the success flag matters here, and both out values are discarded. A file
                // that exists but cannot be loaded as a project is reported as a file access
                // error.
                if(!document.LoadProjectXMLFile(projectFilePath, out string _, out bool _))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_FILE_ACCESS_ERROR(projectFilePath);
                }
            }
        }

        /// <summary>
        /// Method to validate if the System Definition is a valid.
        /// </summary>
        /// <param name="systemDefinitionFilePath">The System Definition file path to be validated.</param>
        internal static void ValidateSystemDefinition(string systemDefinitionFilePath)
        {
            ValidateConfigurationFile(systemDefinitionFilePath);
            try
            {
                // The instance is built only to prove that the file loads, and is then dropped.
                // Any failure, whatever its type, is wrapped as an invalid port setting with the
                // original exception attached.
                new SystemDefinition(systemDefinitionFilePath);
            }
            catch(Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_INVALID_PORT_SETTING(ex);
            }
        }

        /// <summary>
        /// Method to validate if the file exist and can be retrieved.
        /// </summary>
        /// <param name="filePath">File to be validated.</param>
        internal static void ValidateConfigurationFile(string filePath)
        {
            FileInfo fileInfo = null;
            try
            {
                // The FileInfo constructor throws for a null, empty or malformed path. Those cases
                // are reported as file access errors, not as file not found.
                fileInfo = new FileInfo(filePath);
            }
            catch(Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_FILE_ACCESS_ERROR(ex, filePath);
            }
            // Exists is also false when the path names a directory, so a folder passed here is
            // reported as not found.
            if(!fileInfo.Exists)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_FILE_NOT_FOUND(filePath);
            }
        }

        /// <summary>
        /// Method to validate the path to a folder.
        /// </summary>
        /// <param name="folderPath">Folder path to be validated.</param>
        internal static void ValidateFolder(string folderPath)
        {
            // Validate that the folder path is not null or empty.
            if(string.IsNullOrEmpty(folderPath))
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_INVALID_PORT_SETTING(null, ErrorCode.TestbenchConfigInvalid, KNullOrEmptyLogFilePathError);
            }
        }

        /// <summary>
        /// Method to validate if the task names are valid.
        /// </summary>
        /// <param name="taskNames">List of task names to be checked.</param>
        internal static void ValidateTaskNames(List<string> taskNames)
        {
            // A null list is accepted and validates nothing.
            if(taskNames != null)
            {
                foreach(string taskName in taskNames)
                {
                    // Validate that the task name is not null or empty.
                    if(string.IsNullOrEmpty(taskName))
                    {
                        throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_INVALID_PORT_SETTING(null, ErrorCode.TestbenchConfigInvalid, KNullOrEmptyTaskNameError);
                    }

                    // Validate that the task name has the form 'Task' and a frequency, for example 'Task100'.
                    Regex regex = new Regex(@"^Task[1-9]([0-9])*$");
                    // The first digit must be 1-9 and the match is case-sensitive. "Task100"
                    // passes, while "Task0", "Task05", "task100" and "Task" fail.
                    if(!regex.IsMatch(taskName))
                    {
                        throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_INVALID_PORT_SETTING(null, ErrorCode.TestbenchConfigInvalid, KIncorrectTaskNameError);
                    }
                }
            }
        }

        /// <summary>
        /// Checks if a list of EESPort trigger channels defined is valid.
        /// The trigger EESPort trigger channels defined must appear in the system definition and no more than one trigger channel can be specified per target.
        /// </summary>
        /// <typeparam name="T">Type of the trigger channels, this type must derive from TriggerChannelBase.</typeparam>
        /// <param name="triggerChannelList">List of channels to be validated.</param>
        /// <param name="systemDefinition">System definition object.</param>
        internal static void ValidateEESPortTriggerChannels<T>(List<T> triggerChannelList, SystemDefinition systemDefinition)
            where T : TriggerChannelBase
        {
            // With no trigger channels there is nothing to check against the System Definition.
            if(triggerChannelList.IsEmpty())
            {
                return;
            }

            // Validate the target count.
            HashSet<string> validatedTargetsSet = new HashSet<string>();
            Root root = systemDefinition.Root;
            // Channels are checked in list order and validation stops at the first failure, so the
            // error names the first unknown path or the first repeated target.
            foreach(T triggerChannel in triggerChannelList)
            {
                if(!root.FindNodeByPath(triggerChannel.ChannelPath, out BaseNode baseNode))
                {
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_INVALID_PORT_SETTING(null, ErrorCode.TestbenchConfigInvalid, string.Format(KChannelNotInSystemDefinitionError, triggerChannel.ChannelPath));
                }
                // Channels are grouped by the name of the target that owns their node. For
                // example, two channels under the same target make the second one throw, even
                // though their paths differ.
                string baseNameOwningTarget = NodeLookup.GetOwningTarget(baseNode.BaseNodeType).Name;
                // The default string comparer is ordinal, so target names that differ only in case
                // count as different targets.
                if(!validatedTargetsSet.Contains(baseNameOwningTarget))
                {
                    validatedTargetsSet.Add(baseNameOwningTarget);
                }
                else
                {
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_INVALID_PORT_SETTING(null, ErrorCode.TestbenchConfigInvalid, string.Format(KMoreTriggerChannelsForOneTargetError, baseNameOwningTarget));
                }
            }
        }
    }
}
