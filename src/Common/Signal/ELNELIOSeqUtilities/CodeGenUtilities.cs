/*
 * Static helpers that build VeriStand real-time sequences in memory: local variables, parameters,
 * channel references, subsequence references and calls, tasks, loops, branches and simple
 * statements. Most generated names combine a prefix and counter with a base name that must match a
 * letter-first identifier pattern. The counter is the current number of that kind of declaration
 * in the sequence, or, for tasks and for-loop indices, a static counter for the whole process.
 * Sequence files embedded as assembly resources are written to a shared temp library folder. That
 * folder is emptied on the first request in the process, and the written files are then cached by
 * name under a lock.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Properties;
using NationalInstruments.VeriStand.Data;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Task = NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi.Task;
using Utilities = NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi.Utilities;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    internal static class CodeGenUtilities
    {
        /// <summary>
        /// Guards the resource cache, the first-call flag and the file writes in
        /// GetSequenceResourcePath.
        /// </summary>
        private static readonly object _sequenceResourcesLock = new object();
        private static readonly Dictionary<string, string> _sequenceResources = new Dictionary<string, string>();

        /// <summary>
        /// These counters never reset during the process, so task and loop-index names stay
        /// distinct across all sequences built in it.
        /// </summary>
        private static ulong _taskId = 0;
        private static ulong _forLoopIndexId = 0;

        private const string DefaultValidBaseName = "defBaseName";
        /// <summary>
        /// Accepts a letter followed by letters, digits or underscores. For example "Mean_1"
        /// passes, but "1abc" and "my-var" do not; callers replace those with DefaultValidBaseName.
        /// </summary>
        private const string ValidNameRegex = @"^([a-zA-Z]{1}[a-zA-Z0-9_]*)$";

        /// <summary>
        /// Stays true until the first GetSequenceResourcePath call has cleared or created the
        /// library folder.
        /// </summary>
        private static bool _sequenceResourceFirstCall = true;

        internal static void AddSubsequenceCall(RealTimeSequence callingSequence, Block block, string sequencePath, Dictionary<string, Expression> parameterMappings)
        {
            // Registers the reference if it is missing, builds the call text, then appends the
            // call to the end of the block.
            var call = CreateSubsequenceCallExpression(callingSequence, sequencePath, parameterMappings);
            block.AddStatement(call);
        }

        internal static Expression CreateSubsequenceCallExpression(RealTimeSequence callingSequence, string sequencePath, Dictionary<string, Expression> parameterMappings)
        {
            var sb = new StringBuilder(100);
            // add reference to called sequence
            sb.Append(AddReference(callingSequence, sequencePath));
            sb.Append("(");

            // load the sequence to be called
            var calledSequence = new RealTimeSequence(sequencePath);

            // this 2-step way ensures that arguments are added in the same order as they appear in the
            // declaration of the parameters of the called sequence.
            var arguments = new string[calledSequence.Variables.Parameters.Variables.Length];
            foreach (var kvp in parameterMappings)
            {
                // Each mapping key is looked up among the called sequence's parameter identifiers.
                // A key that is not a parameter gives index -1, and the array access then throws.
                // For example, with parameters (a, b, c) and mappings {c: "x", a: "1", b: "2"},
                // the arguments come out as "1, 2, x".
                var paramIndex = Array.FindIndex(calledSequence.Variables.Parameters.Variables, y => y.Identifier == kvp.Key);
                arguments[paramIndex] = kvp.Value.ExpressionString;
            }

            // build the comma-separated call arguments
            for (var i = 0; i < arguments.Length; ++i)
            {
                sb.Append(arguments[i]);
                // The separator goes after every argument except the last, so with no parameters
                // the result is just "alias()".
                if (i != arguments.Length - 1)
                    sb.Append(", ");
            }

            sb.Append(")");
            return new Expression(sb.ToString());
        }

        internal static string AddReference(RealTimeSequence callingSequence, string subSequencePath)
        {
            // An existing reference with exactly the same path string is reused. Otherwise the
            // alias is "s", then the current reference count, an underscore and the file name
            // without extension as converted by ConvertToValidIdentifier; with two references
            // present it starts with "s2_".
            foreach (var rf in callingSequence.References.ReferenceList)
            {
                if (rf.Path == subSequencePath)
                    return rf.Alias;
            }
            var alias = $"s{callingSequence.References.ReferenceList.Length}_{Utilities.ConvertToValidIdentifier(Path.GetFileNameWithoutExtension(subSequencePath))}";
            callingSequence.References.AddReference(new Reference(alias, subSequencePath));
            return alias;
        }

        internal static string GetSequenceResourcePath(string name)
        {
            // Defaults the extension to nivsseq.
            return GetSequenceResourcePath(name, "nivsseq");
        }

        internal static string GetSequenceResourcePath(string name, string extension)
        {
            // All resources share one folder under the user's temp path.
            var sequenceResourcesDir = Path.Combine(Path.GetTempPath(), "ELNELIO_SequenceLibrary");

            lock (_sequenceResourcesLock)
            {
                // On the first call in the process, files already in the folder are deleted
                // (subfolders are left alone), or the folder is created. Files from earlier runs
                // are therefore never returned from the cache.
                if (_sequenceResourceFirstCall)
                {
                    // Clear the library
                    if (Directory.Exists(sequenceResourcesDir))
                    {
                        foreach (var file in Directory.GetFiles(sequenceResourcesDir))
                        {
                            File.Delete(file);
                        }
                    }
                    else
                    {
                        Directory.CreateDirectory(sequenceResourcesDir);
                    }
                    _sequenceResourceFirstCall = false;
                }

                string path;
                // A cached path is returned only while its file still exists. Otherwise the
                // resource is written again, overwriting any file with that name.
                if (_sequenceResources.TryGetValue(name, out path) && File.Exists(path))
                {
                    return path;
                }

                path = Path.Combine(sequenceResourcesDir, name + "." + extension);
                using (var fs = new FileStream(path, FileMode.Create, FileAccess.Write))
                {
                    // The resource is looked up by name among the assembly's resources and cast to
                    // a byte array.
                    var resource = Resources.ResourceManager.GetObject(name) as byte[];
                    fs.Write(resource, 0, resource.Length);
                }

                _sequenceResources[name] = path;
                return path;
            }
        }

        internal static string GetSequenceResourceCopyPath(string name)
        {
            // Each call copies the cached resource to a new GUID-named file in the same folder, so
            // every caller gets a distinct file. These copies are not entered in the cache.
            var path = GetSequenceResourcePath(name);

            string newpath = Guid.NewGuid().ToString("N");
            string finalpath = Path.Combine(Path.GetTempPath(), "ELNELIO_SequenceLibrary", $"ELNELIO_WfmC_{newpath}.nivsseq");
            File.Copy(path, finalpath);
            return finalpath;
        }

        internal static string AddLocalVariable(RealTimeSequence sequence, DataValue value, string baseName)
        {
            // An invalid base name is replaced, not rejected.
            if (!IsValidName(baseName))
                baseName = DefaultValidBaseName;

            // The prefix is the current number of locals. For example, with three locals already
            // declared, "Mean" becomes "lv3_Mean".
            string name = $"lv{sequence.Variables.LocalVariables.Variables.Length}_{baseName}";
            sequence.Variables.LocalVariables.AddLocalVariable(new LocalDeclaration(name, value));
            return name;
        }

        internal static string AddLocalVariable(RealTimeSequence sequence, double value, string baseName)
        {
            return AddLocalVariable(sequence, new DoubleValue(value), baseName);
        }

        internal static string AddLocalVariable(RealTimeSequence sequence, int value, string baseName)
        {
            return AddLocalVariable(sequence, new I32Value(value), baseName);
        }

        internal static string AddLocalVariable(RealTimeSequence sequence, double[] value, string baseName)
        {
            return AddLocalVariable(sequence, new DoubleValueArray(value), baseName);
        }

        internal static string AddLocalVariable(RealTimeSequence sequence, long value, string baseName)
        {
            return AddLocalVariable(sequence, new I64Value(value), baseName);
        }

        internal static Task AddTask(Multitask multitask, string baseName)
        {
            if (!IsValidName(baseName))
                baseName = DefaultValidBaseName;

            // Pre-incrementing makes the first task "t1_..."; the counter is shared by every
            // multitask and sequence.
            string name = $"t{++_taskId}_{baseName}";
            var task = new Task(name);
            multitask.AddTask(task);
            return task;
        }

        internal static Task AddTaskWithInitialTime(RealTimeSequence sequence, Multitask multitask, string baseTaskName, string initialTime, out string initialTimeVariable)
        {
            var task = AddTask(multitask, baseTaskName);
            // The initial-time local takes its base name from the full task name; task "t1_Sig"
            // gives "t1_SigInitialTime", which is valid because it starts with a letter. It is
            // assigned the initialTime expression inside the task body.
            initialTimeVariable = AddLocalVariable(sequence, 0.0, task.TaskName + "InitialTime");
            AddAssignment(task.Body, initialTimeVariable, initialTime);
            return task;
        }

        internal static string AddChannelReference(RealTimeSequence sequence, string channel)
        {
            // Channels are matched by exact path string, so each channel is referenced at most
            // once per sequence and repeat requests return the same identifier.
            foreach (var existingRef in sequence.Variables.ChannelReferences.Channels)
            {
                if (existingRef.Channel.Channel == channel)
                    return existingRef.Identifier;
            }

            var name = $"cr{sequence.Variables.ChannelReferences.Channels.Length}_{Utilities.ConvertToValidIdentifier(channel)}";
            var channelReference = new ChannelReferenceDeclaration(name, new NationalInstruments.VeriStand.Data.SystemDefinitionChannelResource(channel));
            sequence.Variables.ChannelReferences.AddChannelReference(channelReference);
            return name;
        }

        internal static string AddLocalVariable(RealTimeSequence sequence, bool value, string baseName)
        {
            return AddLocalVariable(sequence, new BooleanValue(value), baseName);
        }

        internal static string AddParameter(RealTimeSequence sequence, string baseName)
        {
            if (!IsValidName(baseName))
                baseName = DefaultValidBaseName;

            // Parameters are double-valued and passed by reference. The prefix is the current
            // parameter count, so the first parameter added is "p0_...".
            string name = $"p{sequence.Variables.Parameters.Variables.Length}_{baseName}";
            var param = new ParameterDeclaration(name, new DoubleValue(), EvaluationMethod.ByReference);
            sequence.Variables.Parameters.AddParameter(param);
            return name;
        }

        internal static string GetNewSequencePath(out RealTimeSequence newSequence, out string outputParameter, out string initialTimeParameter)
        {
            // Creates and saves a sequence with two added parameters; on a sequence with no
            // parameters yet, these are named p0_SeqOut and p1_InitialTime. The file goes directly
            // into the temp folder, not the resource library, so the first-call cleanup does not
            // delete it.
            string newpath = Guid.NewGuid().ToString("N");
            string finalpath = Path.Combine(Path.GetTempPath(), "ELNELIO_Wfm_" + newpath + ".nivsseq");
            newSequence = new RealTimeSequence();
            outputParameter = AddParameter(newSequence, "SeqOut");
            initialTimeParameter = AddParameter(newSequence, "InitialTime");
            newSequence.SaveSequence(finalpath);
            return finalpath;
        }

        internal static WhileLoop AddWhileLoop(Block block, string loopCondition)
        {
            // Defaults autoYield to true.
            return AddWhileLoop(block, loopCondition, true);
        }

        internal static WhileLoop AddWhileLoop(Block block, string loopCondition, bool autoYield)
        {
            var loop = new WhileLoop(loopCondition, autoYield);
            block.AddStatement(loop);
            return loop;
        }

        internal static void AddAssignment(Block block, Expression lhs, Expression rhs)
        {
            // Builds the statement text as "lhs = rhs", for example "lv0_x = 0". Callers in this
            // class pass plain strings, which are converted to Expression.
            block.AddStatement(new Expression($"{lhs} = {rhs}"));
        }

        internal static void AddStopTask(Block block, string taskName)
        {
            var statement = new StopTask(taskName);
            block.AddStatement(statement);
        }

        internal static ForLoop AddForLoop(Block block, ulong iterations, bool autoYield)
        {
            // Each loop gets a fresh index name from the shared counter, such as "idx1" and then
            // "idx2", so nested loops never clash. The iteration count is written as a decimal
            // literal.
            var loop = new ForLoop($"idx{++_forLoopIndexId}", iterations.ToString(), autoYield);
            block.AddStatement(loop);
            return loop;
        }

        internal static void RemoveParameters(RealTimeSequence sequence, params string[] parametersToRemove)
        {
            // The parameter array is captured before clearing. Every parameter not named in
            // parametersToRemove is then re-added in its original order; names that match no
            // parameter are ignored.
            var currentParameters = sequence.Variables.Parameters.Variables;
            sequence.Variables.Parameters.ClearParameters();
            foreach (var parameter in currentParameters)
            {
                if (!Array.Exists(parametersToRemove, x => x == parameter.Identifier))
                    sequence.Variables.Parameters.AddParameter(parameter);
            }
        }

        internal static bool IsValidName(string name)
        {
            // A null name makes Regex.IsMatch throw ArgumentNullException.
            return Regex.IsMatch(name, ValidNameRegex);
        }

        internal static void SaveRealTimeSequenceToTempDir(RealTimeSequence rtseq)
        {
            // Saves under a new GUID-based name in the temp folder; the path is not returned to
            // the caller.
            string newpath = Guid.NewGuid().ToString("N");
            string finalpath = Path.Combine(Path.GetTempPath(), "ELNELIO_Wfm_" + newpath + ".nivsseq");
            rtseq.SaveSequence(finalpath);
        }

        internal static IfElse AddIfElse(Block block, string testExpression)
        {
            var ifElse = new IfElse(testExpression);
            block.AddStatement(ifElse);
            return ifElse;
        }

        internal static Yield AddYield(Block block)
        {
            var yieldStatement = new Yield();
            block.AddStatement(yieldStatement);
            return yieldStatement;
        }

        internal static void AddDecrement(Block block, string varName)
        {
            // Emits the text "name--" as a statement through the string-to-Statement conversion.
            block.AddStatement((Statement)$"{varName}--");
        }

        internal static Expression ToExpression(this double n)
        {
            // The invariant culture keeps "." as the decimal separator, so 0.5 becomes "0.5" even
            // where the current culture writes "0,5".
            return new Expression(n.ToString(CultureInfo.InvariantCulture));
        }

        internal static Expression ToExpression(this int n)
        {
            return new Expression(n.ToString(CultureInfo.InvariantCulture));
        }

        internal static Expression ToExpression(this long n)
        {
            return new Expression(n.ToString(CultureInfo.InvariantCulture));
        }

        internal static void AddStatement(Block block, Statement statement)
        {
            block.AddStatement(statement);
        }
    }
}
