namespace ASAM.XIL.Implementation.VeriStand.TestBench
{
    /// <remarks/>
    [System.SerializableAttribute()]
    public enum DataTypeType
    {

        /// <remarks/>
        int_scalar,

        /// <remarks/>
        uint_scalar,

        /// <remarks/>
        bool_scalar,

        /// <remarks/>
        float_scalar,

        /// <remarks/>
        int_vector,

        /// <remarks/>
        uint_vector,

        /// <remarks/>
        bool_vector,

        /// <remarks/>
        float_vector,

        /// <remarks/>
        int_matrix,

        /// <remarks/>
        uint_matrix,

        /// <remarks/>
        bool_matrix,

        /// <remarks/>
        float_matrix,
    }
}
