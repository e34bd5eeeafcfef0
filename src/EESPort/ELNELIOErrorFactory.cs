/*
 * Validates the arguments for each kind of electrical error and packages them into a specific
 * error factory tied to the owning configuration. Each public method checks that the signals are
 * non-empty strings and that the loads are one of the two allowed values. The multi-signal methods
 * also check that the signal and load lists have equal lengths. The validated values are then
 * passed to one helper that copies them into an ELNELIOSpecificErrorFactory. Interchanged pins
 * skip that step and get a simple error builder directly.
 */
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorBuilder;
using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorFactory;
using ASAM.XIL.Implementation.VeriStand.TestBench.Properties;
using ASAM.XIL.Interfaces.Testbench.EESPort;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorFactory;
using NationalInstruments.Restricted;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort
{
    internal class ELNELIOErrorFactory : IErrorFactory
    {
        #region Fields

        /// <summary>
        /// Passed into every factory and builder created here, so the errors they produce are
        /// accepted by that configuration's ownership check.
        /// </summary>
        private readonly ELNELIOErrorConfiguration ownerErrorConfiguration;

        /// <summary>
        /// Message texts used for the eCOMMON_OTHER_FAIL exceptions raised by the checks below.
        /// </summary>
        private static readonly string SignalsNonEmptyList = "parameter 'signals' should be a non-empty list of strings";
        private static readonly string SignalNonEmptyOrNull = "parameter 'signal' should be a non-empty string";
        private static readonly string LoadTypesNonEmptyList = "parameter 'loads' should be a non-empty list of LoadTypes";
        private static readonly string LoadTypeInvalid = "'load' should be eWITH_LOAD or eWITHOUT_LOAD";
        private static readonly string PositionInvalid = "'position' should be a non-empty string";

        #endregion Fields

        internal ELNELIOErrorFactory(ELNELIOErrorConfiguration ownerErrorConfiguration)
        {
            this.ownerErrorConfiguration = ownerErrorConfiguration;
        }

        #region IErrorFactory

        /// <inheritdoc />
        public ISpecificErrorFactory CreateErrorPin2Pin(string signal1, string signal2, LoadType load1, LoadType load2)
        {
            // A pin-to-pin error always has exactly two signals and two loads, kept in argument
            // order.
            ValidateSignals(signal1, signal2);
            ValidateLoadTypes(load1, load2);
            return CreateSpecificErrorFactoryCore(ErrorCategory.PIN_2_PIN, new List<string> { signal1, signal2 }, new List<LoadType> { load1, load2 });
        }

        /// <inheritdoc />
        public ISpecificErrorFactory CreateErrorToGround(string signal, LoadType load)
        {
            ValidateSignals(signal);
            ValidateLoadTypes(load);
            return CreateSpecificErrorFactoryCore(ErrorCategory.SHORT_CIRCUIT_GROUND, new List<string> { signal }, new List<LoadType> { load });
        }


        /// <inheritdoc />
        public ISpecificErrorFactory CreateErrorToPotential(long potentialType, string signal, LoadType load)
        {
            ValidateSignals(signal);
            ValidateLoadTypes(load);
            // Only the potential categories pass a potentialType; every other category leaves it
            // at 0.
            return CreateSpecificErrorFactoryCore(ErrorCategory.SHORT_CIRCUIT_POTENTIAL, new List<string> { signal }, new List<LoadType> { load }, potentialType);
        }

        /// <inheritdoc />
        public ISpecificErrorFactory CreateErrorToUbatt(string signal, LoadType load)
        {
            ValidateSignals(signal);
            ValidateLoadTypes(load);
            return CreateSpecificErrorFactoryCore(ErrorCategory.SHORT_CIRCUIT_UBATT, new List<string> { signal }, new List<LoadType> { load });
        }


        /// <inheritdoc />
        public ISpecificErrorFactory CreateInterruptError(string signal)
        {
            ValidateSignals(signal);
            // An interrupt takes no load argument and always records a single eWITH_LOAD.
            return CreateSpecificErrorFactoryCore(ErrorCategory.INTERRUPT, new List<string> { signal }, new List<LoadType> { LoadType.eWITH_LOAD });
        }

        /// <inheritdoc />
        /// <exception cref="TestbenchPortException">An exception with one of the following results might occur:
        /// eEES_ARRAY_LENGTH_NOTEQUAL the arrays signals and loads have different length</exception>
        public ISpecificErrorFactory2 CreateErrorMultiPin2Pin(IList<string> signals, IList<LoadType> loads)
        {
            // The length check runs first here, so mismatched lists report
            // eEES_ARRAY_LENGTH_NOTEQUAL even if their contents are also invalid.
            ValidateArrayLengths(signals, loads);
            ValidateSignals(signals);
            ValidateLoadTypes(loads);
            return CreateSpecificErrorFactoryCore(ErrorCategory.MULTI_PIN_2_PIN, signals, loads);
        }

        /// <inheritdoc />
        /// <exception cref="TestbenchPortException">An exception with one of the following results might occur:
        /// eEES_ARRAY_LENGTH_NOTEQUAL the arrays signals and loads have different length</exception>
        public ISpecificErrorFactory CreateErrorMultiToGround(IList<string> signals, IList<LoadType> loads)
        {
            ValidateSignals(signals);
            ValidateLoadTypes(loads);
            // Here the length check runs last, so invalid signals or loads are reported ahead of a
            // length mismatch.
            ValidateArrayLengths(signals, loads);
            return CreateSpecificErrorFactoryCore(ErrorCategory.MULTI_SHORT_CIRCUIT_GROUND, signals, loads);
        }

        /// <inheritdoc />
        /// <exception cref="TestbenchPortException">An exception with one of the following results might occur:
        /// eEES_ARRAY_LENGTH_NOTEQUAL the arrays signals and loads have different length</exception>
        public ISpecificErrorFactory CreateErrorMultiToPotential(long potentialType, IList<string> signals, IList<LoadType> loads)
        {
            ValidateArrayLengths(signals, loads);
            ValidateSignals(signals);
            ValidateLoadTypes(loads);
            return CreateSpecificErrorFactoryCore(ErrorCategory.MULTI_SHORT_CIRCUIT_POTENTIAL, signals, loads, potentialType);
        }

        /// <inheritdoc />
        /// <exception cref="TestbenchPortException">An exception with one of the following results might occur:
        /// eEES_ARRAY_LENGTH_NOTEQUAL the arrays signals and loads have different length</exception>
        public ISpecificErrorFactory CreateErrorMultiToUbatt(IList<string> signals, IList<LoadType> loads)
        {
            ValidateArrayLengths(signals, loads);
            ValidateSignals(signals);
            ValidateLoadTypes(loads);
            return CreateSpecificErrorFactoryCore(ErrorCategory.MULTI_SHORT_CIRCUIT_UBATT, signals, loads);
        }

        /// <inheritdoc />
        public ISpecificErrorFactory CreateInterruptAtPositionError(string signal, string position)
        {
            ValidateSignals(signal);
            ValidatePosition(position);
            // Only this category supplies a position; the checked string is stored with a
            // potentialType of 0.
            return CreateSpecificErrorFactoryCore(ErrorCategory.INTERRUPT_AT_POSITION, new List<string> { signal }, new List<LoadType> { LoadType.eWITH_LOAD }, 0, position);
        }

        /// <inheritdoc />
        public IBaseErrorBuilder CreateErrorInterchangedPins(string signal1, string signal2)
        {
            ValidateSignals(signal1, signal2);
            // Returns a builder directly with both loads set to eWITHOUT_LOAD and an empty
            // position, since no load arguments are taken.
            return new ELNELIOSimpleErrorBuilder(ownerErrorConfiguration, ErrorCategory.INTERCHANGED, new List<string> { signal1, signal2 }, new List<LoadType> { LoadType.eWITHOUT_LOAD, LoadType.eWITHOUT_LOAD }, 0, string.Empty);
        }

        #endregion

        #region Helpers

        private ELNELIOSpecificErrorFactory CreateSpecificErrorFactoryCore(
            ErrorCategory errorCategory,
            IList<string> signals,
            IList<LoadType> loads,
            long potentialType = 0,
            string position = "")
        {
            // Copies both lists, so later changes to the caller's lists do not reach the factory.
            return new ELNELIOSpecificErrorFactory(ownerErrorConfiguration, errorCategory)
            {
                SignalList = new List<string>(signals),
                LoadTypeList = new List<LoadType>(loads),
                PotentialType = potentialType,
                Position = position
            };
        }

        private void ValidateSignals(params string[] signals)
        {
            // Wraps the single-signal overloads; a null signal becomes a one-element array holding
            // null and fails the emptiness check.
            ValidateSignals(new List<string>(signals));
        }

        private void ValidateSignals(IList<string> signals)
        {
            if (signals.Count == 0)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, SignalsNonEmptyList);
            }
            // Only null or empty strings are rejected; a whitespace-only signal passes.
            if (signals.Any(signal => string.IsNullOrEmpty(signal)))
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, SignalNonEmptyOrNull);
            }
        }

        private void ValidateLoadTypes(params LoadType[] loads)
        {
            ValidateLoadTypes(new List<LoadType>(loads));
        }

        private void ValidateLoadTypes(IList<LoadType> loads)
        {
            if (loads.Count == 0)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, LoadTypesNonEmptyList);
            }
            // Rejects any value other than the two named members, such as an integer cast to
            // LoadType.
            if (loads.Any(load => load != LoadType.eWITHOUT_LOAD && load != LoadType.eWITH_LOAD))
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, LoadTypeInvalid);
            }
        }

        private void ValidateArrayLengths(IList<string> signals, IList<LoadType> loads)
        {
            // Counts only; each list's contents are checked separately by the other validators.
            if (signals.Count != loads.Count)
            {
                throw NIVSEESPortExceptionFactory.Create_eEES_ARRAY_LENGTH_NOTEQUAL();
            }
        }

        private void ValidatePosition(string position)
        {
            // Null and empty positions are rejected, while whitespace-only positions pass.
            if (string.IsNullOrEmpty(position))
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, PositionInvalid);
            }
        }

        #endregion Helpers
    }
}
