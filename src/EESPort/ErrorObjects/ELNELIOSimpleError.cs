/*
 * Simple error object: the shared base error data with its type fixed as SIMPLE. Equality and
 * hashing defer to the base class after quick checks for null and identity.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects
{
  using System;
  using System.Collections.Generic;

  using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

  internal class ELNELIOSimpleError : ELNELIOBaseError, ISimpleError
  {
    internal ELNELIOSimpleError(ELNELIOErrorConfiguration ownerErrorConfiguration, ErrorCategory errorCategory, string position, IList<LoadType> loads, long potentialType, IList<string> signals)
      : base(ownerErrorConfiguration, errorCategory, position, loads, potentialType, signals)
    {
    }

    #region Interface ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects.IBaseError

    /// <inheritdoc cref="ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects.IBaseError.ErrorType" />
    public override ErrorType ErrorType
    {
      // Always SIMPLE, whatever the category or other settings.
      get { return ErrorType.SIMPLE; }
    }

    #endregion

    #region Interface IEquatable<ISimpleError>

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

      // A non-null object that is not an ISimpleError becomes null after the cast and so compares
      // as unequal.
      return Equals(obj as ISimpleError);
    }

    public bool Equals(ISimpleError other)
    {
      if (ReferenceEquals(other, null))
      {
        return false;
      }

      if (ReferenceEquals(this, other))
      {
        return true;
      }

      // After the null and identity checks, the result comes entirely from the base class
      // comparison.
      return base.Equals(other);
    }

    /// <summary>
    /// Uses the base hash so objects that the base comparison finds equal also hash alike.
    /// </summary>
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    #endregion
  }
}
