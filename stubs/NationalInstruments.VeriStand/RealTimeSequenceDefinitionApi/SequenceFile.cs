// Stand-in for NI VeriStand's real-time sequence file (*.nivsseq) reader and writer.
// Format: <RealTimeSequence> holds, in this order, declarations and the two code blocks:
//   <Parameter Name= [Type=Double] [ChildType=] [Value=0] [Evaluation=ByValue|ByReference] [Description=] [Channel=]/>
//   <Local .../>, <Return .../> (same attributes as a parameter), <ChannelReference Name= Channel=/>,
//   <Reference Alias= Path=/> (path of another sequence, relative to this file or absolute),
//   <Setup>statements</Setup>, <Main>statements</Main>.
// Type is a DataType name; an Array gives ChildType and its values separated by spaces; an array imported from a
// data file gives File, Group, ChannelName, Start, Count and Scale instead of Value. Numbers use the invariant culture.
// Statements: <Expression>text</Expression>, <If Test=><Then>..</Then><Else>..</Else></If>,
//   <While Test= AutoYield=>..</While>, <Yield/>.
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.VeriStand.Data;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi
{
    internal static class SequenceFile
    {
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

        public static void Save(RealTimeSequence sequence, string filePath)
        {
            var root = new XElement("RealTimeSequence");
            var variables = sequence.Variables;
            foreach (var parameter in variables.Parameters.Variables)
            {
                var element = Declaration("Parameter", parameter);
                if (parameter.EvaluationMethod == EvaluationMethod.ByReference)
                {
                    element.Add(new XAttribute("Evaluation", "ByReference"));
                }
                if (parameter.DefaultAssignment != null)
                {
                    element.Add(new XAttribute("Channel", parameter.DefaultAssignment.Channel));
                }
                root.Add(element);
            }
            root.Add(variables.LocalVariables.Variables.Select(local => Declaration("Local", local)));
            if (variables.ReturnType != null)
            {
                root.Add(Declaration("Return", variables.ReturnType));
            }
            root.Add(variables.ChannelReferences.Channels.Select(channel =>
                new XElement("ChannelReference", new XAttribute("Name", channel.Identifier), new XAttribute("Channel", channel.Channel.Channel))));
            root.Add(sequence.References.ReferenceList.Select(reference =>
                new XElement("Reference", new XAttribute("Alias", reference.Alias), new XAttribute("Path", reference.Path))));
            root.Add(new XElement("Setup", Statements(sequence.Code.Setup.Body)), new XElement("Main", Statements(sequence.Code.Main.Body)));
            new XDocument(root).Save(filePath);
        }

        public static void Load(RealTimeSequence sequence, string filePath)
        {
            var root = XDocument.Load(filePath).Root;
            var variables = sequence.Variables;
            foreach (var element in root.Elements())
            {
                string name = (string)element.Attribute("Name");
                switch (element.Name.LocalName)
                {
                    case "Parameter":
                        var evaluation = (string)element.Attribute("Evaluation") == "ByReference" ? EvaluationMethod.ByReference : EvaluationMethod.ByValue;
                        var parameter = new ParameterDeclaration(name, Value(element), evaluation) { Description = (string)element.Attribute("Description") };
                        if (element.Attribute("Channel") != null)
                        {
                            parameter.DefaultAssignment = new SystemDefinitionChannelResource((string)element.Attribute("Channel"));
                        }
                        variables.Parameters.AddParameter(parameter);
                        break;
                    case "Local":
                        variables.LocalVariables.AddLocalVariable(new LocalDeclaration(name, Value(element)) { Description = (string)element.Attribute("Description") });
                        break;
                    case "Return":
                        variables.ReturnType = new ReturnDeclaration(name, Value(element)) { Description = (string)element.Attribute("Description") };
                        break;
                    case "ChannelReference":
                        variables.ChannelReferences.AddChannelReference(new ChannelReferenceDeclaration(name, new SystemDefinitionChannelResource((string)element.Attribute("Channel"))));
                        break;
                    case "Reference":
                        sequence.References.AddReference(new Reference((string)element.Attribute("Alias"), (string)element.Attribute("Path")));
                        break;
                    case "Setup":
                        ReadStatements(element, sequence.Code.Setup.Body);
                        break;
                    case "Main":
                        ReadStatements(element, sequence.Code.Main.Body);
                        break;
                }
            }
        }

        private static XElement Declaration(string tag, AbstractDeclaration declaration)
        {
            var element = new XElement(tag, new XAttribute("Name", declaration.Identifier), new XAttribute("Type", declaration.DataType));
            if (declaration.Description != null)
            {
                element.Add(new XAttribute("Description", declaration.Description));
            }
            switch (declaration.DefaultValue)
            {
                case ScalarDataValue scalar:
                    element.Add(new XAttribute("Value", Text(scalar)));
                    break;
                case DataValueArray array:
                    element.Add(new XAttribute("ChildType", array.ChildType), new XAttribute("Value", string.Join(" ", array.GetValues().Select(Text))));
                    break;
                case ImportedDoubleValueArray imported:
                    element.Add(new XAttribute("File", imported.FilePath), new XAttribute("Group", imported.GroupName), new XAttribute("ChannelName", imported.ChannelName),
                        new XAttribute("Start", imported.StartIndex), new XAttribute("Count", imported.Count), new XAttribute("Scale", imported.Scale.ToString("R", Inv)));
                    break;
            }
            return element;
        }

        private static string Text(ScalarDataValue value)
        {
            switch (value.Type)
            {
                case DataType.Boolean:
                    return value.ToBoolean() ? "true" : "false";
                case DataType.Double:
                    return value.ToDouble().ToString("R", Inv);
                case DataType.U32:
                case DataType.U64:
                    return value.ToUInt64().ToString(Inv);
                default:
                    return value.ToInt64().ToString(Inv);
            }
        }

        private static DataValue Value(XElement element)
        {
            var type = Enum.Parse<DataType>((string)element.Attribute("Type") ?? "Double");
            string text = (string)element.Attribute("Value") ?? "0";
            if (type == DataType.AnySupportedElement)
            {
                return null;
            }
            if (type != DataType.Array)
            {
                return Scalar(type, text);
            }
            if (element.Attribute("File") != null)
            {
                return new ImportedDoubleValueArray((string)element.Attribute("File"), (string)element.Attribute("Group"), (string)element.Attribute("ChannelName"),
                    (ulong)element.Attribute("Count"), (ulong)element.Attribute("Start")) { Scale = double.Parse((string)element.Attribute("Scale"), Inv) };
            }
            var items = text.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            switch (Enum.Parse<DataType>((string)element.Attribute("ChildType")))
            {
                case DataType.Boolean:
                    return new BooleanValueArray(items.Select(bool.Parse));
                case DataType.I32:
                    return new I32ValueArray(items.Select(item => int.Parse(item, Inv)));
                case DataType.I64:
                    return new I64ValueArray(items.Select(item => long.Parse(item, Inv)));
                case DataType.U32:
                    return new U32ValueArray(items.Select(item => uint.Parse(item, Inv)));
                case DataType.U64:
                    return new U64ValueArray(items.Select(item => ulong.Parse(item, Inv)));
                default:
                    return new DoubleValueArray(items.Select(item => double.Parse(item, Inv)));
            }
        }

        private static ScalarDataValue Scalar(DataType type, string text)
        {
            switch (type)
            {
                case DataType.Boolean:
                    return new BooleanValue(bool.Parse(text));
                case DataType.I32:
                    return new I32Value(int.Parse(text, Inv));
                case DataType.I64:
                    return new I64Value(long.Parse(text, Inv));
                case DataType.U32:
                    return new U32Value(uint.Parse(text, Inv));
                case DataType.U64:
                    return new U64Value(ulong.Parse(text, Inv));
                default:
                    return new DoubleValue(double.Parse(text, Inv));
            }
        }

        private static XElement[] Statements(Block block)
        {
            return block.Statements.Select(Statement).ToArray();
        }

        private static XElement Statement(Statement statement)
        {
            switch (statement)
            {
                case Expression expression:
                    return new XElement("Expression", expression.ExpressionString);
                case IfElse ifElse:
                    return new XElement("If", new XAttribute("Test", ifElse.TestExpression),
                        new XElement("Then", Statements(ifElse.IfTrue)), new XElement("Else", Statements(ifElse.IfFalse)));
                case WhileLoop loop:
                    return new XElement("While", new XAttribute("Test", loop.TestExpression), new XAttribute("AutoYield", loop.AutoYield), Statements(loop.Body));
                default:
                    return new XElement("Yield");
            }
        }

        private static void ReadStatements(XElement parent, Block block)
        {
            foreach (var element in parent.Elements())
            {
                block.AddStatement(ReadStatement(element));
            }
        }

        private static Statement ReadStatement(XElement element)
        {
            bool autoYield = (bool?)element.Attribute("AutoYield") ?? true;
            switch (element.Name.LocalName)
            {
                case "Expression":
                    return new Expression(element.Value);
                case "If":
                    var ifElse = new IfElse((string)element.Attribute("Test"));
                    ReadStatements(element.Element("Then") ?? new XElement("Then"), ifElse.IfTrue);
                    ReadStatements(element.Element("Else") ?? new XElement("Else"), ifElse.IfFalse);
                    return ifElse;
                case "While":
                    var whileLoop = new WhileLoop((string)element.Attribute("Test"), autoYield);
                    ReadStatements(element, whileLoop.Body);
                    return whileLoop;
                case "Yield":
                    return new Yield();
                default:
                    throw new FormatException("Unknown sequence statement <" + element.Name.LocalName + ">.");
            }
        }
    }
}
