// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): target scripts, their file reader and factory.
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.Script;

namespace ASAM.XIL.Interfaces.Testbench.Common.TargetScript
{
    public interface ITargetScript : IScript
    {
        IDictionary<string, string> CustomProperties { get; set; }

        void Load(ITargetScriptFileReader reader);
    }

    public interface ITargetScriptFileReader
    {
        string FileName { get; set; }

        void Load(out ITargetScript targetScript);
    }

    public interface ITargetScriptFactory
    {
        ITargetScriptFileReader CreateTargetScriptFileReaderByFileName(string fileName);
    }
}
