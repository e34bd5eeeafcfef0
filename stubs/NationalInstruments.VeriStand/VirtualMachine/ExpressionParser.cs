// Stand-in for NI VeriStand's sequence expression language: parses an expression into closures over a frame.
// Grammar (lowest precedence first): assignment '=', '||', '&&', '==' '!=', '<' '>' '<=' '>=', '+' '-', '*' '/',
// unary '-' '!' '+', postfix '++' '--'; operands are numbers, true/false, pi, variables, array[index], (expr),
// the built-in functions below and calls of referenced sequences (resolved by the scope).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace NationalInstruments.VeriStand.VirtualMachine
{
    internal interface IExpressionScope
    {
        Node Variable(string name);

        Node Call(string name, Node[] arguments);
    }

    internal class ExpressionParser
    {
        private static readonly Regex Token = new Regex(@"\G\s*(\d+\.?\d*(?:[eE][-+]?\d+)?|\.\d+(?:[eE][-+]?\d+)?|[A-Za-z_]\w*|\+\+|--|&&|\|\||[=!<>]=|[-+*/<>=!()\[\],])");
        private static readonly string[][] Levels =
        {
            new[] { "||" }, new[] { "&&" }, new[] { "==", "!=" }, new[] { "<", ">", "<=", ">=" }, new[] { "+", "-" }, new[] { "*", "/" }
        };

        private readonly List<string> _tokens = new List<string>();
        private readonly IExpressionScope _scope;
        private int _position;

        private ExpressionParser(string text, IExpressionScope scope)
        {
            _scope = scope;
            int position = 0;
            while (text.Substring(position).Trim().Length > 0)
            {
                var match = Token.Match(text, position);
                if (!match.Success)
                {
                    throw new FormatException($"Unexpected '{text.Substring(position).Trim()}'.");
                }
                _tokens.Add(match.Groups[1].Value);
                position += match.Length;
            }
        }

        public static Node Parse(string text, IExpressionScope scope)
        {
            var parser = new ExpressionParser(text ?? string.Empty, scope);
            var node = parser.Assignment();
            if (parser._position < parser._tokens.Count)
            {
                throw new FormatException($"Unexpected '{parser._tokens[parser._position]}'.");
            }
            return node;
        }

        private string Peek => _position < _tokens.Count ? _tokens[_position] : string.Empty;

        private string Next()
        {
            if (_position >= _tokens.Count)
            {
                throw new FormatException("Unexpected end of expression.");
            }
            return _tokens[_position++];
        }

        private void Expect(string token)
        {
            if (Next() != token)
            {
                throw new FormatException($"'{token}' expected.");
            }
        }

        private Node Assignment()
        {
            var left = Binary(0);
            if (Peek != "=")
            {
                return left;
            }
            Next();
            var target = Assignable(left);
            var right = Assignment();
            var value = right.Eval;
            return new Node
            {
                Eval = frame =>
                {
                    double result = value(frame);
                    target(frame).Set(result);
                    return result;
                },
                Call = right.Call,
                CallTarget = right.Call != null ? target : null
            };
        }

        private static Func<Frame, Slot> Assignable(Node node)
        {
            return node.Slot ?? throw new FormatException("Only a variable can be assigned.");
        }

        private Node Binary(int level)
        {
            if (level == Levels.Length)
            {
                return Unary();
            }
            var left = Binary(level + 1);
            while (Levels[level].Contains(Peek))
            {
                string op = Next();
                var a = left.Eval;
                var b = Binary(level + 1).Eval;
                left = new Node { Eval = Operator(op, a, b) };
            }
            return left;
        }

        private static Func<Frame, double> Operator(string op, Func<Frame, double> a, Func<Frame, double> b)
        {
            switch (op)
            {
                case "||": return f => a(f) != 0 || b(f) != 0 ? 1 : 0;
                case "&&": return f => a(f) != 0 && b(f) != 0 ? 1 : 0;
                case "==": return f => a(f) == b(f) ? 1 : 0;
                case "!=": return f => a(f) != b(f) ? 1 : 0;
                case "<": return f => a(f) < b(f) ? 1 : 0;
                case ">": return f => a(f) > b(f) ? 1 : 0;
                case "<=": return f => a(f) <= b(f) ? 1 : 0;
                case ">=": return f => a(f) >= b(f) ? 1 : 0;
                case "+": return f => a(f) + b(f);
                case "-": return f => a(f) - b(f);
                case "*": return f => a(f) * b(f);
                default: return f => a(f) / b(f);
            }
        }

        private Node Unary()
        {
            switch (Peek)
            {
                case "-":
                    Next();
                    var negated = Unary().Eval;
                    return new Node { Eval = f => -negated(f) };
                case "!":
                    Next();
                    var inverted = Unary().Eval;
                    return new Node { Eval = f => inverted(f) == 0 ? 1 : 0 };
                case "+":
                    Next();
                    return Unary();
            }
            var operand = Primary();
            if (Peek != "++" && Peek != "--")
            {
                return operand;
            }
            double step = Next() == "++" ? 1 : -1;
            var target = Assignable(operand);
            return new Node
            {
                Eval = f =>
                {
                    var slot = target(f);
                    double old = slot.Get();
                    slot.Set(old + step);
                    return old;
                }
            };
        }

        private Node Primary()
        {
            string token = Next();
            if (token == "(")
            {
                var inner = Assignment();
                Expect(")");
                return inner;
            }
            if (char.IsDigit(token[0]) || token[0] == '.')
            {
                return Constant(double.Parse(token, CultureInfo.InvariantCulture));
            }
            if (!char.IsLetter(token[0]) && token[0] != '_')
            {
                throw new FormatException($"Unexpected '{token}'.");
            }
            if (Peek == "(")
            {
                Next();
                var arguments = new List<Node>();
                while (Peek != ")")
                {
                    arguments.Add(Binary(0));
                    if (Peek != ")")
                    {
                        Expect(",");
                    }
                }
                Next();
                return Function(token, arguments.ToArray());
            }
            if (Peek == "[")
            {
                Next();
                var array = _scope.Variable(token).Slot;
                var index = Binary(0).Eval;
                Expect("]");
                return new Node { Eval = f => array(f).Array[(int)index(f)] };
            }
            switch (token)
            {
                case "true":
                    return Constant(1);
                case "false":
                    return Constant(0);
                case "pi":
                    return Constant(Math.PI);
                default:
                    return _scope.Variable(token);
            }
        }

        private static Node Constant(double value)
        {
            return new Node { Eval = f => value };
        }

        // Built-in functions: seqtime(), abs, sqrt, exp, log, sin, cos, floor (one argument), max, min (two), arraysize(array).
        private Node Function(string name, Node[] arguments)
        {
            var one = new Dictionary<string, Func<double, double>>
            {
                { "abs", Math.Abs }, { "sqrt", Math.Sqrt }, { "exp", Math.Exp }, { "log", Math.Log },
                { "sin", Math.Sin }, { "cos", Math.Cos }, { "floor", Math.Floor }
            };
            var evals = arguments.Select(argument => argument.Eval).ToArray();
            int count = name == "seqtime" ? 0 : one.ContainsKey(name) || name == "arraysize" ? 1 : name == "max" || name == "min" ? 2 : -1;
            if (count < 0)
            {
                return _scope.Call(name, arguments);
            }
            if (count != arguments.Length)
            {
                throw new FormatException($"{name}() takes {count} argument(s).");
            }
            switch (name)
            {
                case "seqtime":
                    return new Node { Eval = f => f.Machine.Time };
                case "max":
                    return new Node { Eval = f => Math.Max(evals[0](f), evals[1](f)) };
                case "min":
                    return new Node { Eval = f => Math.Min(evals[0](f), evals[1](f)) };
                case "arraysize":
                    var array = Assignable(arguments[0]);
                    return new Node { Eval = f => array(f).Array.Length };
                default:
                    var function = one[name];
                    return new Node { Eval = f => function(evals[0](f)) };
            }
        }
    }
}
