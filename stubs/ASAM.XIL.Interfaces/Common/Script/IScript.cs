// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): scripts running on the target and their parameters.
using System;
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Script.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Interfaces.Testbench.Common.Script
{
    public interface IScript : IDisposable
    {
        ScriptState ScriptState { get; }
        IList<IScriptParameterInfo> ParameterInfos { get; }
        IErrorInfo StopInfo { get; }

        IBaseValue GetParameterValue(string name);
        void LoadToTarget();
        void Start();
        void SetParameterValue(string name, IBaseValue value);
        void DestroyOnTarget();
        void Stop();
        ScriptState WaitForState(IList<ScriptState> states, double timeout);
        new void Dispose();
    }

    public interface IScriptParameterInfo
    {
        string Name { get; }
        string Description { get; }
        DataType DataType { get; }
        ScriptParameterType Type { get; }
        ulong XSize { get; }
        ulong YSize { get; }
    }
}
