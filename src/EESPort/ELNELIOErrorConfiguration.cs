/*
 * Holds a named, ordered list of error sets and tracks which of them have been downloaded to each
 * EES port. Adding sets is checked under one lock: set names must be unique, and every error must
 * have been made by this instance's own error factory. For each port, the number of sets present
 * at download time is recorded. OnUpdate later sends only the sets added after that point,
 * OnUnload unloads only the recorded ones, and removal is refused while a port holds a download.
 */
using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.Error;
using ASAM.XIL.Interfaces.Testbench.EESPort;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;
using NationalInstruments.Restricted;
using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects;
using ASAM.XIL.Implementation.Testbench.Common.Error;
using ASAM.XIL.Implementation.VeriStand.TestBench.Properties;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort
{
    /// <summary>
    /// This class is used to create, interact and manipulate an error set
    /// </summary>
    internal class ELNELIOErrorConfiguration : IErrorConfiguration, INIVSErrorConfiguration
    {
        #region Fields

        /// <summary>
        /// Created once in the constructor with this instance as owner, so every error it builds
        /// carries this configuration, which is what DidICreateTheErrorsInErrorSet checks when sets
        /// are added.
        /// </summary>
        private readonly IErrorFactory errorFactory;
        /// <summary>
        /// Guards both errorSets and downloadDictionary; every member that reads or changes either
        /// of them takes this lock.
        /// </summary>
        private readonly object errorSetsLock;
        private readonly IList<IErrorSet> errorSets;
        /// <summary>
        /// Maps each port to how many leading entries of errorSets it has received, e.g. a download
        /// with 3 sets stores 3, meaning indices 0 to 2 are on that port.
        /// </summary>
        private readonly Dictionary<IEESPort, int> downloadDictionary;
        private string name;

        private static readonly string ErrorDoesNotBelongToErrorConfiguration = "an error was not created using this ErrorConfiguration";

        #endregion

        #region Constructor

        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="name">the name of the <see cref="ELNELIOErrorConfiguration"/></param>
        /// <exception cref="TestbenchPortException">An exception with one of the following results might occur:
        /// - eCOMMON_ARGUMENT_NULL the name param is null
        /// - eCOMMON_ARGUMENT_OUT_OF_RANGE the name param is empty</exception>
        public ELNELIOErrorConfiguration(string name)
        {
            // Assigned through the property setter first, so a null or blank name throws before
            // any other field is built.
            Name = name;
            errorFactory = new ELNELIOErrorFactory(this);
            errorSets = new List<IErrorSet>();
            errorSetsLock = new object();
            downloadDictionary = new Dictionary<IEESPort, int>();
        }
        #endregion

        #region IErrorConfiguration

        /// <inheritdoc />
        public IDictionary<string, string> CustomProperties
        {
            get
            {
                throw new System.NotImplementedException();
            }
        }
        /// <inheritdoc />
        public long Count
        {
            get
            {
                lock (errorSetsLock)
                {
                    return errorSets.Count;
                }
            }
        }

        /// <inheritdoc />
        public IList<IErrorSet> ErrorSets
        {
            get
            {
                lock (errorSetsLock)
                {
                    // Returns a snapshot copied under the lock, so callers can iterate or change
                    // it without affecting or racing the internal list.
                    return new List<IErrorSet>(errorSets);
                }
            }
        }

        /// <inheritdoc />
        /// <exception cref="TestbenchPortException">An exception with one of the following results might occur:
        /// eCOMMON_ARGUMENT_NULL the name param is null
        /// eCOMMON_ARGUMENT_OUT_OF_RANGE the name param is empty</exception>
        public string Name
        {
            get
            {
                return name;
            }
            internal set
            {
                // A null name is reported as eCOMMON_ARGUMENT_NULL, while an empty or
                // whitespace-only name falls through to the out-of-range error below.
                if (value == null)
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL(nameof(name));
                }
                else if (string.IsNullOrWhiteSpace(value))
                {
                    throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE(nameof(name), "a non-empty string");
                }
                name = value;
            }
        }

        /// <inheritdoc />
        public void OnDownload(IEESPort eesPort)
        {
            lock (errorSetsLock)
            {
                // A port may hold only one download of this configuration at a time; it must be
                // unloaded before it is downloaded again.
                if (downloadDictionary.ContainsKey(eesPort))
                {
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, Properties.Resources.ErrorConfigurationDownloaded);
                }
                // Records the current count as this port's mark; reading Count re-enters the lock,
                // which the same thread may do with a C# lock.
                downloadDictionary.Add(eesPort, (int)Count);
                foreach (var errorSet in errorSets)
                {
                    // Sets that do not implement INIVSErrorSet still count toward the mark but are
                    // not sent to the port.
                    if (errorSet is INIVSErrorSet elnelioErrorSet)
                    {
                        elnelioErrorSet.OnDownload(eesPort);
                    }
                }
            }
        }

        /// <inheritdoc />
        public void OnUnload(IEESPort eesPort)
        {
            lock (errorSetsLock)
            {
                if (!downloadDictionary.ContainsKey(eesPort))
                {
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, Properties.Resources.ErrorConfigurationNotDownloaded);
                }
                int downloadedIndex = downloadDictionary[eesPort];
                downloadDictionary.Remove(eesPort);
                // Walks back from the mark, e.g. a mark of 3 unloads indices 2, 1, 0; sets added
                // after the download were never sent and are left alone.
                for (int i = downloadedIndex - 1; i >= 0; i--)
                {
                    if (errorSets[i] is INIVSErrorSet elnelioErrorSet)
                    {
                        elnelioErrorSet.OnUnload(eesPort);
                    }
                }
            }
        }

        /// <inheritdoc />
        public void OnUpdate(IEESPort eesPort)
        {
            lock (errorSetsLock)
            {
                if (!downloadDictionary.ContainsKey(eesPort))
                {
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, Properties.Resources.ErrorConfigurationNotDownloaded);
                }
                int downloadedIndex = downloadDictionary[eesPort];
                // Moves the mark to the current count, so a second OnUpdate with no new sets
                // downloads nothing.
                downloadDictionary[eesPort] = (int)Count;
                // Sends only the sets added since the last download or update, e.g. mark 2 with 5
                // sets downloads indices 2 to 4 and stores 5.
                for (int i = downloadedIndex; i < errorSets.Count; i++)
                {
                    if (errorSets[i] is INIVSErrorSet elnelioErrorSet)
                    {
                        elnelioErrorSet.OnDownload(eesPort);
                    }
                }
            }
        }

        /// <inheritdoc />
        public IErrorFactory GetErrorFactory()
        {
            return errorFactory;
        }

        /// <inheritdoc />
        public IErrorSet CreateErrorSet(string name, TriggerType triggerType)
        {
            // The new set is checked against existing names but is not added to this configuration
            // here.
            IErrorSet errorSet = new ELNELIOErrorSet(name, triggerType);
            var newErrorSetList = new List<IErrorSet>() { errorSet };
            lock (errorSetsLock)
            {
                string duplicateErrorSet;
                if (AreErrorSetsNameUnique(errorSets, newErrorSetList, out duplicateErrorSet))
                {
                    return errorSet;
                }
                else
                {
                    throw NIVSEESPortExceptionFactory.Create_eEES_ERRORSET_ALREADY_EXISTS(
                        duplicateErrorSet,
                        this.Name);
                }
            }
        }

        /// <inheritdoc />
        public void AddErrorSet(IErrorSet errorSet)
        {
            var newErrorSetList = new List<IErrorSet>() { errorSet };
            lock (errorSetsLock)
            {
                // Validation throws before the add, so a rejected set leaves the list unchanged.
                ValidateErrorSets(errorSets, newErrorSetList);
                errorSets.Add(errorSet);
            }
        }

        /// <inheritdoc />
        public void AddErrorSets(IList<IErrorSet> errorSets)
        {
            lock (errorSetsLock)
            {
                // The whole batch is checked first, so one duplicate name or foreign error rejects
                // every set in it.
                ValidateErrorSets(this.errorSets, errorSets);
                this.errorSets.AddRange(errorSets);
            }
        }

        /// <inheritdoc />
        public void RemoveAt(long index)
        {
            lock (errorSetsLock)
            {
                //not allow to remove a downloaded erroerset
                if (IsErrorSetDownloaded(index))
                {
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, Properties.Resources.ErrorRemoveDownloadedErrorSet);
                }

                // The download check comes before the range check, so an index inside a downloaded
                // range reports the download error.
                ValidateIndexRange(index);
                errorSets.RemoveAt((int)index);
            }
        }

        /// <inheritdoc />
        public void Clear()
        {
            lock (errorSetsLock)
            {
                //not allow to remove a downloaded erroerset
                if (AnyErrorSetDownloaded())
                {
                    throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, Properties.Resources.ErrorRemoveDownloadedErrorSet);
                }
                // Only reached when no port holds a download, since every port's mark covers at
                // least index 0 or nothing.
                errorSets.Clear();
            }
        }

        /// <inheritdoc />
        public IEESConfigurationFileReader CreateEESConfigurationFileReader(string fileName)
        {
            return new NIVSEESConfigurationFileReader(fileName);
        }

        /// <inheritdoc />
        public IEESConfigurationFileWriter CreateEESConfigurationFileWriter(string fileName)
        {
            return new NIVSEESConfigurationFileWriter(fileName);
        }

        public void Save(IEESConfigurationWriter writer)
        {
            // Saving and loading are handed to the writer or reader, which receives this instance.
            writer.Save(this);
        }

        public void Load(IEESConfigurationReader reader)
        {
            reader.Load(this);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }
            else if (this == obj)
            {
                return true;
            }
            else
            {
                // An object that is not an IErrorConfiguration becomes null here and compares
                // unequal.
                return Equals(obj as IErrorConfiguration);
            }
        }

        public bool Equals(IErrorConfiguration other)
        {
            if (other == null)
            {
                return false;
            }
            else if (this == other)
            {
                return true;
            }
            else
            {
                lock (errorSetsLock)
                {
                    // Equal only if the names match and both hold equal sets in the same order.
                    return Name == other.Name && this.errorSets.SequenceEqual(other.ErrorSets);
                }
            }
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes the name alone, which stays consistent with Equals because equal
            // configurations must share a name.
            return Name.GetHashCode();
        }

        #endregion

        #region INIVSErrorConfiguration

        /// <summary>
        /// Every error in every set must be an ELNELIOBaseError owned by this very instance; empty
        /// sets and an empty list pass.
        /// </summary>
        private bool DidICreateTheErrorsInErrorSet(IList<IErrorSet> errorSets)
        {
            foreach (var errorSet in errorSets)
            {
                foreach (var error in errorSet.Errors)
                {
                    if (!(error is ELNELIOBaseError elnelioError))
                    {
                        return false;
                    }
                    if (this != elnelioError.OwnerErrorConfiguration)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Fails on the first new set, in list order, whose name already exists or appears more
        /// than once among the new sets, e.g. new names A, B, A stop at the first A.
        /// </summary>
        private bool AreErrorSetsNameUnique(IList<IErrorSet> oldErrorSets, IList<IErrorSet> newErrorSets, out string duplicateErrorSetName)
        {
            foreach (var newErrorSet in newErrorSets)
            {
                bool exists = oldErrorSets.Any(errorSet => errorSet.Name == newErrorSet.Name);
                bool ambiguous = newErrorSets.Count(errorSet => errorSet.Name == newErrorSet.Name) > 1;
                if (exists || ambiguous)
                {
                    duplicateErrorSetName = newErrorSet.Name;
                    return false;
                }
            }
            duplicateErrorSetName = null;
            return true;
        }

        private void ValidateIndexRange(long index)
        {
            // Valid indices run from 0 to Count - 1.
            if (Count <= index || index < 0)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_INDEX_OUT_OF_RANGE(index, Count);
            }
        }

        private void ValidateErrorSets(IList<IErrorSet> errorSets, IList<IErrorSet> newErrorSets)
        {
            // Names are checked before ownership, so a duplicate name is reported even when the
            // errors are foreign as well.
            if (!AreErrorSetsNameUnique(errorSets, newErrorSets, out string duplicateErrorSet))
            {
                throw NIVSEESPortExceptionFactory.Create_eEES_ERRORSET_ALREADY_EXISTS(
                    duplicateErrorSet,
                    this.Name);
            }
            if (!DidICreateTheErrorsInErrorSet(newErrorSets))
            {
                throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_OTHER_FAIL(null, ErrorDoesNotBelongToErrorConfiguration);
            }
        }

        private bool IsErrorSetDownloaded(long index)
        {
            // True if any port's mark is above the index, e.g. a mark of 3 protects indices 0 to 2
            // but not 3.
            return downloadDictionary.Any(x => x.Value > index);
        }

        private bool AnyErrorSetDownloaded()
        {
            return downloadDictionary.Any();
        }

        #endregion
    }
}
