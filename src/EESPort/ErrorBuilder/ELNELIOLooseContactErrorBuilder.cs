/*
 * Holds duration, frequency and duty cycle for a loose-contact error, as set by a dynamic
 * builder's WithFrequency. A caller either finishes with ToBaseError or adds a non-negative
 * resistor, which moves all values into a loose-contact resistor builder.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorBuilder
{
  using System.Collections.Generic;

  using ASAM.XIL.Implementation.Testbench.Common.Error;
  using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects;
  using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorBuilder;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

  internal class ELNELIOLooseContactErrorBuilder : ELNELIOBaseErrorBuilder, IResistorErrorBuilder
  {
    private long duration;
    private double frequency;
    /// <summary>
    /// Already checked to lie in 0 to 100 by the builder that created this one.
    /// </summary>
    private double dutyCycle;

    internal ELNELIOLooseContactErrorBuilder(ELNELIOErrorConfiguration ownerErrorConfiguration,
                                                            ErrorCategory errorCategory,
                                                            IList<string> signalList,
                                                            IList<LoadType> loadTypeList,
                                                            long potentialType,
                                                            string interruptPosition,
                                                            long duration,
                                                            double frequency,
                                                            double dutyCycle)
      : base(ownerErrorConfiguration, errorCategory, signalList, loadTypeList, potentialType, interruptPosition)
    {
      this.duration = duration;
      this.frequency = frequency;
      this.dutyCycle = dutyCycle;
    }

    #region Interface IResistorErrorBuilder

    public IBaseErrorBuilder WithResistor(double resistor)
    {
      // Only negative resistance throws; zero passes.
      if (resistor < 0)
      {
        throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_OUT_OF_RANGE("resistor", "0 … infinity");
      }

      // This constructor takes position before loads and signals, and duty cycle before frequency;
      // the call follows that order, so reordering either signature means updating both.
      return new ELNELIOLooseContactResistorErrorBuilder(this.OwnerErrorConfiguration, this.ErrorCategory, this.InterruptPosition, this.LoadTypeList, this.PotentialType, this.SignalList, this.duration, this.dutyCycle, this.frequency, resistor);
    }

    public override IBaseError ToBaseError()
    {
      // The error object also takes duty cycle before frequency, the reverse of this builder's
      // constructor.
      return new ELNELIOLooseContactError(this.OwnerErrorConfiguration, this.ErrorCategory, this.InterruptPosition, this.LoadTypeList, this.PotentialType, this.SignalList, this.duration, this.dutyCycle, this.frequency);
    }
    #endregion
  }
}
