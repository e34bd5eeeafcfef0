// Stand-in for NI VeriStand's real-time sequence object model: parameter, local, return and channel reference declarations.
using NationalInstruments.VeriStand.Data;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi
{
    public enum EvaluationMethod
    {
        ByValue,
        ByReference
    }

    public abstract class AbstractDeclaration
    {
        protected AbstractDeclaration(string identifier, DataValue defaultValue)
        {
            Identifier = identifier;
            DefaultValue = defaultValue;
        }

        public string Identifier { get; }

        public string Description { get; set; }

        public DataValue DefaultValue { get; }

        public DataType DataType => DefaultValue == null ? DataType.AnySupportedElement : DefaultValue.Type;
    }

    public class ParameterDeclaration : AbstractDeclaration
    {
        public ParameterDeclaration(string identifier, DataValue defaultValue, EvaluationMethod evaluationMethod)
            : base(identifier, defaultValue)
        {
            EvaluationMethod = evaluationMethod;
        }

        public EvaluationMethod EvaluationMethod { get; }

        public SystemDefinitionChannelResource DefaultAssignment { get; set; }
    }

    public class LocalDeclaration : AbstractDeclaration
    {
        public LocalDeclaration(string identifier, DataValue defaultValue)
            : base(identifier, defaultValue)
        {
        }
    }

    public class ReturnDeclaration : AbstractDeclaration
    {
        public ReturnDeclaration(string identifier, DataValue defaultValue)
            : base(identifier, defaultValue)
        {
        }
    }

    public class ChannelReferenceDeclaration
    {
        public ChannelReferenceDeclaration(string identifier, SystemDefinitionChannelResource channel)
        {
            Identifier = identifier;
            Channel = channel;
        }

        public string Identifier { get; }

        public SystemDefinitionChannelResource Channel { get; }
    }
}
