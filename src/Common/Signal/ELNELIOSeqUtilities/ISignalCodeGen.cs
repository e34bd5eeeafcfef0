/*
 * Adds a read-only active variable name and a settable active signals count, held as a string, to
 * code generation.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    internal interface ISignalCodeGen : ICodeGen
    {
        string ActiveVarName { get; }
        string ActiveSignalsCount { set; get; }
    }
}
