using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities;
using ASAM.XIL.Interfaces.Testbench.Common.Error;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.Internal;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ASAM.XIL.Implementation.VeriStand.Testbench.Common.Signal
{
	/// <summary>
	/// signal description set
	/// </summary>
	internal class ELNELIOSignalDescriptionSet : ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSet
	{
        #region FIELDS
        /// <summary>
        /// Names are kept unique: Add and Insert reject a name that is already present, using exact
        /// string equality. Two null names also count as equal.
        /// </summary>
        private List<ISignalDescription> signalDescriptions;
        #endregion

        #region CONSTRUCTORS
        public ELNELIOSignalDescriptionSet()
        {
            signalDescriptions = new List<ISignalDescription>();
        }
        #endregion

        #region PROPERTIES
        /// <summary>
        /// Not supported. Both accessors always throw.
        /// </summary>
        public IList<ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionParameter> Parameters
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Comment
        /// </summary>
        public string Comment { get; set; }
        
        /// <summary>
        /// Name
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Number of Elements in the SignalDescriptionSet
        /// </summary>
        public ulong Count 
        {
            get { return (ulong) signalDescriptions.Count; }
        }

        /// <summary>
        /// Custom properties
        /// </summary>
        public IDictionary<string, string> CustomProperties { get; set; }

        /// <summary>
        /// Collection of all the unique signal names available in this file.
        /// </summary>
        public IList<string> Names
        {
            // Returns a new list each time, in set order, including null or empty names.
            get 
            {
                List<string> names = new List<string>();

                foreach (ISignalDescription sigDesc in signalDescriptions)
                {
                    names.Add(sigDesc.Name);
                }
                return names;
            }
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Checks whether SignalGroup values
        /// can be created without any error situation
        /// based on checks for feasibility of SignalDescriptions
        /// </summary>
        public IErrorInfo CheckConsistency()
        {
            // Not supported. It always throws.
            throw new NotSupportedException();
        }
        
        /// <summary>
        /// Creates SignalGroup Values based on the SignalDescriptions within
        /// this signal description set
        /// </summary>
        /// <param name="sampleRate">the sampling rate in hz the SignalValues should be based on</param>
        /// <returns>Generated Signal Value Instance</returns>
        public ISignalGroupValue CreateSignalGroupValue(double sampleRate)
        {
            try
            {
                return ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities.SignalValuesGenerator.CreateSignalGroupValue(this, sampleRate);
            }
            catch (StimulusProfileCompilationException ex)
            {
                string errors = String.Join(Environment.NewLine, ex.Events.Select(ev => ev.Message));
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_CREATE_SIGNALGROUPVALUE_FAILED(null, ex.Code, errors);
            }
            catch (Exception ex)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_CREATE_SIGNALGROUPVALUE_FAILED(ex, 0, string.Empty);
            }
        }

        /// <summary>
        /// Add the given signal description to the signal description set
        /// </summary>
        /// <param name="signal">SegmentSignalDescription</param>
        public void Add(ISignalDescription signal)
        {
            if (signal == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("signal");
            }
            foreach (ISignalDescription sigDesc in signalDescriptions)
            {
                if (sigDesc.Name == signal.Name)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_NAME_ALREADY_EXISTS(signal.Name);
                }
            }

            signalDescriptions.Add(signal);
        }

        /// <summary>
        /// Get ISignalDescription by index
        /// </summary>
        /// <param name="index">index</param>
        /// <returns>Signal by Index</returns>
        public ISignalDescription GetByIndex(ulong index)
        {
            // On an empty set the reported upper bound is -1.
            if (index >= (uint)signalDescriptions.Count)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE(
                    (int)index,
                    signalDescriptions.Count - 1);
            }
            return signalDescriptions[(int)index];
        }

        /// <summary>
        /// Get ISignalDescription bei name
        /// </summary>
        /// <param name="name"></param>
        /// <returns>Signal by Name</returns>
        public ISignalDescription GetByName(string name)
        {
            foreach (ISignalDescription signalDescription in signalDescriptions)
            {
                if (signalDescription.Name == name)
                    return signalDescription;
            }
            // Not found
            throw TestbenchPortExceptionFactory.Create_eCOMMON_NAME_NOT_FOUND(name);
        }

        /// <summary>
        /// Inserts an element into the System.Collections.Generic.IList<T> at the specified index.
        /// </summary>
        /// <param name="item">The object to insert into the System.Collections.Generic.IList<T>.</param>
        /// <param name="index">The zero-based index at which item should be inserted.</param>
        public void Insert(ISignalDescription item, ulong index)
        {
            if (item == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("item");
            }

            // An index equal to Count is allowed and appends the item, so the reported bound here
            // is Count, not Count - 1.
            if (index > (uint)signalDescriptions.Count)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE((int)index, signalDescriptions.Count);
            }
            foreach (ISignalDescription sigDesc in signalDescriptions)
            {
                if (sigDesc.Name == item.Name)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_NAME_ALREADY_EXISTS(item.Name);
                }
            }
           
            // Checks run before insertion, so a rejected item leaves the set unchanged.
            signalDescriptions.Insert((int)index, item);
        }

        /// <summary>
        /// Removes all items from the System.Collections.Generic.ICollection<T>.
        /// </summary>
        public void RemoveAll()
        {
            signalDescriptions.Clear();
        }

        /// <summary>
        /// Remove SignalDescription with given name and return it to the caller
        /// </summary>
        /// <param name="name"></param>
        /// <returns>Removed SignalDescription</returns>
        public ISignalDescription RemoveByName(string name)
        {
            ISignalDescription returnSignalDescription = null;
            foreach (ISignalDescription sd in signalDescriptions)
            {
                // Returning straight after Remove keeps the foreach from advancing over the
                // changed list, which would throw InvalidOperationException.
                if (sd.Name == name)
                {
                    returnSignalDescription = sd;
                    signalDescriptions.Remove(returnSignalDescription);
                    return returnSignalDescription;
                }
            }
            // Not found
            throw TestbenchPortExceptionFactory.Create_eCOMMON_NAME_NOT_FOUND(name);
        }

        /// <summary>
        /// Removes the System.Collections.Generic.IList<T> item at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>Removed SignalDescription</returns>
        public ISignalDescription RemoveByIndex(ulong index)
        {
            if (index >= (uint)signalDescriptions.Count)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE(
                    (int)index,
                    signalDescriptions.Count - 1);
            }
            ISignalDescription removedSignalDescription = signalDescriptions[(int)index];
            signalDescriptions.RemoveAt((int)index);

            return removedSignalDescription;
        }

        /// <summary>
        /// interface member
        /// </summary>
        /// <param name="reader">SignalDescriptionSetReader</param>
        public void Load(ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSetReader reader)
        {
            if (reader == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("reader");
            }

            if (reader is ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSetSTIReader)
            {
                try
                {
                    ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI.STIFileIO.Read(
                        ((ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSetSTIReader)reader).FileName,
                        this);
                }
                catch (Exception ex)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_LOAD_FAILED(ex.Message);
                }
            }
            else if (reader is ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSetSTZReader)
            {
                try
                {
                    ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.STI.StzFileIO.Read(
                        ((ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSetSTZReader)reader).FileName,
                        this);
                }
                catch (Exception ex)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_LOAD_FAILED(ex.Message);
                }
            }
            else
            {
                throw new NationalInstruments.VeriStand.UnexpectedErrorException();
            }
        }

        /// <summary>
        /// interface member
        /// </summary>
        /// <param name="writer">SignalDescriptionSetWriter</param>
        public void Save(ASAM.XIL.Interfaces.Testbench.Common.Signal.ISignalDescriptionSetWriter writer)
        {
            if (writer == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("writer");
            }
            try
            {
                // Any exception from the writer is rethrown with its message only.
                writer.Save(this);
            }
            catch (Exception ex)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_SAVE_FAILED(ex.Message);
            }
        }

        /// <summary>
        /// Checks if SignalDescriptionSet already contains a SignalDescription of the same name
        /// </summary>
        /// <param name="name">Name of the Signal</param>
        /// <returns>True if the SignalDescriptionSet already contains a SignalDescription of the same name</returns>
        public bool Contains(string name)
        {
            foreach (ISignalDescription sigDesc in signalDescriptions)
            {
                if (sigDesc.Name == name)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Get Enumerator and cast
        /// </summary>
        /// <returns>Enumerator</returns>
        public IEnumerator<ISignalDescription> GetEnumerator()
        {
            return this.signalDescriptions.GetEnumerator();
        }

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
            return this.signalDescriptions.GetEnumerator();
        }
        #endregion                        
	}
}
