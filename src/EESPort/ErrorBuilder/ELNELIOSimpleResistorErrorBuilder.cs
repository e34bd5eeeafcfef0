/*
 * Final builder for a simple error with a resistance value, already range-checked by
 * ELNELIOSimpleErrorBuilder. ToBaseError combines that value with the shared settings into a
 * resistor error.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorBuilder
{
  using System.Collections.Generic;

  using ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.ErrorObjects;
  using ASAM.XIL.Interfaces.Testbench.EESPort.Enum;
  using ASAM.XIL.Interfaces.Testbench.EESPort.ErrorObjects;

  internal class ELNELIOSimpleResistorErrorBuilder : ELNELIOBaseErrorBuilder
  {
    /// <summary>
    /// Stored unchecked; WithResistor on the simple builder has already rejected negative values.
    /// </summary>
    private double resistor;
    public ELNELIOSimpleResistorErrorBuilder(ELNELIOErrorConfiguration ownerErrorConfiguration,
                                                                         ErrorCategory errorCategory,
                                                                         IList<string> signalList,
                                                                         IList<LoadType> loadTypeList,
                                                                         long potentialType,
                                                                         string interruptPosition,
                                                                         double resistor)
      : base(ownerErrorConfiguration, errorCategory, signalList, loadTypeList, potentialType, interruptPosition)
    {
      this.resistor = resistor;
    }

    public override IBaseError ToBaseError()
    {
      // Each call creates a new resistor error from the same stored values.
      return new ELNELIOResistorError(this.OwnerErrorConfiguration, this.ErrorCategory, this.InterruptPosition, this.LoadTypeList, this.PotentialType, this.SignalList, this.resistor);
    }
  }
}
