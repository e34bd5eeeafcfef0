// Stand-in for NI VeriStand's real-time sequence expression helpers.
using System;
using System.Collections.Generic;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities
{
    public static class ExpressionUtilities
    {
        public static string[] GetVariableNames(string expression, out string[] functionNames, out string[] constantNames)
        {
            throw new NotImplementedException();
        }

        public static void RenameVariables(Expression expression, IDictionary<string, string> mapping)
        {
            throw new NotImplementedException();
        }

        public static void ResolveTriggerFunctions(Expression expression, RealTimeSequence sequence, out Statement[] initializationStatements)
        {
            throw new NotImplementedException();
        }
    }
}
