// Stand-in for NI VeriStand's sequence virtual machine internals: variable slots, frames, compiled statements and calls.
using System;
using System.Collections.Generic;
using System.Linq;
using NationalInstruments.CBSCommon.UsiDotNetApi;
using NationalInstruments.VeriStand.Data;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;

namespace NationalInstruments.VeriStand.VirtualMachine
{
    internal class Machine
    {
        public Machine(double rate)
        {
            Rate = rate;
        }

        public double Rate { get; }

        public long Step { get; private set; }

        public double Time { get; private set; }

        public double[] Channels { get; private set; } = new double[0];

        public Frame Top { get; private set; }

        public SequenceCode Code { get; private set; }

        private IEnumerator<int> _program;

        public void Start(SequenceCode code, Slot[] parameters)
        {
            Code = code;
            Top = code.NewFrame(this, parameters);
            _program = code.Run(Top).GetEnumerator();
        }

        // Runs until the next yield; false once the sequence has completed.
        public bool RunStep(double[] channels)
        {
            Channels = channels;
            Time = Step / Rate;
            bool running = _program.MoveNext();
            Step++;
            return running;
        }
    }

    internal class Slot
    {
        public Slot(DataType type)
        {
            Type = type == DataType.AnySupportedElement ? DataType.Double : type;
        }

        public DataType Type { get; }

        public double Value;

        public double[] Array;

        public virtual double Get()
        {
            return Value;
        }

        public virtual void Set(double value)
        {
            Value = Type == DataType.Boolean ? (value != 0 ? 1 : 0) : Type == DataType.Double ? value : Math.Truncate(value);
        }

        public Slot Clone()
        {
            return (Slot)MemberwiseClone();
        }

        public static Slot Of(DataValue value, DataType type)
        {
            var slot = new Slot(type);
            switch (value)
            {
                case ScalarDataValue scalar:
                    slot.Set(scalar.ToDouble());
                    break;
                case DataValueArray array:
                    slot.Array = array.GetValues().Select(item => item.ToDouble()).ToArray();
                    break;
                case ImportedDoubleValueArray imported:
                    using (var file = new UsiFile(imported.FilePath, NI.USI.tUsiOpenMode.cUsiOpenMode_Read))
                    {
                        var channel = file.GetChannelGroups().First(group => group.Name == imported.GroupName).GetChannels().First(item => item.Name == imported.ChannelName);
                        slot.Array = channel.GetDataAsDouble(imported.StartIndex, imported.Count).Select(item => item * imported.Scale).ToArray();
                    }
                    break;
            }
            return slot;
        }

        public DataValue ToDataValue()
        {
            double value = Get();
            switch (Array != null ? DataType.Array : Type)
            {
                case DataType.Array:
                    return new DoubleValueArray(Array);
                case DataType.Boolean:
                    return new BooleanValue(value != 0);
                case DataType.I32:
                    return new I32Value((int)value);
                case DataType.I64:
                    return new I64Value((long)value);
                case DataType.U32:
                    return new U32Value((uint)value);
                case DataType.U64:
                    return new U64Value((ulong)value);
                default:
                    return new DoubleValue(value);
            }
        }
    }

    internal class ChannelSlot : Slot
    {
        private readonly Machine _machine;
        private readonly int _index;

        public ChannelSlot(Machine machine, int index)
            : base(DataType.Double)
        {
            _machine = machine;
            _index = index;
        }

        public override double Get()
        {
            return _machine.Channels[_index];
        }

        public override void Set(double value)
        {
            _machine.Channels[_index] = value;
        }
    }

    internal class Frame
    {
        public Frame(Machine machine, Slot[] slots)
        {
            Machine = machine;
            Slots = slots;
        }

        public Machine Machine { get; }

        public Slot[] Slots { get; }
    }

    // An expression compiled to closures; Slot is set when it names a variable that can be assigned or passed by reference.
    internal class Node
    {
        public Func<Frame, double> Eval;

        public Func<Frame, Slot> Slot;

        public SequenceCall Call;

        public Func<Frame, Slot> CallTarget;
    }

    internal class SequenceCode
    {
        private readonly List<Func<Machine, Slot>> _variables = new List<Func<Machine, Slot>>();

        public SequenceCode(string path, ParameterDeclaration[] parameters)
        {
            Path = path;
            Parameters = parameters;
        }

        public string Path { get; }

        public ParameterDeclaration[] Parameters { get; }

