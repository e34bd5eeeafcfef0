/*
 * Symbol holding a variable name, fixed at construction as Value; only this class can reassign it.
 */
namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol
{
    internal class ELNELIOVariableSymbol : ELNELIOSymbol
    {
        public ELNELIOVariableSymbol(string variableName)
        {
            Value = variableName;
        }

        public string Value { get; private set; }
    }
}
