/*
 * Abstract base holding a signal description's name, comment, custom properties and link list, and
 * turning the description into a signal value. CreateSignalValue hands this instance and the
 * sample rate to SignalValuesGenerator. It converts any failure into the port's
 * create-signal-value error.
 */
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using System;
using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
    /// <summary>
    /// signal description signal
    /// </summary>
    internal abstract class ELNELIOSignalDescription : ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescription
    {
        #region FIELDS
        private string _nameField = string.Empty;
        /// <summary>
        /// Created per instance. The property has only a getter, but callers can add and remove
        /// links through the returned list.
        /// </summary>
        private IList<IStringSymbol> _allLinksField = new List<IStringSymbol>();
        #endregion

        #region PROPERTIES
        public virtual IList<IStringSymbol> AllLinks
        {
            get
            {
                return _allLinksField;
            }
        }

        public virtual string Comment { get; set; }

        public virtual IDictionary<string, string> CustomProperties { get; set; }

        public virtual string Name
        {
            get
            {
                return _nameField;
            }
            set
            {
                // Null is refused while an empty name is accepted; the name starts out empty.
                if (value == null)
                {
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(new ArgumentNullException(), null, 0, "");
                }
                _nameField = value;
            }
        }

        #endregion

        #region METHODS
        public virtual ISignalValue CreateSignalValue(double sampleRate)
        {
            try
            {
                return ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities.SignalValuesGenerator.CreateSignalValue(this, sampleRate);
            }
            catch (NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi.StimulusProfileCompilationException ex)
            {
                // Joins every compilation event's message on its own line, so the error carries
                // all the compiler messages together with the exception's code.
                string errors = String.Join(Environment.NewLine, ex.Events.Select(ev => ev.Message));
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_CREATE_SIGNALVALUE_FAILED(null, ex.Code, errors);
            }
            catch (Exception ex)
            {
                // Any other failure is wrapped with code 0 and empty text. An exception thrown
                // from the preceding catch is not caught here, because sibling catch blocks do not
                // handle each other's exceptions.
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_CREATE_SIGNALVALUE_FAILED(ex, 0, string.Empty);
            }
        }
        #endregion

    }
}
