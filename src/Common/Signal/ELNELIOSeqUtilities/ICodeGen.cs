/*
 * Declares one parameterless step that generates code and returns nothing.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Signal.ELNELIOSeqUtilities
{
    internal interface ICodeGen
    {
        void GenerateCode(); 
    }
}
