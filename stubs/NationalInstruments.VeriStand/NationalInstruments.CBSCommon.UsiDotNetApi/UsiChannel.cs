// Stand-in for NI's USI .NET API: a channel of a data file with its name, type, unit and data.
using System;
using NI.USI;

namespace NationalInstruments.CBSCommon.UsiDotNetApi
{
    public class UsiChannel
    {
        public UsiChannel(string name, tUsiType dataType, string unit)
        {
            Name = name;
            UsiDataType = dataType;
            UnitString = unit;
        }

        public string Name { get; }

        public tUsiType UsiDataType { get; }

        public string UnitString { get; }

        public ulong DataCount => throw new NotImplementedException();

        public double[] GetDataAsDouble(ulong startIndex, ulong count)
        {
            throw new NotImplementedException();
        }

        public T[] GetData<T>(ulong startIndex, ulong count)
        {
            throw new NotImplementedException();
        }

        public void AppendDoubleData(double[] data)
        {
            throw new NotImplementedException();
        }
    }
}
