/*
 * Carries a file name and, on Load, makes a new target script with no gateway binding manager and
 * loads it from this reader.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.TargetScript
{
  using ASAM.XIL.Interfaces.Testbench.Common.TargetScript;

  internal class ELNELIOTargetScriptFileReader : ITargetScriptFileReader
  {
    #region Interface ITargetScriptFileReader

    public string FileName { get; set; }
    #endregion

    #region Interface IDocumentManager

    public void Load(out ITargetScript targetScript)
    {
      targetScript = new ELNELIOTargetScript(null);
      // Exceptions from the script's Load, including load-failed errors, propagate to the caller.
      targetScript.Load(this);
    }

    #endregion
  }
}
