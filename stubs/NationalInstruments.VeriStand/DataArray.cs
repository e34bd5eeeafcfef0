// Stand-in for NI VeriStand's DataArray: doubles with dimensions (none: scalar, [n]: vector, [rows, cols]: matrix).
using System;
using System.Linq;

namespace NationalInstruments.VeriStand
{
    public class DataArray
    {
        public double[] Value { get; private set; } = new double[1];

        public uint[] Dim { get; set; } = new uint[0];

        public void FromDouble(double value)
        {
            Value = new[] { value };
            Dim = new uint[0];
        }

        public void FromVector(double[] values)
        {
            Value = (double[])values.Clone();
            Dim = new[] { (uint)values.Length };
        }

        public void FromMatrix(double[,] values)
        {
            Value = values.Cast<double>().ToArray();
            Dim = new[] { (uint)values.GetLength(0), (uint)values.GetLength(1) };
        }

        public bool IsScalar()
        {
            return Dim.Length == 0;
        }

        public bool IsVector()
        {
            return Dim.Length == 1;
        }

        public bool IsMatrix()
        {
            return Dim.Length == 2;
        }

        public double ToDouble()
        {
            return Value[0];
        }

        public double[] ToVector()
        {
            return (double[])Value.Clone();
        }

        public double[,] ToMatrix()
        {
            var matrix = new double[Dim[0], Dim[1]];
            Buffer.BlockCopy(Value, 0, matrix, 0, Value.Length * sizeof(double));
            return matrix;
        }

        public override bool Equals(object obj)
        {
            return obj is DataArray other && Dim.SequenceEqual(other.Dim) && Value.SequenceEqual(other.Value);
        }

        public override int GetHashCode()
        {
            return Value.Aggregate(Dim.Length, (hash, value) => hash * 31 + value.GetHashCode());
        }

        public static bool operator ==(DataArray left, DataArray right)
        {
            return left is null ? right is null : left.Equals(right);
        }

        public static bool operator !=(DataArray left, DataArray right)
        {
            return !(left == right);
        }
    }
}
