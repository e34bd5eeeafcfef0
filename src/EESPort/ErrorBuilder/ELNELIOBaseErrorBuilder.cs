/*
 * Holds the settings that every EES error builder shares: the owning configuration, error
 * category, signals, loads, potential type and interrupt position. Concrete builders pass these on
 * unchanged when they create the next builder or the final error object through ToBaseError.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorBuilder
{
  using System.Collections.Generic;

  using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

  /// <summary>
  /// Base error builder object.
  /// </summary>
  internal abstract class ELNELIOBaseErrorBuilder : IBaseErrorBuilder
  {
    /// <summary>
    /// Stores each argument as given, with no checks; the two lists are kept by reference, so later
    /// changes to them show through this builder.
    /// </summary>
    internal ELNELIOBaseErrorBuilder(ELNELIOErrorConfiguration ownerErrorConfiguration,
                                                                 ErrorCategory errorCategory,
                                                                 IList<string> signals,
                                                                 IList<LoadType> loads,
                                                                 long potentialType,
                                                                 string position)
    {
      this.OwnerErrorConfiguration = ownerErrorConfiguration;

      this.ErrorCategory = errorCategory;
      this.SignalList = signals;
      this.LoadTypeList = loads;
      this.PotentialType = potentialType;
      this.InterruptPosition = position;
    }

    #region Protected Property

    /// <summary>
    /// All properties have private setters, so a builder's shared settings stay fixed once it is
    /// constructed.
    /// </summary>
    protected ELNELIOErrorConfiguration OwnerErrorConfiguration { get; private set; }

    protected ErrorCategory ErrorCategory { get; private set; }

    protected IList<string> SignalList { get; private set; }

    protected IList<LoadType> LoadTypeList { get; private set; }

    protected long PotentialType { get; private set; }

    /// <summary>
    /// Taken from the position argument and handed to error objects as their position.
    /// </summary>
    protected string InterruptPosition { get; private set; }

    #endregion

    #region Interface IBaseErrorBuilder

    /// <inheritdoc cref="ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder.IBaseErrorBuilder.ToBaseError" />
    public abstract IBaseError ToBaseError();

    #endregion
  }
}