        public int ReturnIndex { get; set; } = -1;

        public Stmt[] Setup { get; set; } = new Stmt[0];

        public Stmt[] Main { get; set; } = new Stmt[0];

        public int AddVariable(Func<Machine, Slot> create)
        {
            _variables.Add(create);
            return Parameters.Length + _variables.Count - 1;
        }

        public Frame NewFrame(Machine machine, Slot[] parameters)
        {
            return new Frame(machine, parameters.Concat(_variables.Select(create => create(machine))).ToArray());
        }

        public IEnumerable<int> Run(Frame frame)
        {
            return Stmt.RunAll(Setup, frame).Concat(Stmt.RunAll(Main, frame));
        }
    }

    internal class SequenceCall
    {
        private readonly SequenceCode _callee;
        private readonly Node[] _arguments;

        public SequenceCall(SequenceCode callee, Node[] arguments)
        {
            _callee = callee;
            _arguments = arguments;
        }

        public IEnumerable<int> Run(Frame caller, Slot result)
        {
            var parameters = new Slot[_arguments.Length];
            for (int i = 0; i < parameters.Length; i++)
            {
                var declaration = _callee.Parameters[i];
                bool byReference = declaration.EvaluationMethod == EvaluationMethod.ByReference || declaration.DataType == DataType.Array;
                parameters[i] = byReference && _arguments[i].Slot != null ? _arguments[i].Slot(caller) : null;
                if (parameters[i] == null)
                {
                    parameters[i] = new Slot(declaration.DataType);
                    parameters[i].Set(_arguments[i].Eval(caller));
                }
            }
            var frame = _callee.NewFrame(caller.Machine, parameters);
            foreach (var step in _callee.Run(frame))
            {
                yield return step;
            }
            result?.Set(_callee.ReturnIndex < 0 ? 0 : frame.Slots[_callee.ReturnIndex].Get());
        }

        public double Evaluate(Frame caller)
        {
            var result = new Slot(DataType.Double);
            foreach (var step in Run(caller, result))
            {
                throw new InvalidOperationException("A sequence called inside an expression cannot yield.");
            }
            return result.Value;
        }
    }

    internal abstract class Stmt
    {
        public abstract IEnumerable<int> Run(Frame frame);

        public static IEnumerable<int> RunAll(Stmt[] block, Frame frame)
        {
            foreach (var statement in block)
            {
                foreach (var step in statement.Run(frame))
                {
                    yield return step;
                }
            }
        }
    }

    internal class ExpressionStmt : Stmt
    {
        private readonly Node _node;

        public ExpressionStmt(Node node)
        {
            _node = node;
        }

        public override IEnumerable<int> Run(Frame frame)
        {
            if (_node.Call != null)
            {
                return _node.Call.Run(frame, _node.CallTarget?.Invoke(frame));
            }
            _node.Eval(frame);
            return Enumerable.Empty<int>();
        }
    }

    internal class IfStmt : Stmt
    {
        private readonly Node _test;
        private readonly Stmt[] _ifTrue;
        private readonly Stmt[] _ifFalse;

        public IfStmt(Node test, Stmt[] ifTrue, Stmt[] ifFalse)
        {
            _test = test;
            _ifTrue = ifTrue;
            _ifFalse = ifFalse;
        }

        public override IEnumerable<int> Run(Frame frame)
        {
            return RunAll(_test.Eval(frame) != 0 ? _ifTrue : _ifFalse, frame);
        }
    }

    // Auto-yield: between two iterations the loop yields if the iteration before did not.
    internal class WhileStmt : Stmt
    {
        private readonly Node _test;
        private readonly Stmt[] _body;
        private readonly bool _autoYield;

        public WhileStmt(Node test, Stmt[] body, bool autoYield)
        {
            _test = test;
            _body = body;
            _autoYield = autoYield;
        }

        public override IEnumerable<int> Run(Frame frame)
        {
            if (_test.Eval(frame) == 0)
            {
                yield break;
            }
            while (true)
            {
                bool yielded = false;
                foreach (var step in RunAll(_body, frame))
                {
                    yielded = true;
                    yield return step;
                }
                if (_test.Eval(frame) == 0)
                {
                    yield break;
                }
                if (_autoYield && !yielded)
                {
                    yield return 0;
                }
            }
        }
    }

    internal class YieldStmt : Stmt
    {
        public override IEnumerable<int> Run(Frame frame)
        {
            yield return 0;
        }
    }
}
