/*
 * Converts between the XIL value containers (scalars, vectors and matrices of bool, int, uint and
 * float) and the VeriStand-side types: DataArray, DataValue, DataResource and the declared type of
 * a sequence parameter. The public typed wrappers all forward to four private dynamic helpers.
 * Those helpers read Value, Count, RowCount, ColumnCount or GetValueByIndex at run time and widen
 * every element to double. The reverse path rebuilds a typed container from a DataArray, narrowing
 * each double according to the requested DataType. The VeriStand mappings fold I32/I64 into Int
 * and U32/U64 into Uint, and a default DataResource picks the width when converting back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ASAM.XIL.Implementation.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer;
using ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum;
using NationalInstruments.VeriStand;
using NationalInstruments.VeriStand.Data;
using NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi;
using DataType = ASAM.XIL.Interfaces.Testbench.Common.ValueContainer.Enum.DataType;
using BooleanValue = ASAM.XIL.Implementation.Testbench.Common.ValueContainer.BooleanValue;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Tools
{
    /// <summary>
    /// Stateless static class; every method is independent and can be called in any order. The
    /// extension methods below run on DataValue, IBaseValue and AbstractDeclaration.
    /// </summary>
    static class DataTypeConvertor
    {
        #region IB*

        #region IB* --> Double

        public static void IBooleanValueToDouble(IBooleanValue boolVal, out double d)
        {
            ScalarToDouble(boolVal, out d);
        }

        #endregion IB* --> Double

        #region IB* --> DataArray

        public static void IBooleanValueToDataArray(IBooleanValue boolVal, out DataArray dataArray)
        {
            // Result is a scalar DataArray holding the bool as 1.0 or 0.0.
            ScalarToDataArray(boolVal, out dataArray);
        }

        #endregion IB* --> DataArray

        #endregion IB*

        #region F*

        #region F* --> Double

        public static void IFloatValueToDouble(IFloatValue floatVal, out double d)
        {
            // Same conversion as the other scalar wrappers; only the static parameter type
            // differs.
            ScalarToDouble(floatVal, out d);
        }

        #endregion F* --> Double

        #region F* --> DataArray

        public static void IFloatValueToDataArray(IFloatValue floatVal, out DataArray dataArray)
        {
            ScalarToDataArray(floatVal, out dataArray);
        }

        #endregion F* --> DataArray

        #endregion F*

        #region I*

        #region I* --> Double

        public static void IIntValueToDouble(IIntValue intVal, out double d)
        {
            // A long is widened to double, so magnitudes above 2^53 can lose their lowest digits.
            ScalarToDouble(intVal, out d);
        }

        #endregion I* --> Double

        #region I* --> DataArray

        public static void IIntValueToDataArray(IIntValue intVal, out DataArray dataArray)
        {
            ScalarToDataArray(intVal, out dataArray);
        }

        #endregion I* --> DataArray

        #endregion I*

        #region UI*

        #region UI* --> Double

        public static void IUintValueToDouble(IUintValue uintVal, out double d)
        {
            // A ulong is widened to double, with the same precision limit above 2^53.
            ScalarToDouble(uintVal, out d);
        }

        #endregion UI* --> Double

        #region UI* --> DataArray

        public static void IUintValueToDataArray(IUintValue uintVal, out DataArray dataArray)
        {
            ScalarToDataArray(uintVal, out dataArray);
        }

        #endregion UI* --> DataArray

        #endregion UI*

        #region BV*

        #region BV* --> Double

        public static void IBooleanVectorToDoubles(IBooleanVectorValue boolVectorVal, out double[] d)
        {
            // Delegates to VectorToDoubles, which sizes the output from Count and fills it from
            // Value.
            VectorToDoubles(boolVectorVal, out d);
        }

        #endregion BV* --> Double

        #region BV* --> DataArray

        public static void IBooleanVectorToDataArray(IBooleanVectorValue boolVectorVal, out DataArray dataArray)
        {
            // The vector becomes a one-dimensional DataArray of doubles, e.g. {true, false}
            // becomes {1.0, 0.0}.
            VectorToDataArray(boolVectorVal, out dataArray);
        }

        #endregion BV* --> DataArray

        #endregion BV*

        #region FV*

        #region FV* --> Double

        public static void IFloatVectorToDoubles(IFloatVectorValue floatVectorVal, out double[] d)
        {
            VectorToDoubles(floatVectorVal, out d);
        }

        #endregion FV* --> Double

        #region FV* --> DataArray

        public static void IFloatVectorToDataArray(IFloatVectorValue floatVectorVal, out DataArray dataArray)
        {
            VectorToDataArray(floatVectorVal, out dataArray);
        }

        #endregion FV* --> DataArray

        #endregion FV*

        #region IV*

        #region IV* --> Double

        public static void IIntVectorToDoubles(IIntVectorValue intVectorVal, out double[] d)
        {
            VectorToDoubles(intVectorVal, out d);
        }

        #endregion IV* --> Double

        #region IV* --> DataArray

        public static void IIntVectorToDataArray(IIntVectorValue intVectorVal, out DataArray dataArray)
        {
            VectorToDataArray(intVectorVal, out dataArray);
        }

        #endregion IV* --> DataArray

        #endregion IV*

        #region UIV*

        #region UIV* --> Double

        public static void IUintVectorToDoubles(IUintVectorValue uintVectorVal, out double[] d)
        {
            VectorToDoubles(uintVectorVal, out d);
        }

        #endregion UIV* --> Double

        #region UIV* --> DataArray

        public static void IUintVectorToDataArray(IUintVectorValue uintVectorVal, out DataArray dataArray)
        {
            VectorToDataArray(uintVectorVal, out dataArray);
        }

        #endregion UIV* --> DataArray

        #endregion UIV*
 
        #region BM*

        #region BM* --> Double

        /// <summary>
        /// Output is a rows-by-columns double array built element by element in MatrixToDoubles.
        /// </summary>
        public static void IBooleanMatrixToDoubles(IBooleanMatrixValue boolMatrixVal, out double[,] d)
        {
            MatrixToDoubles(boolMatrixVal, out d);
        }

        #endregion BM* --> Double

        #region BM* --> DataArray

        /// <summary>
        /// Delegates to MatrixToDataArray, which builds the same double grid as MatrixToDoubles and
        /// wraps it with FromMatrix.
        /// </summary>
        public static void IBooleanMatrixToDataArray(IBooleanMatrixValue boolMatrixVal, out DataArray dataArray)
        {
            MatrixToDataArray(boolMatrixVal, out dataArray);
        }

        #endregion BM* --> DataArray

        #endregion BM*

        #region FM*

        #region FM* --> Double

        public static void IFloatMatrixToDoubles(IFloatMatrixValue floatMatrixVal, out double[,] d)
        {
            MatrixToDoubles(floatMatrixVal, out d);
        }

        #endregion FM* --> Double

        #region FM* --> DataArray

        public static void IFloatMatrixToDataArray(IFloatMatrixValue floatMatrixVal, out DataArray dataArray)
        {
            MatrixToDataArray(floatMatrixVal, out dataArray);
        }

        #endregion FM* --> DataArray

        #endregion FM*

        #region IM*

        #region IM* --> Double

        public static void IIntMatrixToDoubles(IIntMatrixValue intMatrixVal, out double[,] d)
        {
            MatrixToDoubles(intMatrixVal, out d);
        }

        #endregion IM* --> Double

        #region IM* --> DataArray

        public static void IIntMatrixToDataArray(IIntMatrixValue intMatrixVal, out DataArray dataArray)
        {
            MatrixToDataArray(intMatrixVal, out dataArray);
        }

        #endregion IM* --> DataArray

        #endregion IM*

        #region UIM*

        #region UIM* --> Double

        public static void IUintMatrixToDoubles(IUintMatrixValue uintMatrixVal, out double[,] d)
        {
            MatrixToDoubles(uintMatrixVal, out d);
        }

        #endregion UIM* --> Double

        #region UIM* --> DataArray

        public static void IUintMatrixToDataArray(IUintMatrixValue uintMatrixVal, out DataArray dataArray)
        {
            MatrixToDataArray(uintMatrixVal, out dataArray);
        }

        #endregion UIM* --> DataArray

        #endregion UIM*

        #region IBaseValue <--> DataArray

        /// <summary>
        /// Picks the scalar, vector or matrix helper from baseValue.Type. It returns false for any
        /// other type, and dataArray is then left null, so callers must check the result before
        /// using the array.
        /// </summary>
        public static bool IBaseValueToDataArray(IBaseValue baseValue, out DataArray dataArray)
        {
            var retVal = true;
            // An out parameter must be assigned on every path, including the default branch that
            // reports failure.
            dataArray = null;

            switch (baseValue.Type)
            {
                case DataType.Bool:
                case DataType.Int:
                case DataType.Uint:
                case DataType.Float:
                    ScalarToDataArray(baseValue, out dataArray);
                    break;

                case DataType.FloatVector:
                case DataType.IntVector:
                case DataType.UintVector:
                case DataType.BoolVector:
                    VectorToDataArray(baseValue, out dataArray);
                    break;

                case DataType.IntMatrix:
                case DataType.UintMatrix:
                case DataType.FloatMatrix:
                case DataType.BoolMatrix:
                    MatrixToDataArray(baseValue, out dataArray);
                    break;

                default:
                    retVal = false;
                    break;
            }
            
            return retVal;
        }
        
        /// <summary>
        /// Inverse of IBaseValueToDataArray. The shape of dataArray (scalar, vector or matrix)
        /// chooses the branch, and outputDataType only chooses the element type. A type that does
        /// not match the shape falls to the default case and yields a float container; e.g. Int
        /// with vector data gives a FloatVectorValue. If none of the three shape tests passes,
        /// baseValue stays null.
        /// </summary>
        public static void DataArrayToIBaseValue(DataArray dataArray, DataType outputDataType, out IBaseValue baseValue)
        {
            baseValue = null;
            if (dataArray.IsScalar())
            {
                switch (outputDataType)
                {
                    case DataType.Int:
                        // Casting double to long truncates toward zero, so 2.7 becomes 2 and -2.7
                        // becomes -2.
                        baseValue = new IntValue((long)dataArray.Value[0]);
                        break;
                    case DataType.Uint:
                        baseValue = new UintValue((ulong)dataArray.Value[0]);
                        break;
                    case DataType.Bool:
                        // Any non-zero element counts as true, so 0.5 gives true and only exactly
                        // 0.0 gives false.
                        baseValue = new BooleanValue(dataArray.Value[0] != 0);
                        break;
                    case DataType.Float:
                    // Float and any unmatched type share this branch, so the double is kept
                    // unchanged.
                    default:
                        baseValue = new FloatValue(dataArray.Value[0]);
                        break;
                }
                
            }
            else if (dataArray.IsVector())
            {
                switch (outputDataType)
                {
                    case DataType.IntVector:
                        // Each element is truncated toward zero into a long, e.g. {1.9, -1.9}
                        // becomes {1, -1}.
                        baseValue = new IntVectorValue(Array.ConvertAll(dataArray.ToVector(), x => (long)(x)));
                        break;

                    case DataType.UintVector:
                        baseValue = new UintVectorValue(Array.ConvertAll(dataArray.ToVector(), x => (ulong)(x)));
                        break;

                    case DataType.BoolVector:
                        // Same non-zero rule as the scalar bool case, applied to each element.
                        baseValue = new BooleanVectorValue(Array.ConvertAll(dataArray.ToVector(), x => x != 0));
                        break;

                    case DataType.FloatVector:
                    default:
                        baseValue = new FloatVectorValue(dataArray.ToVector());
                        break;
                }
            }
            else if (dataArray.IsMatrix())
            {
                // The grid is first copied into a list of rows so the typed matrix containers can
                // be built from nested lists. For example, a 2x3 matrix becomes 2 lists of 3
                // doubles each, in row order.
                var matrix = dataArray.ToMatrix();
                var rows = matrix.GetLength(0);
                var cols = matrix.GetLength(1);

                var list = new List<IList<double>>();
                for (var i = 0; i < rows; i++)
                {
                    var row = new List<double>();
                    for (var j = 0; j < cols; j++)
                    {
                        row.Add(matrix[i, j]);
                    }
                    list.Add(row);
                }

                switch (outputDataType)
                {
                    case DataType.IntMatrix:
                        // Each row is converted separately, truncating every double toward zero,
                        // and the row count and order are kept.
                        baseValue = new IntMatrixValue(list.ConvertAll<IList<long>>(x => x.Select(y => (long)y).ToList()));
                        break;

                    case DataType.UintMatrix:
                        baseValue = new UintMatrixValue(list.ConvertAll<IList<ulong>>(x => x.Select(y => (ulong)y).ToList()));
                        break;

                    case DataType.BoolMatrix:
                        // Non-zero entries become true, row by row.
                        baseValue = new BooleanMatrixValue(list.ConvertAll<IList<bool>>(x => x.Select(y => y != 0).ToList()));
                        break;

                    case DataType.FloatMatrix:
                    default:
                        // The double rows are passed on as built, with no per-element conversion.
                        baseValue = new FloatMatrixValue(list);
                        break;
                }
            }
        }

        #endregion IBaseValue <--> DataArray

        #region Helpers

        /// <summary>
        /// Flattens any of the four vector kinds into a new double array. Bools become 1.0 or 0.0
        /// and integers are widened. Any other Type throws UnexpectedErrorException, so scalars and
        /// matrices are rejected. The cast in each case relies on Type matching the runtime
        /// interface.
        /// </summary>
        public static double[] GetDoubleArrayFromVectorValue(IVectorValue vectorValue)
        {
            switch (vectorValue.Type)
            {
                case DataType.BoolVector:
                    return ((IBooleanVectorValue)vectorValue).Value.Select(x => Convert.ToDouble(x)).ToArray();
                case DataType.FloatVector:
                    return ((IFloatVectorValue)vectorValue).Value.ToArray();
                case DataType.IntVector:
                    return ((IIntVectorValue)vectorValue).Value.Select(x => Convert.ToDouble(x)).ToArray();
                case DataType.UintVector:
                    return ((IUintVectorValue)vectorValue).Value.Select(x => Convert.ToDouble(x)).ToArray();
                default:
                    throw new UnexpectedErrorException();
            }
        }

        /// <summary>
        /// Maps a VeriStand DataValue to the XIL container with the matching shape and element
        /// kind. Arrays become vectors chosen by their ChildType, 32- and 64-bit integers both
        /// widen into the 64-bit containers, and any other type throws. This mapping agrees with
        /// ScriptDataType below, so a value and its declaration resolve to the same XIL type.
        /// </summary>
        public static IBaseValue ToBaseValue(this DataValue dataValue)
        {
            IBaseValue value;
            switch (dataValue.Type)
            {
                case global::NationalInstruments.VeriStand.Data.DataType.Array:
                    // A value whose Type is Array must also be a DataValueArray instance; if the
                    // runtime object is not, the method throws instead of going on with null.
                    var dataValueArray = dataValue as DataValueArray;
                    if (dataValueArray == null)
                    {
                        throw new UnexpectedErrorException();
                    }

                    switch (dataValueArray.ChildType)
                    {
                        case global::NationalInstruments.VeriStand.Data.DataType.Boolean:
                            value = new BooleanVectorValue(
                                dataValueArray.GetValues().Select(val => val.ToBoolean()).ToArray());
                            break;
                        case global::NationalInstruments.VeriStand.Data.DataType.Double:
                            value = new FloatVectorValue(
                                dataValueArray.GetValues().Select(val => val.ToDouble()).ToArray());
                            break;
                        case global::NationalInstruments.VeriStand.Data.DataType.I32:
                        case global::NationalInstruments.VeriStand.Data.DataType.I64:
                            // I32 and I64 elements both go through ToInt64, so a 32-bit source
                            // array still produces long elements.
                            value = new IntVectorValue(
                                dataValueArray.GetValues().Select(val => val.ToInt64()).ToArray());
                            break;
                        case global::NationalInstruments.VeriStand.Data.DataType.U32:
                        case global::NationalInstruments.VeriStand.Data.DataType.U64:
                            value = new UintVectorValue(
                                dataValueArray.GetValues().Select(val => val.ToUInt64()).ToArray());
                            break;
                        default:
                            throw new UnexpectedErrorException();
                    }
                    break;
                case global::NationalInstruments.VeriStand.Data.DataType.Boolean:
                    value = new BooleanValue(((global::NationalInstruments.VeriStand.Data.BooleanValue)dataValue).Value);
                    break;
                case global::NationalInstruments.VeriStand.Data.DataType.Double:
                    value = new FloatValue(((DoubleValue)dataValue).Value);
                    break;
                case global::NationalInstruments.VeriStand.Data.DataType.I32:
                case global::NationalInstruments.VeriStand.Data.DataType.I64:
                    // Both integer widths are read through the common ScalarDataValue base, so one
                    // cast covers I32 and I64.
                    value = new IntValue(((ScalarDataValue)dataValue).ToInt64());
                    break;
                case global::NationalInstruments.VeriStand.Data.DataType.U32:
                case global::NationalInstruments.VeriStand.Data.DataType.U64:
                    value = new UintValue(((ScalarDataValue)dataValue).ToUInt64());
                    break;
                default:
                    // there are still data types to cover
                    throw new UnexpectedErrorException();
            }

            return value;
        }

        /// <summary>
        /// Builds a VeriStand DataResource from an XIL value. For Int, Uint and their vectors,
        /// defaultValue only decides the width: a 32-bit default gives a 32-bit resource, and any
        /// other default, including null, gives 64-bit. Types without a case, matrices among them,
        /// return defaultValue itself, which may be null. The casts expect the concrete container
        /// classes from this library, not only their interfaces.
        /// </summary>
        public static DataResource ToDataResource(this IBaseValue baseValue, DataResource defaultValue = null)
        {
            DataResource dataResource;
            switch (baseValue.Type)
            {
                case DataType.Bool:
                    dataResource = new global::NationalInstruments.VeriStand.Data.BooleanValue(((BooleanValue)baseValue).Value);
                    break;
                case DataType.BoolVector:
                    dataResource = new BooleanValueArray(((BooleanVectorValue)baseValue).Value);
                    break;
                case DataType.Float:
                    dataResource = new DoubleValue(((FloatValue)baseValue).Value);
                    break;
                case DataType.FloatVector:
                    dataResource = new DoubleValueArray(((FloatVectorValue)baseValue).Value);
                    break;
                case DataType.Int:
                    if (defaultValue is I32Value)
                    {
                        // Narrowing long to int drops the high bits in an unchecked context, e.g.
                        // 4294967297 becomes 1, so the value must fit in 32 bits to survive.
                        dataResource = new I32Value((int)((IntValue)baseValue).Value);
                    }
                    else
                    {
                        dataResource = new I64Value(((IntValue)baseValue).Value);
                    }
                    break;
                case DataType.IntVector:
                    if (defaultValue is I32ValueArray)
                    {
                        // Each element is narrowed the same way as the scalar I32 case, lazily as
                        // the sequence is enumerated.
                        dataResource = new I32ValueArray(((IntVectorValue)baseValue).Value.Select(x => (int)x));
                    }
                    else
                    {
                        dataResource = new I64ValueArray(((IntVectorValue)baseValue).Value);
                    }
                    break;
                case DataType.Uint:
                    if (defaultValue is U32Value)
                    {
                        // Narrowing ulong to uint in an unchecked context keeps only the low 32
                        // bits, e.g. 4294967296 becomes 0.
                        dataResource = new U32Value((uint)((UintValue)baseValue).Value);
                    }
                    else
                    {
                        dataResource = new U64Value(((UintValue)baseValue).Value);
                    }
                    break;
                case DataType.UintVector:
                    if (defaultValue is U32ValueArray)
                    {
                        dataResource = new U32ValueArray(((UintVectorValue)baseValue).Value.Select(x => (uint)x));
                    }
                    else
                    {
                        dataResource = new U64ValueArray(((UintVectorValue)baseValue).Value);
                    }
                    break;
                default:
                    // Unsupported types hand back the caller's default unchanged instead of
                    // throwing.
                    dataResource = defaultValue;
                    break;
            }

            return dataResource;
        }

        /// <summary>
        /// Gives the XIL DataType that a sequence parameter declaration maps to, using the same
        /// folding as ToBaseValue: I32/I64 map to Int and U32/U64 to Uint. For arrays, the element
        /// kind is read from the declaration's DefaultValue, so an array parameter must have a
        /// DataValueArray default or the method throws.
        /// </summary>
        public static DataType ScriptDataType(this AbstractDeclaration parameter)
        {
            DataType scriptDataType;
            switch (parameter.DataType)
            {
                case global::NationalInstruments.VeriStand.Data.DataType.Array:
                    var dataValueArray = parameter.DefaultValue as DataValueArray;
                    if (dataValueArray == null)
                    {
                        throw new UnexpectedErrorException();
                    }

                    switch (dataValueArray.ChildType)
                    {
                        case global::NationalInstruments.VeriStand.Data.DataType.Boolean:
                            scriptDataType = DataType.BoolVector;
                            break;
                        case global::NationalInstruments.VeriStand.Data.DataType.Double:
                            scriptDataType = DataType.FloatVector;
                            break;
                        case global::NationalInstruments.VeriStand.Data.DataType.I32:
                        case global::NationalInstruments.VeriStand.Data.DataType.I64:
                            scriptDataType = DataType.IntVector;
                            break;
                        case global::NationalInstruments.VeriStand.Data.DataType.U32:
                        case global::NationalInstruments.VeriStand.Data.DataType.U64:
                            scriptDataType = DataType.UintVector;
                            break;
                        default:
                            throw new UnexpectedErrorException();
                    }
                    break;
                case global::NationalInstruments.VeriStand.Data.DataType.Boolean:
                    scriptDataType = DataType.Bool;
                    break;
                case global::NationalInstruments.VeriStand.Data.DataType.Double:
                    scriptDataType = DataType.Float;
                    break;
                case global::NationalInstruments.VeriStand.Data.DataType.I32:
                case global::NationalInstruments.VeriStand.Data.DataType.I64:
                    scriptDataType = DataType.Int;
                    break;
                case global::NationalInstruments.VeriStand.Data.DataType.U32:
                case global::NationalInstruments.VeriStand.Data.DataType.U64:
                    scriptDataType = DataType.Uint;
                    break;
                default:
                    // there are still Data types to cover
                    throw new UnexpectedErrorException();
            }

            return scriptDataType;
        }

        #endregion Helpers
        #region Do Conversion

        /// <summary>
        /// scalarValue is dynamic, so the Value property is bound at run time; an argument without
        /// it fails during the call, not at compile time.
        /// </summary>
        private static void ScalarToDouble(dynamic scalarValue, out double d)
        {
            d = Convert.ToDouble(scalarValue.Value);
        }

        private static void ScalarToDataArray(dynamic scalarValue, out DataArray dataArray)
        {
            // The value is widened to double first, because FromDouble is the only way this class
            // fills a scalar DataArray.
            double val = Convert.ToDouble(scalarValue.Value);
            dataArray = new DataArray();
            dataArray.FromDouble(val);
        }

        /// <summary>
        /// The array is sized from Count and filled from Value, so the two must describe the same
        /// number of elements; more items in Value than Count would index past the end.
        /// </summary>
        private static void VectorToDoubles(dynamic vectorValue, out double[] d)
        {
            d = new double[vectorValue.Count];
            int i = 0;
            foreach (dynamic val in vectorValue.Value)
            {
                // Each element is converted on its own through dynamic dispatch, so bool, long,
                // ulong and double elements all end up as doubles.
                d[i++] = Convert.ToDouble(val);
            }
        }

        private static void VectorToDataArray(dynamic vectorValue, out DataArray dataArray)
        {
            // Builds the same double buffer as VectorToDoubles before handing it to FromVector.
            double[] val = new double[vectorValue.Count];
            int i = 0;
            foreach (dynamic value in vectorValue.Value)
            {
                val[i++] = Convert.ToDouble(value);
            }

            dataArray = new DataArray();
            dataArray.FromVector(val);
        }

        private static void MatrixToDoubles(dynamic matrixValue, out double[,] d)
        {
            // Dimensions are read as dynamic values, so the array creation and loop bounds depend
            // on RowCount and ColumnCount converting to int at run time.
            var n1 = matrixValue.RowCount;
            var n2 = matrixValue.ColumnCount;
            d = new double[n1, n2];

            for (int i = 0; i < n1; i++)
            {
                for (int j = 0; j < n2; j++)
                {
                    // GetValueByIndex is called with the column index j first and the row index i
                    // second, while the result is stored at row i, column j.
                    d[i, j] = Convert.ToDouble(matrixValue.GetValueByIndex(j, i));
                }
            }
        }

        private static void MatrixToDataArray(dynamic matrixValue, out DataArray dataArray)
        {
            var n1 = matrixValue.RowCount;
            var n2 = matrixValue.ColumnCount;
            // Fills a rows-by-columns grid the same way as MatrixToDoubles, so both matrix paths
            // produce the same layout.
            var val = new double[n1, n2];

            for (var i = 0; i < n1; i++)
            {
                for (var j = 0; j < n2; j++)
                {
                    // Uses the same column-then-row argument order as MatrixToDoubles, so both
                    // matrix conversions read elements identically.
                    val[i, j] = Convert.ToDouble(matrixValue.GetValueByIndex(j, i));
                }
            }

            dataArray = new DataArray();
            // The grid is passed to FromMatrix only after every element is filled, so the
            // DataArray never sees a partly built matrix.
            dataArray.FromMatrix(val);
        }
        #endregion Do Conversion
    }
}
