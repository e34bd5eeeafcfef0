using System;
using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects
{
   /// <summary>
   /// Holds the data shared by all error kinds. Each subclass fixes ErrorType, which takes part in
   /// equality, so different kinds never compare equal.
   /// </summary>
   internal abstract class ELNELIOBaseError : IBaseError, IEquatable<IBaseError>
   {
      public abstract ErrorType ErrorType { get; }

      /// <summary>
      /// Constructor for ELNELIOBaseError
      /// </summary>
      /// <param name="ownerErrorConfiguration">The ELNELIOErrorConfiguration object that created this error</param>
      /// <param name="errorCategory">The <see cref="ErrorCategory"/> of this error</param>
      /// <param name="position">The interrupt position of this error</param>
      /// <param name="loads">List of <see cref="LoadType"/> for each signal in Signal </param>
      /// <param name="potentialType">The potential type of this error</param>
      /// <param name="signals">List of signals to apply to this error</param>
      internal ELNELIOBaseError(ELNELIOErrorConfiguration ownerErrorConfiguration, ErrorCategory errorCategory,
         string position, IList<LoadType> loads, long potentialType, IList<string> signals)
      {
         OwnerErrorConfiguration = ownerErrorConfiguration;
         ErrorCategory = errorCategory;
         InterruptPosition = position;
         // Both lists are stored as given, not copied. Later changes the caller makes to them show
         // through here.
         LoadTypeList = loads;
         PotentialType = potentialType;
         SignalList = signals;
      }

      #region Implementation of IBaseError

      /// <summary>
      /// Starts empty per instance. It is not part of equality or hashing.
      /// </summary>
      public IDictionary<string, string> CustomProperties { get; } = new Dictionary<string, string>();

      public ErrorCategory ErrorCategory { get; private set; }

      public string InterruptPosition { get; private set; }

      public IList<LoadType> LoadTypeList { get; private set; }

      public long PotentialType { get; private set; }

      public IList<string> SignalList { get; private set; }

      #endregion

      internal ELNELIOErrorConfiguration OwnerErrorConfiguration { get; private set; }

      #region Overrides of object

      public override bool Equals(object obj)
      {
         if (obj == null)
         {
            return false;
         }

         if (ReferenceEquals(this, obj))
         {
            return true;
         }

         return Equals(obj as IBaseError);
      }

      public bool Equals(IBaseError other)
      {
         if (other == null)
         {
            return false;
         }

         if (ReferenceEquals(this, other))
         {
            return true;
         }

         // Lists are compared element by element in order. OwnerErrorConfiguration and
         // CustomProperties are ignored, so errors from different configurations can be equal.
         return ErrorCategory == other.ErrorCategory && ErrorType == other.ErrorType && PotentialType == other.PotentialType
                && string.Equals(InterruptPosition, other.InterruptPosition)
                && LoadTypeList.SequenceEqual(other.LoadTypeList) && SignalList.SequenceEqual(other.SignalList);
      }

      /// <summary>
      /// Serves as a hash function for this instance.
      /// </summary>
      /// <returns>
      /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
      /// </returns>
      public override int GetHashCode()
      {
         // The lists are left out, so equal errors always hash alike. Errors that differ only in
         // signals or loads collide.
         return HashCode.Combine(ErrorCategory, ErrorType, PotentialType, InterruptPosition);
      }
      #endregion
   }
}
