using System;
using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.Error;
using ASAM.XIL.Interfaces.Testbench.EESPort;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Properties;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort
{
    /// <summary>
    /// XIL Error set implementation 
    /// </summary>
    internal class ELNELIOErrorSet : IErrorSet, IEquatable<IErrorSet>, INIVSErrorSet
    {
        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="ELNELIOErrorSet"/> class.
        /// </summary>
        /// <param name="name">Name of the error set</param>
        /// <param name="triggerType">Trigger type of the error set</param>
        internal ELNELIOErrorSet(string name, TriggerType triggerType)
        {
            Name = name;
            TriggerType = triggerType;
        }
        #endregion

        #region Private Fields
        /// <summary>
        /// The error list. Every read and write of it happens under errorsLock, and readers get
        /// copies, so no caller ever holds this list itself.
        /// </summary>
        private List<IBaseError> errors = new List<IBaseError>();
        private object errorsLock = new object();
        /// <summary>
        /// The ports that currently have this set downloaded. While it holds any port, ValidateEdit
        /// rejects every edit of the error list.
        /// </summary>
        private HashSet<IEESPort> downloadedByEESPorts = new HashSet<IEESPort>();
        #endregion

        #region IErrorSet memebrs

        /// <summary>
        /// Gets the Custom Properties of the Error Set
        /// </summary>
        public IDictionary<string, string> CustomProperties
        {
            get
            {
                // Custom properties are not kept for error sets, so reading this always throws.
                throw new System.NotSupportedException();
            }
        }

        /// <summary>
        /// Gets the number of Error Injections in the Error Set
        /// </summary>
        public long Count
        {
            get
            {
                lock (errorsLock)
                {
                    return errors.Count;
                }
            }
        }

        /// <summary>
        /// Gets the Error Injections in the Error Set
        /// </summary>
        public IList<IBaseError> Errors
        {
            get
            {
                lock (errorsLock)
                {
                    // Returns a snapshot. Callers can iterate or change it without affecting the
                    // set or racing with later edits.
                    return new List<IBaseError>(errors);
                }
            }
        }

        /// <summary>
        /// Gets the name of the Error Set
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Gets the type of the trigger that starts the error injection
        /// </summary>
        public TriggerType TriggerType { get; private set; }

        /// <summary>
        /// Called when the error set is downloaded by an EESPort for error generation
        /// </summary>
        /// <param name="eesPort">The port by which it is downloaded. The port is associated with a specific target</param>
        public void OnDownload(IEESPort eesPort)
        {
            // A HashSet, so downloading twice through the same port records it once, and a single
            // OnUnload from that port releases it.
            downloadedByEESPorts.Add(eesPort);
        }

        /// <summary>
        /// Called when the error set is no longer needed by an EESPort  for error generation
        /// </summary>
        /// <param name="eesPort">The port by which it is downloaded. The port is associated with a specific target</param>
        public void OnUnload(IEESPort eesPort)
        {
            downloadedByEESPorts.Remove(eesPort);
        }

        /// <summary>
        /// Adds the error to the Error Set
        /// </summary>
        /// <param name="error">The new error</param>
        /// <exception cref="TestbenchPortException"> <see cref="EESEventId.eEES_ERROR_ALREADY_EXISTS"/> -  Error with same name already exists in ErrorSet</exception> 
        public void AddError(IBaseError error)
        {

            // The single error is wrapped in a list so it goes through the same uniqueness check
            // as AddErrors.
            IList<IBaseError> errorList = new List<IBaseError>
            {
                error
            };

            lock (errorsLock)
            {
                // The edit lock is checked first. A downloaded set throws even when the error
                // itself would be valid.
                ValidateEdit();

                // Nothing is added unless every signal is free, so a failed call leaves the set
                // unchanged.
                if (AreSignalNamesUnique(errors, errorList, out string duplicateSignal))
                {
                    errors.Add(error);

                }
                else
                {
                    throw NIVSEESPortExceptionFactory.Create_eEES_ERROR_ALREADY_EXISTS(duplicateSignal, Name);
                }
            }
        }

        /// <summary>
        /// Adds multiple errors to the Error Set
        /// </summary>
        /// <param name="errors">List of the new errors</param>
        /// <exception cref="TestbenchPortException"> <see cref="EESEventId.eEES_ERROR_ALREADY_EXISTS"/> -  Error with same name already exists in ErrorSet</exception> 
        public void AddErrors(IList<IBaseError> errors)
        {
            lock (errorsLock)
            {
                ValidateEdit();

                // The check also catches two new errors in the batch that share a signal. Either
                // the whole batch is added or none of it is.
                if (AreSignalNamesUnique(this.errors, errors, out string duplicateSignal))
                {
                    this.errors.AddRange(errors);
                }
                else
                {
                    throw NIVSEESPortExceptionFactory.Create_eEES_ERROR_ALREADY_EXISTS(duplicateSignal, Name);
                }
            }
        }

        /// <summary>
        /// Removes all errors from the Error Set
        /// </summary>
        public void Clear()
        {
            lock (errorsLock)
            {
                ValidateEdit();
                errors.Clear();
            }
        }

        /// <summary>
        /// Creates a new Error Set (copy) with all the properties and Error Injections
        /// (Not equal, because it contains the specified new name)
        /// </summary>
        /// <param name="newErrorSetName">The name of new Error Set</param>
        /// <returns>The new copied Error Set</returns>
        public IErrorSet Copy(string newErrorSetName)
        {
            var errorSet = new ELNELIOErrorSet(newErrorSetName, TriggerType);

            lock (errorsLock)
            {
                // Shallow copy: the list is new, but it holds the same error objects. The copy has
                // no downloading ports, so it can be edited even while this set is downloaded.
                errorSet.errors = new List<IBaseError>(errors);
            }

            return errorSet;
        }

        /// <summary>
        /// Removes an Error Injection from the Error Set
        /// </summary>
        /// <param name="index">The index to remove the Error from</param>
        /// <exception cref="TestbenchPortException"> <see cref="EESEventId.eCOMMON_INDEX_OUT_OF_RANGE"/> - Given index exceeds collection range</exception>
        public void RemoveAt(long index)
        {
            lock (errorsLock)
            {
                ValidateEdit();
                // After this check the index lies in 0..Count-1, so the cast to int cannot lose
                // bits. Count takes errorsLock again, which works because C# locks are reentrant.
                ValidateIndexRange(index);
                errors.RemoveAt((int)index);
            }
        }
        #endregion

        #region IEquatable methods
        /// <summary>
        ///  Indicates whether obj is equal to the current <see cref="ELNELIOErrorSet"/> object.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>true if specified object is equal to the current object; otherwise, false</returns>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            // Reference check, so comparing a set with itself skips taking the lock.
            if (this == obj)
            {
                return true;
            }

            return Equals(obj as IErrorSet);
        }

        /// <summary>
        /// Indicates whether other <see cref="ELNELIOErrorSet"/> object is equal to the current <see cref="ELNELIOErrorSet"/> object.
        /// </summary>
        /// <param name="other"></param>
        /// <returns>true if specified object is equal to the current object; otherwise, false</returns>
        public bool Equals(IErrorSet other)
        {
            if (other == null)
            {
                return false;
            }

            if (this == other)
            {
                return true;
            }

            // Errors are compared in order. Two sets holding the same errors in a different order
            // are not equal.
            lock (errorsLock)
            {
                return Name == other.Name &&
                       TriggerType == other.TriggerType &&
                       errors.SequenceEqual(other.Errors);
            }
        }

        /// <summary>
        /// Return hash code of the current <see cref="ELNELIOErrorSet"/> object
        /// </summary>
        /// <returns>Hash code</returns>
        public override int GetHashCode()
        {
            // Only Name and TriggerType are hashed. Equal sets always share them, so the hash
            // stays consistent however the error list changes.
            return HashCode.Combine(Name, TriggerType);
        }
        #endregion

        #region Private methods
        /// <summary>
        /// A signal may belong to only one error across the existing and the new errors. Example:
        /// existing error on {A, B}; adding {C} then {B} fails and reports "B". Accepted new errors
        /// join tempErrors, so clashes within the batch are found. A signal listed twice inside one
        /// new error is not compared against itself.
        /// </summary>
        private bool AreSignalNamesUnique(IList<IBaseError> oldErrors, IList<IBaseError> newErrors, out string duplicateSignal)
        {
            // Works on a copy, so candidates are never added to the real list before the whole
            // check passes.
            IList<IBaseError> tempErrors = new List<IBaseError>(oldErrors);

            foreach (var newError in newErrors)
            {
                foreach (var signal in newError.SignalList)
                {
                    foreach (var tempError in tempErrors)
                    {
                        if (tempError.SignalList.Contains(signal))
                        {
                            duplicateSignal = signal;
                            return false;
                        }
                    }
                }

                tempErrors.Add(newError);
            }

            duplicateSignal = null;
            return true;
        }

        private void ValidateIndexRange(long index)
        {
            // Valid indices are 0..Count-1. With Count 3, both 3 and -1 throw.
            if (Count <= index || index < 0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE(index, Count);
            }
        }

        private void ValidateEdit()
        {
            // Any one downloading port blocks edits. Every port must call OnUnload before the set
            // can be changed again.
            if (downloadedByEESPorts.Count > 0)
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, Resources.EditErrorSetAfterDownload);
            }
        }
        #endregion
    }
}
