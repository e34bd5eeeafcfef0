/*
 * Creates this project's constant, string and signal symbols, either empty or filled with a given
 * value or signal. Const symbols built from an expression throw NotSupportedException.
 */
using System;
using ASAM.XIL.Interfaces.Testbench.Common.Symbol;
using ASAM.XIL.Interfaces.Testbench.Common.Signal;
using ASAM.XIL.Implementation.Testbench.Common.Error;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Symbol
{
    internal class ELNELIOSymbolFactory: ISymbolFactory
    {
        /// <summary>
        /// Callers must use CreateConstSymbolByValue instead; this overload throws on every call.
        /// </summary>
        public IConstSymbol CreateConstSymbolByExpression(string expression)
        {
            //NI-VS currently does not support const symbols that evaluate an expression 
            throw new NotSupportedException();   
        }

        public IConstSymbol CreateConstSymbol()
        {
            return new ELNELIOConstSymbol();
        }

        public IStringSymbol CreateStringSymbol()
        {
            return new ELNELIOStringSymbol();
        }

        public ISignalSymbol CreateSignalSymbol()
        {
            return new ELNELIOSignalSymbol();
        }

        public IStringSymbol CreateStringSymbolByValue(string value)
        {
            return new ELNELIOStringSymbol() { Value = value };
        }

        public IConstSymbol CreateConstSymbolByValue(double value)
        {
            return new ELNELIOConstSymbol() { Value = value };           
        }

        /// <summary>
        /// A null signal is refused here with the same argument-null error the Signal setter
        /// raises, before any object is made.
        /// </summary>
        public ISignalSymbol CreateSignalSymbolBySignalDescription(ISignalDescription signal)
        {
            if (signal == null)
            {
                throw TestbenchPortExceptionFactory.Create_eCOMMON_ARGUMENT_NULL("signal");
            }
            return new ELNELIOSignalSymbol() { Signal = signal };
        }
    }
}
