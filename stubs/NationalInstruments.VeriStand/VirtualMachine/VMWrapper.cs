// Stand-in for NI VeriStand's real-time sequence virtual machine: deploys compiled sequences and steps them in time.
using System;

namespace NationalInstruments.VeriStand.VirtualMachine
{
    public class CompiledInstance
    {
    }

    public class VMWrapper
    {
        public long DeployInstance(CompiledInstance compiledInstance, bool startPaused, double rate, double timeout)
        {
            throw new NotImplementedException();
        }

        public long GetSequenceTime(long instance, ref double time)
        {
            throw new NotImplementedException();
        }

        public long RunUntilNextTimeStepInEngine(long instance, ref ulong status, double[] channelValues, uint[] errorCount, double[] errors)
        {
            throw new NotImplementedException();
        }

        public void UndeployInstance(long instance)
        {
            throw new NotImplementedException();
        }
    }
}
