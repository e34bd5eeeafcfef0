/*
 * Loads a real-time sequence file named by a target-script reader and turns its declared
 * parameters and return value into parameter entries keyed by identifier. Load runs under the
 * state lock, and only on an undisposed script in the Idle state. It builds the entries in a local
 * dictionary and stores the sequence and the entries together only at the end. Any failure while
 * reading or building is rethrown as a load-failed error.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.TargetScript
{
  using System;
  using System.Collections.Generic;

  using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Error;
  using ASAM.XIL.Implementation.VeriStand.TestBench.Common.Script;
  using ASAM.XIL.Implementation.VeriStand.TestBench.Tools;
  using ASAM.XIL.Interfaces.Testbench.Common.Script.Enum;
  using ASAM.XIL.Interfaces.Testbench.Common.TargetScript;

  internal class ELNELIOTargetScript : ELNELIOScript, ITargetScript
  {
    #region Constructors

    /// <summary>
    /// The gateway binding manager goes straight to the base class; ELNELIOTargetScriptFileReader
    /// passes null here.
    /// </summary>
    public ELNELIOTargetScript(GatewayBindingManager gatewayBindingManager)
      : base(gatewayBindingManager)
    {
      // Starts empty so callers can add entries at once; the public setter still allows replacing
      // it.
      this.CustomProperties = new Dictionary<string, string>();
    }

    #endregion Constructors

    #region Properties

    public IDictionary<string, string> CustomProperties { get; set; }

    #endregion

    #region Interface IScript

    public void Load(ITargetScriptFileReader reader)
    {
      lock (this.StateLock)
      {
        // These state checks and the null check sit outside the try block, so their exceptions
        // reach the caller unwrapped rather than as load failures.
        this.CheckDisposed();
        this.CheckState(ScriptState.Idle);

        if (reader == null)
        {
          throw Implementation.Testbench.Common.Error.TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("reader");
        }

        try
        {
          var tempParameterDataDictionary = new Dictionary<string, ParameterData>();
          var realtimeSequence = new NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi.RealTimeSequence(reader.FileName);

          foreach (NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi.ParameterDeclaration parameterDeclaration in realtimeSequence.Variables.Parameters.Variables)
          {
            var parameterDataEntry = new ParameterData
                                     {
                                       ScriptParameterInfo = new ELNELIOScriptParameterInfo(DataTypeConvertor.ScriptDataType(parameterDeclaration), ScriptParameterType.eINPUT, parameterDeclaration.Identifier, parameterDeclaration.Description, 0, 0),
                                       ScriptParameterValue = parameterDeclaration.DefaultValue,
                                       RTSequenceParameterInfo = parameterDeclaration
                                     };

            // A default assignment with a non-empty channel replaces the default value, so the
            // entry then holds the assignment object instead of a constant.
            if ((parameterDeclaration.DefaultAssignment != null) && (!String.IsNullOrEmpty(parameterDeclaration.DefaultAssignment.Channel)))
            {
              parameterDataEntry.ScriptParameterValue = parameterDeclaration.DefaultAssignment;
            }

            // Add throws on a duplicate identifier, and the catch below reports that as a load
            // failure.
            tempParameterDataDictionary.Add(parameterDeclaration.Identifier, parameterDataEntry);
          }

          var returnDeclaration = realtimeSequence.Variables.ReturnType;
          // A return entry is added only when a return declaration exists and its type is not
          // AnySupportedElement. Its value starts as null, and an identifier equal to a
          // parameter's makes Add throw.
          if (returnDeclaration != null && returnDeclaration.DataType != NationalInstruments.VeriStand.Data.DataType.AnySupportedElement)
          {
            var parameterDataEntry = new ParameterData
                                     {
                                       ScriptParameterInfo = new ELNELIOScriptParameterInfo(DataTypeConvertor.ScriptDataType(returnDeclaration), ScriptParameterType.ScriptParameterTypeReturn, returnDeclaration.Identifier, returnDeclaration.Description, 0, 0),
                                       ScriptParameterValue = null,
                                       RTSequenceParameterInfo = returnDeclaration
                                     };
            tempParameterDataDictionary.Add(returnDeclaration.Identifier, parameterDataEntry);
          }

          // Both are assigned only after every entry is built, so a failed load leaves the earlier
          // sequence and parameters in place.
          this.RealTimeSequence = realtimeSequence;
          this.ParametersData = tempParameterDataDictionary;
        }
        catch (Exception ex)
        {
          throw ELNELIOTestBenchPortExceptionFactory.Create_eCOMMON_LOAD_FAILED(ex, ex.Message);
        }
      }
    }

    #endregion

    #region  ELNELIOScript

    /// <summary>
    /// Does nothing for this type; Load assigns RealTimeSequence directly from the file.
    /// </summary>
    protected override void CreateRealTimeSequences()
    {
    }

    #endregion
  }
}
