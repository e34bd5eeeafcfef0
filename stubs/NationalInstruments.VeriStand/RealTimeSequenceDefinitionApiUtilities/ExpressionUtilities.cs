// Stand-in for NI VeriStand's real-time sequence expression helpers: the names an expression uses, renaming them.
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities
{
    public static class ExpressionUtilities
    {
        private static readonly Regex Name = new Regex(@"\b([A-Za-z_]\w*)\b(\s*\()?");
        private static readonly string[] Constants = { "pi" };
        private static readonly string[] Literals = { "true", "false" };

        public static string[] GetVariableNames(string expression, out string[] functionNames, out string[] constantNames)
        {
            var names = Name.Matches(expression ?? string.Empty).Cast<Match>().ToArray();
            functionNames = names.Where(m => m.Groups[2].Success).Select(m => m.Groups[1].Value).Distinct().ToArray();
            var plain = names.Where(m => !m.Groups[2].Success).Select(m => m.Groups[1].Value).Except(Literals).ToArray();
            constantNames = plain.Intersect(Constants).ToArray();
            return plain.Except(Constants).Distinct().ToArray();
        }

        public static void RenameVariables(Expression expression, IDictionary<string, string> mapping)
        {
            expression.ExpressionString = Name.Replace(expression.ExpressionString, m =>
                !m.Groups[2].Success && mapping.TryGetValue(m.Groups[1].Value, out var name) ? name : m.Value);
        }

        // The expression language of this stand-in has no trigger functions: the expression stays as it is.
        public static void ResolveTriggerFunctions(Expression expression, RealTimeSequence sequence, out Statement[] initializationStatements)
        {
            initializationStatements = new Statement[0];
        }
    }
}
