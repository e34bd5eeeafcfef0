/*
 * Builds a signal group value from a time vector and data vectors and collects the data vectors'
 * attribute names as its variable names, in vector order.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.ValueContainer
{
  using System.Collections.Generic;

  using ASAM.XIL.Implementation.Testbench.Common.ValueContainer;
  using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;

  internal class ELNELIOSignalGroupValue : SignalGroupValue
  {
    public ELNELIOSignalGroupValue(IVectorValue timeVector, IVectorValue[] dataVectors)
      : base(timeVector, dataVectors)
    {
      var tmpVariableNames = new List<string>();
      foreach (var dataVector in dataVectors)
      {
        // If any vector, its attributes or its name is missing, the constructor returns without
        // assigning VariableNames, and the names gathered so far are dropped.
        if (dataVector == null || dataVector.Attributes == null || string.IsNullOrEmpty(dataVector.Attributes.Name))
        {
          return;
        }

        tmpVariableNames.Add(dataVector.Attributes.Name);
      }

      VariableNames = tmpVariableNames;
    }
  }
}
