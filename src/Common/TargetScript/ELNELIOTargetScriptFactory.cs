/*
 * Hands out a target-script file reader that only records the given file name; the file is first
 * read when that reader's Load runs.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.TargetScript
{
  using ASAM.XIL.Interfaces.Testbench.Common.TargetScript;

  internal class ELNELIOTargetScriptFactory : ITargetScriptFactory
  {
    #region Interface ITargetScriptFactory

    public ITargetScriptFileReader CreateTargetScriptFileReaderByFileName(string fileName)
    {
      return new ELNELIOTargetScriptFileReader { FileName = fileName };
    }
    #endregion
  }
}
