/*
 * Starting point for building a specific EES error: it keeps the owning configuration, category
 * and target settings and creates the matching builder. Both factory interfaces share these
 * settings. Through ISpecificErrorFactory a dynamic error can take a resistor after frequency;
 * through ISpecificErrorFactory2 it can only take frequency.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorFactory
{
  using System.Collections.Generic;

  using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorBuilder;
  using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorFactory;

  internal class ELNELIOSpecificErrorFactory : ISpecificErrorFactory, ISpecificErrorFactory2
  {
    /// <summary>
    /// Passed to every builder and, through it, to every error object created.
    /// </summary>
    private ELNELIOErrorConfiguration ownerErrorConfiguration;

    internal ELNELIOSpecificErrorFactory(ELNELIOErrorConfiguration ownerErrorConfiguration, ErrorCategory errorCategory)
    {
      this.ownerErrorConfiguration = ownerErrorConfiguration;
      this.ErrorCategory = errorCategory;
    }

    /// <summary>
    /// Set in the constructor and settable afterwards, like the settings below.
    /// </summary>
    internal ErrorCategory ErrorCategory { get; set; }
    /// <summary>
    /// Read at the moment each As method runs; reassigning it later does not change builders
    /// already made, though they share the same list instance.
    /// </summary>
    internal IList<string> SignalList { get; set; }
    internal IList<LoadType> LoadTypeList { get; set; }
    internal long PotentialType { get; set; }
    internal string Position { get; set; }

    /// <inheritdoc cref="ISpecificErrorFactory.AsSimple" />
    public ISimpleErrorBuilder AsSimple()
    {
      // Each call returns a new builder holding the current settings.
      return new ELNELIOSimpleErrorBuilder(this.ownerErrorConfiguration,
                                                   this.ErrorCategory,
                                                   this.SignalList,
                                                   this.LoadTypeList,
                                                   this.PotentialType,
                                                   this.Position);
    }

    /// <inheritdoc cref="ISpecificErrorFactory.AsDynamic" />
    public IDynamicErrorBuilder AsDynamic(long duration)
    {
      // Duration is passed on unchecked; no range check is made for it here or in the dynamic
      // builder.
      return new ELNELIODynamicErrorBuilder(this.ownerErrorConfiguration,
                                                    this.ErrorCategory,
                                                    this.SignalList,
                                                    this.LoadTypeList,
                                                    this.PotentialType,
                                                    this.Position,
                                                    duration);
    }

    #region Interface ISpecificErrorFactory2

    /// <summary>
    /// Returns the same simple builder as the public AsSimple, typed as IBaseErrorBuilder so
    /// callers of this interface reach ToBaseError only.
    /// </summary>
    IBaseErrorBuilder ISpecificErrorFactory2.AsSimple()
    {
      return new ELNELIOSimpleErrorBuilder(this.ownerErrorConfiguration,
                                                   this.ErrorCategory,
                                                   this.SignalList,
                                                   this.LoadTypeList,
                                                   this.PotentialType,
                                                   this.Position);
    }

    /// <summary>
    /// Unlike the public AsDynamic, this returns the second dynamic builder, whose WithFrequency
    /// leads only to building the error.
    /// </summary>
    IDynamicErrorBuilder2 ISpecificErrorFactory2.AsDynamic(long duration)
    {
      return new ELNELIODynamicErrorBuilder2(this.ownerErrorConfiguration,
                                                     this.ErrorCategory,
                                                     this.SignalList,
                                                     this.LoadTypeList,
                                                     this.PotentialType,
                                                     this.Position,
                                                     duration);
    }

    #endregion
  }
}
