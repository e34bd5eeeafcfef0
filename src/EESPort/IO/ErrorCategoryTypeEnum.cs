namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.IO
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;


    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("ErrorCategoryType", Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
    public enum ErrorCategoryTypeEnum
    {
        /// <remarks/>
        PIN_2_PIN,

        /// <remarks/>
        INTERRUPT,

        /// <remarks/>
        SHORT_CIRCUIT_GROUND,

        /// <remarks/>
        SHORT_CIRCUIT_UBATT,

        /// <remarks/>
        SHORT_CIRCUIT_POTENTIAL,

        /// <remarks/>
        MULTI_PIN_2_PIN,

        /// <remarks/>
        MULTI_SHORT_CIRCUIT_GROUND,

        /// <remarks/>
        MULTI_SHORT_CIRCUIT_UBATT,

        /// <remarks/>
        MULTI_SHORT_CIRCUIT_POTENTIAL,

        /// <remarks/>
        INTERRUPT_AT_POSITION,

        /// <remarks/>
        INTERCHANGED,
    }
}
