/*
 * Applies the same duration handling and range checks as ELNELIODynamicErrorBuilder, but serves
 * the second factory interface. Its WithFrequency returns only an IBaseErrorBuilder, so after
 * frequency and duty cycle a caller can only build the error, and no direct resistor step is
 * offered.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorBuilder
{
  using System.Collections.Generic;

  using ASAM.XIL.Implementation.Testbench.Common.Error;
  using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects;
  using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

  internal class ELNELIODynamicErrorBuilder2 : ELNELIOBaseErrorBuilder, IDynamicErrorBuilder2
  {
    /// <summary>
    /// Set once from AsDynamic and copied into whatever this builder creates.
    /// </summary>
    private long duration;

    internal ELNELIODynamicErrorBuilder2(ELNELIOErrorConfiguration ownerErrorConfiguration,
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

    #region Interface IDynamicErrorBuilder2

    /// <inheritdoc cref="ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder.IDynamicErrorBuilder2.WithFrequency" />
    public IBaseErrorBuilder WithFrequency(double frequency, double dutyCycle)
    {
      if (frequency < 0)
      {
        throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("frequency", "0 … infinity");
      }

      // Inclusive range: a duty cycle of exactly 0 or 100 is accepted.
      if ((dutyCycle < 0) || (dutyCycle > 100))
      {
        throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("dutyCycle", "0 … 100");
      }

      // The concrete loose-contact builder still has WithResistor, but the declared return type
      // hides it from callers of this interface.
      return new ELNELIOLooseContactErrorBuilder(this.OwnerErrorConfiguration, this.ErrorCategory, this.SignalList, this.LoadTypeList, this.PotentialType, this.InterruptPosition, this.duration, frequency, dutyCycle);
    }

    /// <inheritdoc cref="ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder.IBaseErrorBuilder.ToBaseError" />
    public override IBaseError ToBaseError()
    {
      // Produces the same dynamic error type as the first dynamic builder.
      return new ELNELIODynamicError(this.OwnerErrorConfiguration, this.ErrorCategory, this.InterruptPosition, this.LoadTypeList, this.PotentialType, this.SignalList, this.duration);
    }

    #endregion
  }
}
