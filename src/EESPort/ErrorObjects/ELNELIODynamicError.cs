using System;
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects
{
   /// <summary>
   /// Adds a duration to the base error. Subclasses build on it, and each overrides ErrorType.
   /// </summary>
   internal class ELNELIODynamicError : ELNELIOBaseError, IDynamicError, IEquatable<IDynamicError>
   {
      public override ErrorType ErrorType => ErrorType.DYNAMIC;

      /// <summary>
      /// Constructor for ELNELIODynamicError
      /// </summary>
      /// <param name="ownerErrorConfiguration">The ELNELIOErrorConfiguration object that created this error</param>
      /// <param name="errorCategory">The <see cref="ErrorCategory"/> of this error</param>
      /// <param name="position">The interrupt position of this error</param>
      /// <param name="loads">List of <see cref="LoadType"/> for each signal in Signal </param>
      /// <param name="potentialType">The potential type of this error</param>
      /// <param name="signals">List of signals to apply to this error</param>
      /// <param name="duration">The duration of this error</param>
      internal ELNELIODynamicError(ELNELIOErrorConfiguration ownerErrorConfiguration, ErrorCategory errorCategory,
         string position, IList<LoadType> loads, long potentialType, IList<string> signals, long duration) :
         base(ownerErrorConfiguration, errorCategory, position, loads, potentialType, signals)
      {
         Duration = duration;
      }

      public long Duration { get; private set; }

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

         // Only another IDynamicError can match. A simple error with identical base data compares
         // unequal.
         return Equals(obj as IDynamicError);
      }

      public bool Equals(IDynamicError other)
      {
         if (other == null)
         {
            return false;
         }

         if (ReferenceEquals(this, other))
         {
            return true;
         }

         // Duration is compared first; the inherited checks then include ErrorType, so a subclass
         // instance never equals a plain dynamic error.
         return Duration == other.Duration && base.Equals(other);
      }

      /// <summary>
      /// Serves as a hash function for this instance.
      /// </summary>
      /// <returns>
      /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
      /// </returns>
      public override int GetHashCode()
      {
         // Duration is not hashed. The base hash is still consistent because equal errors share
         // every base field.
         return base.GetHashCode();
      }
      #endregion
   }
}
