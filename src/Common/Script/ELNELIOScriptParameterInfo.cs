/*
 * Carries one script parameter's metadata: data type, parameter kind, name, description and X and
 * Y sizes. The values are fixed at construction and read through the script parameter interface.
 */
using ASAM.XIL.Interfaces.Testbench.Common.Script;
using ASAM.XIL.Interfaces.Testbench.Common.Script.Enum;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Script
{
    internal class ELNELIOScriptParameterInfo : IScriptParameterInfo
    {
        /// <summary>
        /// sizeX and sizeY become XSize and YSize in that order. Like the other arguments they are
        /// stored unchecked, so zero or null values are kept as given.
        /// </summary>
        public ELNELIOScriptParameterInfo(DataType dataType, ScriptParameterType scriptParameterType, string name, string description, ulong sizeX, ulong sizeY)
        {
            DataType        = dataType;
            Type            = scriptParameterType;
            Name            = name;
            Description     = description;
            XSize           = sizeX;
            YSize           = sizeY;
        }

        public DataType     DataType        { get; }
        public ScriptParameterType Type            { get; }
        public string       Name            { get; }
        public string       Description     { get; }
        public ulong        XSize           { get; }
        public ulong        YSize           { get; }
    }
}
