using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using ASAM.XIL.Implementation.VeriStand.TestBench.Properties;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using NationalInstruments.VeriStand.SystemDefinitionAPI;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.Util
{
    /// <summary>
    /// Utility class EESPortUtil
    /// </summary>
    internal class EESPortUtils
    {
        /// <summary>
        /// The veristand channel template for the counter channel
        /// </summary>
        internal static string CounterChannelTemplate
        {
            get { return counterChannelTemplate; }
        }

        /// <summary>
        /// The veristand channel template for the manual trigger channel
        /// </summary>
        internal static string ManualTriggerChannelTemplate
        {
            get { return manualTriggerChannelTemplate; }
        }

        /// <summary>
        /// {0} is the target name, so each target gets its own counter and trigger channels.
        /// </summary>
        private static string counterChannelTemplate = "Targets/{0}/System Channels/ASAM XIL EESPort Trigger Count";
        private static string manualTriggerChannelTemplate = "Targets/{0}/System Channels/ASAM XIL EESPort Trigger";

        #region Static Methods

        /// <summary>
        /// Adds code to the Rt Sequence for all signals that are grouped to the target as well as to trigger on changes of relevant variables to set the values.
        /// </summary>
        /// <param name="targetName">Target for which code to be added</param>
        /// <param name="channelsDataAndValueGroupedByTarget"> Grouped signal data that refer to the same target and their values</param>
        /// <param name="errorSetIndex">index of the error set</param>
        /// <param name="trigger">trigger channel for the error set</param>
        /// <param name="realTimeSequenceDictionary">maps targetName to RtSequence file</param>
        /// <returns><see cref="ErrorCode.NoError"/>,<see cref="ErrorCode.VariablePermissionDenied"/></returns>
        public static NationalInstruments.VeriStand.Error AddRtSeqCodeForErrorSetOnTarget(string targetName, IGrouping<string, Tuple<MAPortVariableInfo, double>> channelsDataAndValueGroupedByTarget, int errorSetIndex, TriggerChannelBase trigger, Dictionary<string, RealTimeSequence> realTimeSequenceDictionary)
        {
            if (channelsDataAndValueGroupedByTarget != null)
            {
                // All values are checked before any sequence is created or changed, so a denied
                // variable leaves the dictionary and files untouched.
                var itemNotWritable = channelsDataAndValueGroupedByTarget.FirstOrDefault(channelDataAndValue => channelDataAndValue.Item1.Writeable == false);

                if (itemNotWritable != null)
                {
                    return new NationalInstruments.VeriStand.Error(ErrorCode.VariablePermissionDenied, itemNotWritable.Item1.ChannelPath);
                }
            }

            // There is one sequence per target, shared by every error set on it, and each call
            // appends to its main body.
            if (!realTimeSequenceDictionary.TryGetValue(targetName, out RealTimeSequence rtSequence))
            {
                rtSequence = new RealTimeSequence();
                // Saving right away gives the new sequence a FilePath, which the final save
                // reuses.
                rtSequence.SaveSequence(GetUniqueTempFileName(Guid.NewGuid().ToString()));
                realTimeSequenceDictionary.Add(targetName, rtSequence);
            }

            var counter = CodeGenUtilities.AddChannelReference(rtSequence, string.Format(CounterChannelTemplate, targetName));

            //Code to set value only once update after error set execution is finished, also trigger is set to 0 so that new error set values could come in.

            if (errorSetIndex > 0)
            {
                // Error set N waits until the counter reaches N-1; for example, index 3 loops
                // while the counter is below 2.
                CodeGenUtilities.AddWhileLoop(rtSequence.Code.Main.Body, string.Format("{0} < {1}", counter, (errorSetIndex - 1)));
            }

            // add a while loop to wait for the external trigger channel to trigger
            var triggerChannel = CodeGenUtilities.AddChannelReference(rtSequence, trigger.ChannelPath);
            // The sequence first waits for the trigger to be 0 and then for it to become nonzero,
            // so a trigger still high from the previous set cannot fire this set.
            CodeGenUtilities.AddWhileLoop(rtSequence.Code.Main.Body, string.Format("{0} != {1}", triggerChannel, 0));
            CodeGenUtilities.AddWhileLoop(rtSequence.Code.Main.Body, string.Format("{0} == {1}", triggerChannel, 0));

            if (trigger.AutoReset == true)
            {
                // Clearing the trigger here lets the next set's wait-for-zero pass without an
                // external reset.
                CodeGenUtilities.AddAssignment(rtSequence.Code.Main.Body, new Expression(triggerChannel), new Expression("0"));
            }

            // add the channel reference to the rt sequence and the code to assign the value
            if (channelsDataAndValueGroupedByTarget != null)
            {
                foreach (var item in channelsDataAndValueGroupedByTarget)
                {
                    string chRef = CodeGenUtilities.AddChannelReference(rtSequence, item.Item1.ChannelPath);
                    // The invariant culture keeps '.' as the decimal separator whatever the
                    // locale.
                    CodeGenUtilities.AddAssignment(rtSequence.Code.Main.Body, new Expression(chRef), new Expression(item.Item2.ToString(CultureInfo.InvariantCulture)));
                }
            }
            
            // The counter is incremented only after all assignments, so the next set's wait
            // releases after this set is written.
            rtSequence.Code.Main.AddStatement(new Expression(string.Format("{0}++", counter)));
            rtSequence.SaveSequence(rtSequence.FilePath);

            return NationalInstruments.VeriStand.Error.NoError;
        }

        /// <summary>
        /// Returns a unique nivsseq filepath beginning with the given baseFileName
        /// </summary>
        /// <param name="baseFileName">BaseFileName for the unique file name</param>
        /// <returns>UniqueTempfilename</returns>
        private static string GetUniqueTempFileName(string baseFileName)
        {
            string randomFileName;
            string folder = "elnelio";
            var appDataTempFolder = Path.GetTempPath();
            string saveDir = Path.Combine(appDataTempFolder, folder);

            if (!Directory.Exists(saveDir))
            {
                int attempts = 0;
                // If a file named "elnelio" already exists, the folder becomes elnelio0, elnelio1
                // and so on.
                while (File.Exists(saveDir))
                {
                    saveDir = Path.Combine(appDataTempFolder, folder + attempts.ToString());
                    attempts++;
                }

                Directory.CreateDirectory(saveDir);
            }

            do
            {
                // Each attempt appends a fresh GUID, and the loop repeats until the path does not
                // exist.
                randomFileName = Path.Combine(saveDir, string.Format("{0}{1}.nivsseq", baseFileName, Guid.NewGuid().ToString()));
            }
            while (File.Exists(randomFileName));

            return randomFileName;
        }
        #endregion
    }
}
