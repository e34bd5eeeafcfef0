// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the electrical error simulation port, its factory and configuration.
using System;
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;

namespace ASAM.XIL.Interfaces.Testbench.EESPort
{
    public interface IEESPort : IPort
    {
        IEESPortConfig Configuration { get; }
        EESPortState State { get; }
        IErrorConfiguration ErrorConfiguration { get; }
        IList<IEESSignalInfo> SignalInfos { get; }
        IList<IEESPotentialInfo> PotentialInfos { get; }

        IEESPortConfig LoadConfiguration(string filepath);
        void Configure(IEESPortConfig config);
        void SetErrorConfiguration(IErrorConfiguration configuration);
        void Download();
        void Activate();
        void Trigger();
        void WaitForTrigger(Int64 timeout);
        IErrorSet GetActiveErrorSet();
        void Update();
        void Deactivate();
        void Unload();
    }

    public interface IEESPortConfig : IPortConfig
    {
    }

    public interface IEESPortFactory
    {
        IEESPort CreateEESPort(string name);
        IErrorConfiguration CreateErrorConfiguration(string name);
    }

    public interface IEESSignalInfo
    {
    }

    public interface IEESPotentialInfo
    {
    }
}
