// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): the testbench and its factories.
using System;
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.Duration;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.TargetScript;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using ASAM.XIL.Interfaces.Testbench.DiagPort;
using ASAM.XIL.Interfaces.Testbench.ECUCPort;
using ASAM.XIL.Interfaces.Testbench.ECUMPort;
using ASAM.XIL.Interfaces.Testbench.EESPort;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using ASAM.XIL.Interfaces.Testbench.NetworkPort;

namespace ASAM.XIL.Interfaces.Testbench
{
    public interface ITestbench
    {
        string VendorName { get; }
        string ProductName { get; }
        string ProductVersion { get; }
        ulong MajorNumber { get; }
        ulong MinorNumber { get; }
        ulong RevisionNumber { get; }
        string BuildNumber { get; }
        IList<Type> AvailablePortTypes { get; }
        IMAPortFactory MAPortFactory { get; }
        IEESPortFactory EESPortFactory { get; }
        IDiagPortFactory DiagPortFactory { get; }
        IECUCPortFactory ECUCPortFactory { get; }
        IECUMPortFactory ECUMPortFactory { get; }
        INetworkPortFactory NetworkPortFactory { get; }
        IValueFactory ValueFactory { get; }
        IWatcherFactory WatcherFactory { get; }
        IDurationFactory DurationFactory { get; }
        ISymbolFactory SymbolFactory { get; }
        ISignalFactory SignalFactory { get; }
        ISignalGeneratorFactory SignalGeneratorFactory { get; }
        ICapturingFactory CapturingFactory { get; }
        ITargetScriptFactory TargetScriptFactory { get; }
    }
}
