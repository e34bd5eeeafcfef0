namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.IO
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;


    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("TriggerType", Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
    public enum TriggerTypeEnum
    {

        /// <remarks/>
        MANUAL,

        /// <remarks/>
        HARDWARE,

        /// <remarks/>
        SOFTWARE,
    }
}
