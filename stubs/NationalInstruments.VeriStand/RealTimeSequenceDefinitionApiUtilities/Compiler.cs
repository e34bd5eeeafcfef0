// Stand-in for NI VeriStand's real-time sequence compiler and the channel information it compiles against.
// Scope of this small interpreter: the sequence and the sequences it references are loaded and compiled to closures
// (VirtualMachine/Runtime.cs, ExpressionParser.cs). Supported: numeric and boolean literals, parameters (by value or by
// reference), locals, return variables, scalar and double arrays (read by index, arraysize()), channel references
// (read and written in the channel data array at IGetChannelInfo.GetChannelDataIndex), calls of referenced sequences
// (as a statement they may yield; inside a larger expression they must not), the operators and built-in functions of
// ExpressionParser.cs, assignment, ++ and --, if/else, while loops with auto-yield, yield. Other statements are a
// compilation error; compileToFile and validate change nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using NationalInstruments.VeriStand.VirtualMachine;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApiUtilities
{
    public enum ChannelSizeType
    {
        Scalar
    }

    public interface IGetChannelInfo
    {
        bool DoesChannelExist(string channelPath);

        int GetChannelDataIndex(string channelPath);
    }

    public class Compiler
    {
        private readonly Dictionary<string, RealTimeSequence> _loadedSequences;
        private readonly IGetChannelInfo _channelInfo;
        private readonly Dictionary<string, SequenceCode> _compiled = new Dictionary<string, SequenceCode>();
        private readonly List<CompilationEvent> _events = new List<CompilationEvent>();

        public Compiler(string sequenceFilePath, bool compileToFile, Dictionary<string, RealTimeSequence> loadedSequences, IGetChannelInfo channelInfo, bool validate)
        {
            _loadedSequences = loadedSequences ?? new Dictionary<string, RealTimeSequence>();
            _channelInfo = channelInfo;
            var code = Compile(sequenceFilePath);
            if (_events.Count > 0)
            {
                throw new StimulusProfileCompilationException(_events.ToArray());
            }
            Instance = new CompiledInstance(code, channelInfo);
        }

        internal CompiledInstance Instance { get; }

        private SequenceCode Compile(string path)
        {
            if (_compiled.TryGetValue(path, out var done))
            {
                return done;
            }
            if (!_loadedSequences.TryGetValue(path, out var sequence))
            {
                sequence = new RealTimeSequence(path);
            }
            var code = new SequenceCode(path, sequence.Variables.Parameters.Variables);
            _compiled[path] = code;
            var scope = new Scope(this, code);
            for (int i = 0; i < code.Parameters.Length; i++)
            {
                scope.Names[code.Parameters[i].Identifier] = i;
            }
            foreach (var local in sequence.Variables.LocalVariables.Variables)
            {
                scope.Declare(local.Identifier, Attempt(path, local.Identifier, () => Slot.Of(local.DefaultValue, local.DataType)));
            }
            var returnType = sequence.Variables.ReturnType;
            if (returnType != null)
            {
                code.ReturnIndex = scope.Declare(returnType.Identifier, Slot.Of(returnType.DefaultValue, returnType.DataType));
            }
            foreach (var channel in sequence.Variables.ChannelReferences.Channels)
            {
                string channelPath = channel.Channel.Channel;
                if (_channelInfo == null || !_channelInfo.DoesChannelExist(channelPath))
                {
                    Report(path, channel.Identifier, "channel '" + channelPath + "' does not exist");
                    continue;
                }
                int index = _channelInfo.GetChannelDataIndex(channelPath);
                scope.Names[channel.Identifier] = code.AddVariable(machine => new ChannelSlot(machine, index));
            }
            foreach (var reference in sequence.References.ReferenceList)
            {
                string referencePath = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(path)), reference.Path);
                var callee = Attempt(path, reference.Alias, () => Compile(referencePath));
                if (callee != null)
                {
                    scope.Sequences[reference.Alias] = callee;
                }
            }
            code.Setup = CompileBlock(scope, sequence.Code.Setup.Body);
            code.Main = CompileBlock(scope, sequence.Code.Main.Body);
            return code;
        }

        private Stmt[] CompileBlock(Scope scope, Block block)
        {
            return block.Statements.Select(statement => Attempt(scope.Code.Path, statement.GetType().Name, () => CompileStatement(scope, statement)))
                .Where(statement => statement != null).ToArray();
        }

        private Stmt CompileStatement(Scope scope, Statement statement)
        {
            switch (statement)
            {
                case Expression expression:
                    return new ExpressionStmt(Parse(scope, expression.ExpressionString));
                case IfElse ifElse:
                    return new IfStmt(Parse(scope, ifElse.TestExpression), CompileBlock(scope, ifElse.IfTrue), CompileBlock(scope, ifElse.IfFalse));
                case WhileLoop loop:
                    return new WhileStmt(Parse(scope, loop.TestExpression), CompileBlock(scope, loop.Body), loop.AutoYield);
                case Yield _:
                    return new YieldStmt();
                default:
                    throw new NotSupportedException("this statement is not supported");
            }
        }

        private static Node Parse(Scope scope, string text)
        {
            try
            {
                return ExpressionParser.Parse(text, scope);
            }
            catch (Exception ex)
            {
                throw new FormatException("'" + text + "': " + ex.Message);
            }
        }

        private T Attempt<T>(string path, string what, Func<T> compile)
            where T : class
        {
            try
            {
                return compile();
            }
            catch (Exception ex)
            {
                Report(path, what, ex.Message);
                return null;
            }
        }

        private void Report(string path, string what, string message)
        {
            _events.Add(new CompilationEvent($"{Path.GetFileName(path)}: {what}: {message}"));
        }

        private class Scope : IExpressionScope
        {
            private readonly Compiler _compiler;

            public Scope(Compiler compiler, SequenceCode code)
            {
                _compiler = compiler;
                Code = code;
            }

            public SequenceCode Code { get; }

            public Dictionary<string, int> Names { get; } = new Dictionary<string, int>();

            public Dictionary<string, SequenceCode> Sequences { get; } = new Dictionary<string, SequenceCode>();

            public int Declare(string name, Slot prototype)
            {
                int index = Code.AddVariable(machine => prototype.Clone());
                Names[name] = index;
                return index;
            }

            public Node Variable(string name)
            {
                if (!Names.TryGetValue(name, out int index))
                {
                    throw new FormatException("unknown variable '" + name + "'");
                }
                return new Node { Eval = f => f.Slots[index].Get(), Slot = f => f.Slots[index] };
            }

            public Node Call(string name, Node[] arguments)
            {
                if (!Sequences.TryGetValue(name, out var callee))
                {
                    throw new FormatException("unknown function '" + name + "'");
                }
                if (callee.Parameters.Length != arguments.Length)
                {
                    throw new FormatException($"'{name}' takes {callee.Parameters.Length} argument(s)");
                }
                var call = new SequenceCall(callee, arguments);
                return new Node { Eval = call.Evaluate, Call = call };
            }
        }
    }

    public static class CompilerUtilities
    {
        public static CompiledInstance GetCompiledInstance(Compiler compiler)
        {
            return compiler.Instance;
        }
    }
}
