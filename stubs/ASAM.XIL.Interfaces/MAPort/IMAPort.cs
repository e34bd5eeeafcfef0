// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the model access port and its breakpoint.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.MetaInfo;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.TargetScript;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using ASAM.XIL.Interfaces.Testbench.MAPort.Enum;

namespace ASAM.XIL.Interfaces.Testbench.MAPort
{
    public interface IMAPort : IPort
    {
        IMAPortConfig Configuration { get; }
        MAPortState State { get; }
        SimultaneousLevel SimultaneousLevel { get; }
        IMAPortBreakpoint Breakpoint { get; set; }
        double SimulationStepSize { get; }
        double DAQClock { get; }
        IList<ITaskInfo> TaskInfos { get; }
        IList<string> TaskNames { get; }
        IList<string> VariableNames { get; }

        IMAPortConfig LoadConfiguration(string filepath);
        void Configure(IMAPortConfig config, bool forceConfig);
        void StartSimulation();
        void PauseSimulation();
        void StopSimulation();
        void WaitForBreakpoint(double timeout);
        void DownloadParameterSets(IList<string> filepaths);
        IList<string> CheckVariableNames(IList<string> variableNames);
        DataType GetDataType(string variableName);
        IMAPortVariableInfo GetVariableInfo(string variableName);
        bool IsReadable(string variableName);
        bool IsWritable(string variableName);
        IBaseValue Read(string variableName);
        void Write(string variableName, IBaseValue value);
        IList<IBaseValue> ReadSimultaneously(IList<string> variableNames, string taskName);
        void WriteSimultaneously(IList<string> variableNames, IList<IBaseValue> values, string taskName);
        ICapture CreateCapture(string taskName);
        ISignalGenerator CreateSignalGenerator();
        ITargetScript CreateTargetScript();
    }

    public interface IMAPortBreakpoint
    {
    }
}
