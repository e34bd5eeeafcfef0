/*
 * Entry point of the XIL testbench: it builds each supported factory once in its constructor and
 * exposes it through a read-only property, alongside fixed product and version identifiers.
 * Callers obtain ports, values, signals, watchers and other objects from these factories, and the
 * factory instances stay the same for the life of a TestBench object.
 */
using System;
using System.Collections.Generic;
using NationalInstruments.VeriStand;
using ASAM.XIL.Implementation.Testbench.Common.ValueContainer;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.WatcherHandling;
using ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.SignalGenerator;
using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort;
using ASAM.XIL.Implementation.VeriStand.TestBench.MAPort;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.TargetScript;
using ASAM.XIL.Interfaces.Testbench;
using ASAM.XIL.Interfaces.Testbench.Common.Capturing;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.SignalGenerator;
using ASAM.XIL.Interfaces.Testbench.Common.TargetScript;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.WatcherHandling;
using ASAM.XIL.Interfaces.Testbench.DiagPort;
using ASAM.XIL.Interfaces.Testbench.EESPort;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.Duration;
using ASAM.XIL.Interfaces.Testbench.ECUCPort;
using ASAM.XIL.Interfaces.Testbench.ECUMPort;
using ASAM.XIL.Interfaces.Testbench.NetworkPort;

namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    public class TestBench : ITestbench
    {
        #region Public Properties and Methods

        /// <summary>
        /// Every factory property with a private setter is assigned here, so those properties do
        /// not return null after construction.
        /// </summary>
        public TestBench()
        {
            MAPortFactory = new MAPortFactory();
            ValueFactory = new ValueFactory();
            WatcherFactory = new ELNELIOWatcherFactory();
            CapturingFactory = new ELNELIOCapturingFactory();
            SymbolFactory = new ELNELIOSymbolFactory();
            SignalFactory = new ELNELIOSignalFactory();
            SignalGeneratorFactory = new ELNELIOSignalGeneratorFactory();
            EESPortFactory = new NIVSEESPortFactory();
            TargetScriptFactory = new ELNELIOTargetScriptFactory();
        }

        public ITargetScriptFactory TargetScriptFactory { get; private set; }

        public IDurationFactory DurationFactory => throw new NotImplementedException();

        /// <summary>
        /// A new list is built on each read, so callers may change it without affecting the
        /// testbench; only IMAPort is listed.
        /// </summary>
        public IList<Type> AvailablePortTypes => new List<Type>
        {
            typeof(IMAPort)
        };

        /// <summary>
        /// The string matches MajorNumber, MinorNumber and RevisionNumber (2, 1 and 0); changing
        /// one of them means changing the others to keep them consistent.
        /// </summary>
        public string BuildNumber => "2.1.0";

        public ICapturingFactory CapturingFactory { get; private set; }

        public IDiagPortFactory DiagPortFactory => throw new NotImplementedException();
        public IECUCPortFactory ECUCPortFactory => throw new NotImplementedException();
        public IECUMPortFactory ECUMPortFactory => throw new NotImplementedException();
        public IEESPortFactory EESPortFactory { get; private set; }

        public ulong MajorNumber => 2;

        /// <summary>
        /// Only the MA port type is advertised in AvailablePortTypes, although an EES port factory
        /// is also provided.
        /// </summary>
        public IMAPortFactory MAPortFactory { get; private set; }

        public ulong MinorNumber => 1;

        public INetworkPortFactory NetworkPortFactory => throw new NotImplementedException();

        public string ProductName => $"VeriStand ASAM XIL Interface";

        /// <summary>
        /// Unlike BuildNumber, this value comes from the VeriStand VersionInformation at run time
        /// rather than from a fixed literal.
        /// </summary>
        public string ProductVersion => VersionInformation.MajorString;

        public ulong RevisionNumber => 0;

        public ISignalFactory SignalFactory { get; private set; }

        public ISignalGeneratorFactory SignalGeneratorFactory { get; private set; }

        public ISymbolFactory SymbolFactory { get; private set; }

        public IValueFactory ValueFactory { get; private set; }

        public string VendorName => @"Example Vendor";

        public IWatcherFactory WatcherFactory { get; private set; }
        #endregion
    }
}
