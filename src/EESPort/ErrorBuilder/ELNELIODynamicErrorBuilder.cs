/*
 * Extends the shared settings with a duration and offers three next steps. Frequency with duty
 * cycle leads to a loose-contact builder, a resistor leads to a dynamic resistor builder, and
 * ToBaseError yields a dynamic error. Each step checks its own numbers, then copies every stored
 * setting into a new object, leaving this builder unchanged.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorBuilder
{
  using System.Collections.Generic;

  using ASAM.XIL.Implementation.Testbench.Common.Error;
  using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects;
  using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

  internal class ELNELIODynamicErrorBuilder : ELNELIOBaseErrorBuilder, IDynamicErrorBuilder
  {
    /// <summary>
    /// Duration from the factory's AsDynamic call; passed on unchecked to every builder and error
    /// made here.
    /// </summary>
    private long duration;

    internal ELNELIODynamicErrorBuilder(ELNELIOErrorConfiguration ownerErrorConfiguration,
                                                      ErrorCategory errorCategory,
                                                      IList<string> signalList,
                                                      IList<LoadType> loadTypeList,
                                                      long potentialType,
                                                      string interruptPosition,
                                                      long duration)
      : base(ownerErrorConfiguration, errorCategory, signalList, loadTypeList, potentialType, interruptPosition)
    {
      this.duration = duration;
    }

    #region Interface IDynamicErrorBuilder

    /// <inheritdoc cref="ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder.IDynamicErrorBuilder.WithFrequency" />
    public IResistorErrorBuilder WithFrequency(double frequency, double dutyCycle)
    {
      // Negative frequency is rejected; zero is accepted.
      if (frequency < 0)
      {
        throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("frequency", "0 … infinity");
      }

      // The bounds are inclusive: 0 and 100 pass, while -1 or 100.5 throw out-of-range.
      if ((dutyCycle < 0) || (dutyCycle > 100))
      {
        throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("dutyCycle", "0 … 100");
      }

      // The result is an IResistorErrorBuilder, so a resistor can still be added after the
      // frequency.
      return new ELNELIOLooseContactErrorBuilder(this.OwnerErrorConfiguration, this.ErrorCategory, this.SignalList, this.LoadTypeList, this.PotentialType, this.InterruptPosition, this.duration, frequency, dutyCycle);
    }

    /// <inheritdoc cref="ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder.IDynamicErrorBuilder.WithResistor" />
    public IBaseErrorBuilder WithResistor(double resistor)
    {
      // Zero resistance is accepted; only negative values throw.
      if (resistor < 0)
      {
        throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("resistor", "0 … infinity");
      }

      // Resistor comes before duration in this constructor, unlike the loose-contact builder,
      // where duration comes first.
      return new ELNELIODynamicResistorErrorBuilder(this.OwnerErrorConfiguration, this.ErrorCategory, this.SignalList, this.LoadTypeList, this.PotentialType, this.InterruptPosition, resistor, this.duration);
    }

    /// <inheritdoc cref="ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder.IBaseErrorBuilder.ToBaseError" />
    public override IBaseError ToBaseError()
    {
      // Without frequency or resistor the error carries only the duration on top of the shared
      // settings.
      return new ELNELIODynamicError(this.OwnerErrorConfiguration, this.ErrorCategory, this.InterruptPosition, this.LoadTypeList, this.PotentialType, this.SignalList, this.duration);
    }

    #endregion
  }
}
