[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Xml.Serialization.XmlTypeAttribute(Namespace="http://www.asam.net/XIL/Signal/2.0")]
public enum InterpolationEnumType
{        
    /// <remarks/>
    eForward,
    
    /// <remarks/>
    eBackward,
    
    /// <remarks/>
    eLinear,
}
