// Stand-in for NI VeriStand's ClientAPI: error providing on the in-process gateway, in place of fault-insertion hardware.
// Rule: each signal of an error names a faultable channel (bit field 4) of the deployed system definition (an alias resolves
// to its channel). Its fault is switched on by writing to the signal channel's child channel "Fault" the number of the error
// category in ASAM order (1 INTERRUPT, 2 INTERRUPT_AT_POSITION, ... 11 INTERCHANGED; 0 means no fault), plus 100 when the
// signal's load is eWITHOUT_LOAD; an error with a resistor also writes the resistor (ohm) to the child channel "Fault Resistor".
// Duration, frequency, duty cycle, potential type and interrupt position are not simulated.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.EESPort;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;
using NationalInstruments.VeriStand.SystemDefinitionAPI;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.ClientAPI
{
    internal class ErrorProviding : IErrorProviding
    {
        private const uint FaultableBit = 4u;
        private const double WithoutLoadOffset = 100.0;
        private readonly Gateway _gateway;

        internal ErrorProviding(Gateway gateway)
        {
            _gateway = gateway;
        }

        public Error GetChannelNamesAndValuesFromErrors(IErrorSet errorSet, out string[] channelNames, out double[] channelValues)
        {
            channelNames = new string[0];
            channelValues = new double[0];
            ChannelStore channels = _gateway.Channels;
            if (channels == null)
            {
                return ErrorCode.ConfigurationNotCorrect;
            }
            var names = new List<string>();
            var values = new List<double>();
            foreach (IBaseError error in errorSet.Errors)
            {
                double? resistor = GetResistor(error);
                for (int index = 0; index < error.SignalList.Count; index++)
                {
                    BaseNode signal = channels.FindChannel(error.SignalList[index]);
                    if (signal == null)
                    {
                        return new Error(ErrorCode.ChannelNotFound, error.SignalList[index]);
                    }
                    if ((((ChannelType)signal.BaseNodeType).BitFields & FaultableBit) == 0)
                    {
                        return new Error(ErrorCode.VariablePermissionDenied, error.SignalList[index]);
                    }
                    names.Add(signal.NodePath + "/Fault");
                    values.Add((int)error.ErrorCategory + 1 + (error.LoadTypeList[index] == LoadType.eWITHOUT_LOAD ? WithoutLoadOffset : 0.0));
                    if (resistor.HasValue)
                    {
                        names.Add(signal.NodePath + "/Fault Resistor");
                        values.Add(resistor.Value);
                    }
                }
            }
            channelNames = names.ToArray();
            channelValues = values.ToArray();
            return Error.NoError;
        }

        private static double? GetResistor(IBaseError error)
        {
            switch (error)
            {
                case IResistorError resistorError:
                    return resistorError.Resistor;
                case IDynamicResistorError dynamicResistorError:
                    return dynamicResistorError.Resistor;
                case ILooseContactResistorError looseContactResistorError:
                    return looseContactResistorError.Resistor;
                default:
                    return null;
            }
        }
    }
}
