namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.IO
{
    using System.CodeDom.Compiler;
    using System.Xml.Serialization;


    /// <remarks/>
    [GeneratedCodeAttribute("xsd", "2.0.50727.1432")]
    [System.SerializableAttribute()]
    [System.Xml.Serialization.XmlTypeAttribute("LoadType", Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
    public enum LoadTypeEnum
    {
        /// <remarks/>
        WITH_LOAD,

        /// <remarks/>
        WITHOUT_LOAD,
    }
}
