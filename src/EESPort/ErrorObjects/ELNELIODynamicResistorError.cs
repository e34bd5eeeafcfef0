using System;
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects
{
   /// <summary>
   /// A dynamic error that also carries a resistor value.
   /// </summary>
   internal class ELNELIODynamicResistorError : ELNELIODynamicError, IDynamicResistorError, IEquatable<IDynamicResistorError>
   {
      public override ErrorType ErrorType { get { return ErrorType.DYNAMIC_RESISTOR; } }

      /// <summary>
      /// Constructor for ELNELIODynamicResistorError
      /// </summary>
      /// <param name="ownerErrorConfiguration">The ELNELIOErrorConfiguration object that created this error</param>
      /// <param name="errorCategory">The <see cref="ErrorCategory"/> of this error</param>
      /// <param name="position">The interrupt position of this error</param>
      /// <param name="loads">List of <see cref="LoadType"/> for each signal in Signal </param>
      /// <param name="potentialType">The potential type of this error</param>
      /// <param name="signals">List of signals to apply to this error</param>
      /// <param name="duration">The duration of this error</param>
      /// <param name="resistor">The resistor value of this error</param>
      internal ELNELIODynamicResistorError(ELNELIOErrorConfiguration ownerErrorConfiguration, ErrorCategory errorCategory,
         string position, IList<LoadType> loads, long potentialType, IList<string> signals, long duration,
         double resistor) : base(ownerErrorConfiguration, errorCategory, position, loads, potentialType, signals, duration)
      {
         Resistor = resistor;
      }

      public double Resistor { get; private set; }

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

         // Only an IDynamicResistorError can match. A plain dynamic error with the same data is
         // unequal.
         return Equals(obj as IDynamicResistorError);
      }

      public bool Equals(IDynamicResistorError other)
      {
         if (other == null)
         {
            return false;
         }

         if (ReferenceEquals(this, other))
         {
            return true;
         }

         // Resistor is compared with exact double equality, so values that differ by rounding make
         // errors unequal. The inherited checks then cover duration and base data.
         return Resistor == other.Resistor && base.Equals(other);
      }

      /// <summary>
      /// Serves as a hash function for this instance.
      /// </summary>
      /// <returns>
      /// A hash code for this instance, suitable for use in hashing algorithms and data structures like a hash table.
      /// </returns>
      public override int GetHashCode()
      {
         // Resistor is not hashed. This stays consistent with Equals, since equal errors share the
         // hashed base fields.
         return base.GetHashCode();
      }
      #endregion
   }
}
