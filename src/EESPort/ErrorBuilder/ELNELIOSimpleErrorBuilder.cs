/*
 * Starting builder for a static error with the shared settings and no timing. A caller either
 * builds a simple error at once or adds a resistance first, which moves everything into a simple
 * resistor builder.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorBuilder
{
  using System.Collections.Generic;

  using ASAM.XIL.Implementation.Testbench.Common.Error;
  using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects;
  using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

  internal class ELNELIOSimpleErrorBuilder : ELNELIOBaseErrorBuilder, ISimpleErrorBuilder
  {
    /// <summary>
    /// Adds nothing to the base; every value is stored by the base constructor.
    /// </summary>
    internal ELNELIOSimpleErrorBuilder(ELNELIOErrorConfiguration ownerErrorConfiguration,
                                                                         ErrorCategory errorCategory,
                                                                         IList<string> signalList,
                                                                         IList<LoadType> loadTypeList,
                                                                         long potentialType,
                                                                         string interruptPosition)
      : base(ownerErrorConfiguration, errorCategory, signalList, loadTypeList, potentialType, interruptPosition)
    {
    }

    #region Interface ISimpleErrorBuilder

    /// <inheritdoc cref="ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder.ISimpleErrorBuilder.WithResistor" />
    public IBaseErrorBuilder WithResistor(double resistor)
    {
      // Negative resistance throws out-of-range; zero or any positive value is passed on.
      if (resistor < 0)
      {
        throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("resistor", "0 … infinity");
      }

      // Returns a new builder, so this one can still produce a simple error without a resistor.
      return new ELNELIOSimpleResistorErrorBuilder(this.OwnerErrorConfiguration, this.ErrorCategory, this.SignalList, this.LoadTypeList, this.PotentialType, this.InterruptPosition, resistor);
    }

    /// <inheritdoc cref="ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder.IBaseErrorBuilder.ToBaseError" />
    public override IBaseError ToBaseError()
    {
      // Shared settings only; the error object takes position before loads and signals last.
      return new ELNELIOSimpleError(this.OwnerErrorConfiguration, this.ErrorCategory, this.InterruptPosition, this.LoadTypeList, this.PotentialType, this.SignalList);
    }

    #endregion
  }
}
