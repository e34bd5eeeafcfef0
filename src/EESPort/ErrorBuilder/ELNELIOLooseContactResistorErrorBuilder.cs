/*
 * Final builder for a loose-contact error with a resistor. It stores the four numbers unchanged,
 * since they were checked earlier in the chain, and ToBaseError passes them with the shared
 * settings into a loose-contact resistor error.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorBuilder
{
  using System.Collections.Generic;

  using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects;
  using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

  internal class ELNELIOLooseContactResistorErrorBuilder : ELNELIOBaseErrorBuilder
  {
    private long duration;

    private double frequency;

    private double resistor;

    private double dutyCycle;

    /// <summary>
    /// Its parameter order differs from the base class: position comes before loads and signals
    /// last among the shared settings, and this constructor reorders them for the base call.
    /// </summary>
    public ELNELIOLooseContactResistorErrorBuilder(ELNELIOErrorConfiguration ownerErrorConfiguration,
                                                                ErrorCategory errorCategory,
                                                                string interruptPosition,
                                                                IList<LoadType> loadTypeList,
                                                                long potentialType,
                                                                IList<string> signalList,
                                                                long duration,
                                                                double dutyCycle,
                                                                double frequency,
                                                                double resistor)
      : base(ownerErrorConfiguration, errorCategory, signalList, loadTypeList, potentialType, interruptPosition)
    {
      this.duration = duration;
      this.dutyCycle = dutyCycle;
      this.frequency = frequency;
      this.resistor = resistor;
    }

    public override IBaseError ToBaseError()
    {
      // Argument order matches this builder's constructor, with duty cycle before frequency and
      // resistor last.
      return new ELNELIOLooseContactResistorError(this.OwnerErrorConfiguration, this.ErrorCategory, this.InterruptPosition, this.LoadTypeList, this.PotentialType, this.SignalList, this.duration, this.dutyCycle, this.frequency, this.resistor);
    }
  }
}
