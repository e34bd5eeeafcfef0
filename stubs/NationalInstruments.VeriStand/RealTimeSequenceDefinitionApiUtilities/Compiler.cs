// Stand-in for NI VeriStand's real-time sequence compiler and the channel information it compiles against.
using System;
using System.Collections.Generic;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using NationalInstruments.VeriStand.VirtualMachine;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities
{
    public enum ChannelSizeType
    {
        Scalar
    }

    public interface IGetChannelInfo
    {
        bool DoesChannelExist(string channelPath);

        int GetChannelDataIndex(string channelPath);

        int GetChannelFaultIndex(string channelPath);

        int GetVectorChannelSize(string channelPath);

        bool IsChannelFaultable(string channelPath);

        bool IsChannelOfType(string channelPath, ChannelSizeType type);

        bool IsChannelWritable(string channelPath);
    }

    public class Compiler
    {
        public Compiler(string sequenceFilePath, bool compileToFile, Dictionary<string, RealTimeSequence> loadedSequences, IGetChannelInfo channelInfo, bool validate)
        {
            throw new NotImplementedException();
        }
    }

    public static class CompilerUtilities
    {
        public static CompiledInstance GetCompiledInstance(Compiler compiler)
        {
            throw new NotImplementedException();
        }
    }
}
