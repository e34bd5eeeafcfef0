// Stand-in for NI VeriStand's real-time sequence object model: the variables and references of a sequence.
using System.Collections.Generic;

namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi
{
    public class Variables
    {
        public Parameters Parameters { get; } = new Parameters();

        public LocalVariables LocalVariables { get; } = new LocalVariables();

        public ChannelReferences ChannelReferences { get; } = new ChannelReferences();

        // none: an untyped declaration (AnySupportedElement)
        public ReturnDeclaration ReturnType { get; set; } = new ReturnDeclaration(string.Empty, null);
    }

    public class Parameters
    {
        private readonly List<ParameterDeclaration> _variables = new List<ParameterDeclaration>();

        public ParameterDeclaration[] Variables => _variables.ToArray();

        public void AddParameter(ParameterDeclaration parameter)
        {
            _variables.Add(parameter);
        }

        public void ClearParameters()
        {
            _variables.Clear();
        }
    }

    public class LocalVariables
    {
        private readonly List<LocalDeclaration> _variables = new List<LocalDeclaration>();

        public LocalDeclaration[] Variables => _variables.ToArray();

        public void AddLocalVariable(LocalDeclaration variable)
        {
            _variables.Add(variable);
        }
    }

    public class ChannelReferences
    {
        private readonly List<ChannelReferenceDeclaration> _channels = new List<ChannelReferenceDeclaration>();

        public ChannelReferenceDeclaration[] Channels => _channels.ToArray();

        public void AddChannelReference(ChannelReferenceDeclaration channel)
        {
            _channels.Add(channel);
        }
    }

    public class References
    {
        private readonly List<Reference> _references = new List<Reference>();

        public Reference[] ReferenceList => _references.ToArray();

        public void AddReference(Reference reference)
        {
            _references.Add(reference);
        }
    }

    public class Reference
    {
        public Reference(string alias, string path)
        {
            Alias = alias;
            Path = path;
        }

        public string Alias { get; }

        public string Path { get; }
    }
}
