[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class MappingType
{
    private LinkType[] linkField;

    [System.Xml.Serialization.XmlElementAttribute("Link")]
    public LinkType[] Link
    {
        get
        {
            return linkField;
        }
        set
        {
            linkField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class LinkType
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
