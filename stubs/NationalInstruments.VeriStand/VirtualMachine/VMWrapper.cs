// Stand-in for NI VeriStand's real-time sequence virtual machine: deploys compiled sequences and steps them in time.
// RunUntilNextTimeStepInEngine runs the sequence at seqtime() = step / rate until it yields or completes; channel
// references read and write the given channel array. Return codes: 0 ok, InvalidInstance, Failed (a run-time error);
// status: Completed once the sequence has ended, Failed with a run-time error.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.VeriStand.Data;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities;

namespace NationalInstruments.VeriStand.VirtualMachine
{
    public class CompiledInstance
    {
        private readonly IGetChannelInfo _channelInfo;
        private readonly Dictionary<string, DataResource> _assignments = new Dictionary<string, DataResource>();

        internal CompiledInstance(SequenceCode code, IGetChannelInfo channelInfo)
        {
            Code = code;
            _channelInfo = channelInfo;
        }

        internal SequenceCode Code { get; }

        // A value or a channel for a parameter of the top-level sequence, in place of its default.
        internal void AssignParameter(string identifier, DataResource value)
        {
            _assignments[identifier] = value;
        }

        internal Machine CreateMachine(double rate)
        {
            var machine = new Machine(rate);
            var parameters = Code.Parameters.Select(parameter =>
            {
                var value = _assignments.TryGetValue(parameter.Identifier, out var assigned) ? assigned : (DataResource)parameter.DefaultAssignment ?? parameter.DefaultValue;
                return value is SystemDefinitionChannelResource channel
                    ? new ChannelSlot(machine, _channelInfo.GetChannelDataIndex(channel.Channel))
                    : Slot.Of((DataValue)value, parameter.DataType);
            }).ToArray();
            machine.Start(Code, parameters);
            return machine;
        }
    }

    public class VMWrapper
    {
        internal const long InvalidInstance = -1;
        internal const long Failed = -2;
        internal const ulong Completed = 2;
        internal const ulong RunTimeError = 32;

        private readonly Dictionary<long, Machine> _instances = new Dictionary<long, Machine>();
        private long _nextInstance;

        public long DeployInstance(CompiledInstance compiledInstance, bool startPaused, double rate, double timeout)
        {
            if (compiledInstance == null || !(rate > 0))
            {
                return InvalidInstance;
            }
            _instances[_nextInstance] = compiledInstance.CreateMachine(rate);
            return _nextInstance++;
        }

        public long GetSequenceTime(long instance, ref double time)
        {
            if (!_instances.TryGetValue(instance, out var machine))
            {
                return InvalidInstance;
            }
            time = machine.Step / machine.Rate;
            return 0;
        }

        public long RunUntilNextTimeStepInEngine(long instance, ref ulong status, double[] channelValues, uint[] errorCount, double[] errors)
        {
            if (!_instances.TryGetValue(instance, out var machine))
            {
                return InvalidInstance;
            }
            try
            {
                status = machine.RunStep(channelValues) ? 0 : Completed;
                return 0;
            }
            catch (Exception)
            {
                status = RunTimeError;
                return Failed;
            }
        }

        // The return variable of the top-level sequence as a data value (null when it declares none).
        internal DataValue GetReturnValue(long instance)
        {
            var machine = _instances[instance];
            return machine.Code.ReturnIndex < 0 ? null : machine.Top.Slots[machine.Code.ReturnIndex].ToDataValue();
        }

        public void UndeployInstance(long instance)
        {
            _instances.Remove(instance);
        }
    }
}
