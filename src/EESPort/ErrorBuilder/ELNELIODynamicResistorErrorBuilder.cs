/*
 * Final builder for a dynamic error with a resistor. It only stores duration and resistance, which
 * the creating builder has already range-checked, and ToBaseError combines them with the shared
 * settings into a dynamic resistor error.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorBuilder
{
  using System.Collections.Generic;

  using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects;
  using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

  internal class ELNELIODynamicResistorErrorBuilder : ELNELIOBaseErrorBuilder
  {
    private long duration;
    private double resistor;

    /// <summary>
    /// Resistance precedes duration here, while the error object takes duration first; ToBaseError
    /// passes them in that order.
    /// </summary>
    public ELNELIODynamicResistorErrorBuilder(ELNELIOErrorConfiguration ownerErrorConfiguration,
                                                            ErrorCategory errorCategory,
                                                            IList<string> signalList,
                                                            IList<LoadType> loadTypeList,
                                                            long potentialType,
                                                            string interruptPosition,
                                                            double resistor,
                                                            long duration)
      : base(ownerErrorConfiguration, errorCategory, signalList, loadTypeList, potentialType, interruptPosition)
    {
      this.resistor = resistor;
      this.duration = duration;
    }

    public override IBaseError ToBaseError()
    {
      // Each call creates a new error object from the same stored values.
      return new ELNELIODynamicResistorError(this.OwnerErrorConfiguration, this.ErrorCategory, this.InterruptPosition, this.LoadTypeList, this.PotentialType, this.SignalList, this.duration, this.resistor);
    }
  }
}
