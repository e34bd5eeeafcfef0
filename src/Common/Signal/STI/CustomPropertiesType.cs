[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class CustomPropertiesType
{
    private KeyValuePairType[] entryField;

    [System.Xml.Serialization.XmlElementAttribute("Entry")]
    public KeyValuePairType[] Entry
    {
        get
        {
            return entryField;
        }
        set
        {
            entryField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class KeyValuePairType
{
    private string keyField;
    private string valueField;

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string key
    {
        get
        {
            return keyField;
        }
        set
        {
            keyField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string value
    {
        get
        {
            return valueField;
        }
        set
        {
            valueField = value;
        }
    }
}
