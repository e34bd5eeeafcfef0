/*
 * Turns XIL signal descriptions into sampled values by generating a real-time sequence, compiling
 * it against an in-memory channel map and stepping it in a virtual machine at the given sample
 * rate. CreateSignalValue wraps one description in a set, passes it to CreateSignalGroupValue, and
 * keeps the shared time vector with the first value vector. The group method gives unnamed
 * descriptions aliases, has the code generator build the sequence, and saves it to a temporary
 * file for the compiler. It deletes that file before running the sequence. The nested channel map
 * answers the compiler's channel queries from the alias list alone.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities;
using NationalInstruments.VeriStand.VirtualMachine;
using ASAM.XIL.Implementation.Testbench.Common.ValueContainer;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    internal static class SignalValuesGenerator
    {
        /// <summary>
        /// Any case where the group method yields null becomes an UnexpectedErrorException here,
        /// including a null description: the one-element set then holds a null and fails the input
        /// check.
        /// </summary>
        public static ISignalValue CreateSignalValue(ISignalDescription signalDescription, double sampleRate)
        {
            var descriptionSet = new ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal.ELNELIOSignalDescriptionSet
            {
                signalDescription
            };
            ISignalGroupValue signalGroupValue = CreateSignalGroupValue(descriptionSet, sampleRate);
            if (signalGroupValue == null)
            {
                throw new NationalInstruments.VeriStand.UnexpectedErrorException();
            }
            // Index 0 is the only value vector, because the set holds exactly one description.
            return new SignalValue(signalGroupValue.XVector, signalGroupValue.GetYVectorByIndex(0));
        }

        public static ISignalGroupValue CreateSignalGroupValue(ISignalDescriptionSet signalDescriptionSet, double sampleRate)
        {
            // Bad input yields null rather than an exception.
            if (signalDescriptionSet == null || signalDescriptionSet.Count == 0
                                             || signalDescriptionSet.Any(s => s == null))
            {
                return null;
            }

            // Keys are the channel names used inside the sequence, and values are the original
            // names, which may be null or empty. Example: names "A", "" and "B" give keys "A",
            // "channel1" and "B". Dictionary.Add throws on a repeated key, for instance two
            // descriptions both named "A", or a description named "channel1" next to an unnamed
            // one at position 1.
            var replacedChannelNames = new Dictionary<string, string>(
                signalDescriptionSet.Count());
            int i = 0;
            foreach (ISignalDescription description in signalDescriptionSet)
            {
                string alias = description.Name;
                if (String.IsNullOrEmpty(alias))
                {
                    alias = $"channel{i}";
                }
                replacedChannelNames.Add(alias, description.Name);
                i++;
            }

            // Create RSQ file from signal description set.
            var codeGen = new CodeGenSignalDescriptionSet(signalDescriptionSet, replacedChannelNames);
            // GenerateCode must run before RealTimeSequence is read.
            codeGen.GenerateCode();
            RealTimeSequence rsq = codeGen.RealTimeSequence;
            // The compiler takes a file path, so the sequence has to exist on disk first.
            CodeGenUtilities.SaveRealTimeSequenceToTempDir(rsq);

            // Compile RSQ file.
            // Get a map of the original channel names to the alias names, located in the RSQ file.
            var channels = replacedChannelNames.Keys.ToArray();
            var channelMap = new MockGetChannelInfo(channels);
            var sequenceCompiler = new Compiler(rsq.FilePath, false, new Dictionary<string, RealTimeSequence>(), channelMap, true);

            // Since we didn't have to compile to a file, we can clean up.
            try
            {
                File.Delete(rsq.FilePath);
            }
            catch
            {
                // This only needs to be a best effort.
            }

            // Execute RSQ file and make values.
            var vmWrapper = new VMWrapper();
            long instance = vmWrapper.DeployInstance(CompilerUtilities.GetCompiledInstance(sequenceCompiler), false, sampleRate, -1d);
            // A negative instance means deployment failed.
            if (instance < 0)
            {
                throw new NationalInstruments.VeriStand.UnexpectedErrorException();
            }
            ulong status = 0;
            // chanout holds one slot per description and is overwritten on every step, so its
            // values are copied into the per-channel lists straight away.
            double[] chanout = new double[signalDescriptionSet.Count];
            uint[] numErrors = new uint[0];
            double[] errors = new double[0];
            List<double> times = new List<double>();
            var signalVals = new List<double>[signalDescriptionSet.Count];
            for (int idx = 0; idx < signalVals.Length; idx++)
            {
                signalVals[idx] = new List<double>();
            }
            // Any bit of this mask that appears in the returned status ends the loop.
            const ulong warnsOrErrs = 226;
            double curTime = 0.0;
            long returnCode = 0;
            while (true)
            {
                // The time is read before stepping, so each sample pairs the time at the start of
                // a step with the outputs produced by that step.
                returnCode = vmWrapper.GetSequenceTime(instance, ref curTime);
                if (returnCode != 0) // NISeqLib_OK
                {
                    break;
                }
                returnCode = vmWrapper.RunUntilNextTimeStepInEngine(instance, ref status, chanout, numErrors, errors);
                // A step that ends with masked status bits or a non-zero return code is not
                // recorded.
                if (returnCode != 0 || (status & warnsOrErrs) != 0)
                {
                    break;
                }
                times.Add(curTime);
                for (int idx = 0; idx < signalVals.Length; idx++)
                {
                    signalVals[idx].Add(chanout[idx]);
                }
            }
            // Make time vector.
            vmWrapper.UndeployInstance(instance);
            // The instance is undeployed on both paths. A loop ended by a non-zero return code
            // from either call gives null, so collected samples are only returned when the loop
            // ended through the status mask.
            if (returnCode != 0) // NISeqLib_OK
            {
                return null;
            }

            // This single time vector is the shared x axis for every value vector.
            var timeVal = new FloatVectorValue(times)
            {
                Attributes = { Name = "Time" }
            };
            var yVals = new IVectorValue[signalVals.Length];
            for (uint idx = 0; idx < yVals.Length; idx++)
            {
                yVals[idx] = new FloatVectorValue(signalVals[idx]);
                // The original names are restored, so an unnamed description's vector carries its
                // null or empty name rather than its alias.
                yVals[idx].Attributes.Name = replacedChannelNames[channels[idx]];
            }
            return new SignalGroupValue(timeVal, yVals);
        }

        /// <summary>
        /// Reports every alias as a writable, non-faultable scalar channel with no fault index.
        /// Unknown paths get false from DoesChannelExist and -1 from GetChannelDataIndex.
        /// </summary>
        private class MockGetChannelInfo : IGetChannelInfo
        {
            public MockGetChannelInfo(string[] channels)
            {
                _channels = new List<string>(channels);
            }

            public bool DoesChannelExist(string channelPath)
            {
                return _channels.Contains(channelPath);
            }

            public int GetChannelDataIndex(string channelPath)
            {
                // The data index is the alias's position in the channel array.
                return _channels.FindIndex(ch => ch == channelPath);
            }

            public int GetChannelFaultIndex(string channelPath)
            {
                return -1;
            }

            public int GetVectorChannelSize(string channelPath)
            {
                return 8; // The max vector size for Waveform signals
            }

            public bool IsChannelFaultable(string channelPath)
            {
                return false; //Waveform objects can not be faulted
            }

            public bool IsChannelOfType(string channelPath, ChannelSizeType type)
            {
                return (type == ChannelSizeType.Scalar);
            }

            public bool IsChannelWritable(string channelPath)
            {
                return true;
            }

            private List<string> _channels;
        }
    }
}
