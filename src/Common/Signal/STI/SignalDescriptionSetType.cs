[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class SignalDescriptionSetType
{
    private string commentField;
    private SignalDescriptionType[] signalDescriptionField;
    private CustomPropertiesType customPropertiesField;
    private string nameField;

    public string Comment
    {
        get
        {
            return commentField;
        }
        set
        {
            commentField = value;
        }
    }

    [System.Xml.Serialization.XmlElementAttribute("SignalDescription")]
    public SignalDescriptionType[] SignalDescription
    {
        get
        {
            return signalDescriptionField;
        }
        set
        {
            signalDescriptionField = value;
        }
    }

    public CustomPropertiesType CustomProperties
    {
        get
        {
            return customPropertiesField;
        }
        set
        {
            customPropertiesField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name
    {
        get
        {
            return nameField;
        }
        set
        {
            nameField = value;
        }
    }
}
