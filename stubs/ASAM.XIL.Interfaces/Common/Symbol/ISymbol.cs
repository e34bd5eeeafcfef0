// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): symbols and their factory.
using ASAM.XIL.Interfaces.Testbench.Common.Signal;

namespace ASAM.XIL.Interfaces.Testbench.Common.Symbol
{
    public interface ISymbol
    {
    }

    public interface IConstSymbol : ISymbol
    {
        double Value { get; set; }
    }

    public interface IStringSymbol : ISymbol
    {
        string Value { get; set; }
    }

    public interface ISignalSymbol : ISymbol
    {
        ISignalDescription Signal { get; set; }
    }

    public interface ISymbolFactory
    {
        IConstSymbol CreateConstSymbol();
        IConstSymbol CreateConstSymbolByValue(double value);
        IConstSymbol CreateConstSymbolByExpression(string expression);
        IStringSymbol CreateStringSymbol();
        IStringSymbol CreateStringSymbolByValue(string value);
        ISignalSymbol CreateSignalSymbol();
        ISignalSymbol CreateSignalSymbolBySignalDescription(ISignalDescription signal);
    }
}
