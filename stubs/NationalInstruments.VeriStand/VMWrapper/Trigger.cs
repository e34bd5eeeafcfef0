// Stand-in for NI's data logging triggers: the default trigger and a formula over channels evaluated by the sequence VM.
using System.Collections.Generic;

namespace NationalInstruments.VeriStand.VMWrapper
{
    public abstract class Trigger
    {
    }

    public class DefaultTrigger : Trigger
    {
        public DefaultTrigger(bool autoStart)
        {
            AutoStart = autoStart;
        }

        public bool AutoStart { get; }
    }

    public class FormulaTrigger : Trigger
    {
        public string Formula { get; set; } = string.Empty;

        public Dictionary<string, string> VariableMappings { get; } = new Dictionary<string, string>();

        public void AddVariableMapping(string variable, string channel)
        {
            VariableMappings[variable] = channel;
        }
    }
}
