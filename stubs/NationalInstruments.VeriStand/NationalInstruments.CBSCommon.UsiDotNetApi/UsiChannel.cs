// Stand-in for NI's USI .NET API: a channel of a data file with its name, type, unit and data.
using System;
using System.Collections.Generic;
using NI.USI;

namespace NationalInstruments.CBSCommon.UsiDotNetApi
{
    public class UsiChannel
    {
        private readonly List<double> data = new List<double>();

        public UsiChannel(string name, tUsiType dataType, string unit)
        {
            Name = name;
            UsiDataType = dataType;
            UnitString = unit;
        }

        public string Name { get; }

        public tUsiType UsiDataType { get; }

        public string UnitString { get; }

        public ulong DataCount => (ulong)data.Count;

        public double[] GetDataAsDouble(ulong startIndex, ulong count)
        {
            return data.GetRange((int)startIndex, (int)count).ToArray();
        }

        public T[] GetData<T>(ulong startIndex, ulong count)
        {
            return Array.ConvertAll(GetDataAsDouble(startIndex, count), v => (T)Convert.ChangeType(v, typeof(T)));
        }

        public void AppendDoubleData(double[] data)
        {
            this.data.AddRange(data);
        }
    }
}
