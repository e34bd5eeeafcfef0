/*
 * Holds the metadata that GatewayBindingManager builds for one channel and exposes it through the
 * XIL variable info interface. Sizes are derived from the two-entry Dim list, and the access
 * checks combine the stored flags with the port state.
 */
using System;
using System.Collections.Generic;
using ASAM.XIL.Interfaces.Testbench.Common.MetaInfo;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using ASAM.XIL.Interfaces.Testbench.MAPort;
using ASAM.XIL.Interfaces.Testbench.MAPort.Enum;

namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    /// <summary>
    /// Wrapper for the VeriStand definition of a platform variable.
    /// </summary>
    internal class MAPortVariableInfo : IMAPortVariableInfo
    {
        public MAPortVariableInfo(string name,
            string channelPath,
            bool isParameter,
            string target,
            string expression,
            bool isReadable,
            bool isWritable,
            bool canFault,
            string typeGuid,
            uint[] dim,
            DataType portDataType,
            string units)
        {
            Name = name;
            ChannelPath = channelPath;
            IsParameter = isParameter;
            Target = target;
            Expression = expression;
            Readable = isReadable;
            Writeable = isWritable;
            IsFaultable = canFault;
            TypeGuid = typeGuid;
            Dim = dim;
            DataType = portDataType;
            // Null units become an empty string here, while the parameterless constructor leaves
            // Units null.
            Units = units ?? string.Empty;
        }

        public MAPortVariableInfo()
        {
            Name = default;
            ChannelPath = default;
            IsParameter = false;
            Target = default;
            Expression = default;
            Readable = false;
            Writeable = false;
            IsFaultable = false;
            TypeGuid = default;
            Dim = default;
            DataType = default;
            Units = default;
        }

        /// <summary>
        /// Throws whenever it is read.
        /// </summary>
        public IList<string> AvailableTasks => throw new NotSupportedException();
        public string ChannelPath { get; set; }
        public DataType DataType { get; set; }
        public IList<uint> Dim { get; set; }
        public string Expression { get; set; }
        public bool IsFaultable { get; set; }
        public bool IsParameter { get; set; }
        public string Name { get; set; }
        public bool Readable { get; set; }
        public string Target { get; set; }
        public string TypeGuid { get; set; }
        public bool Writeable { get; set; }

        /// <summary>
        /// Zero for a scalar; otherwise the first dimension greater than 1, checking Dim[0] first:
        /// {1, 8} gives 8 and {3, 4} gives 3. A non-null Dim needs at least two entries.
        /// </summary>
        public ulong XSize => (Dim == null || (Dim[0] <= 1 && Dim[1] <= 1)) ? 0 : Dim[0] > 1 ? Dim[0] : Dim[1];

        /// <summary>
        /// Non-zero only when both dimensions exceed 1: {3, 4} gives 4 and {1, 8} gives 0.
        /// </summary>
        public ulong YSize => (Dim == null || Dim[0] <= 1 || Dim[1] <= 1) ? 0 : Dim[1];

        public string Units { get; set; }

        /// <summary>
        /// Any state other than disconnected allows access when the matching flag is set.
        /// </summary>
        public bool IsReadable(MAPortState state)
        {
            return (state != MAPortState.eDISCONNECTED) && Readable;
        }
        public bool IsWriteable(MAPortState state)
        {
            return (state != MAPortState.eDISCONNECTED) && Writeable;
        }
    }
}
