[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
[System.Xml.Serialization.XmlRootAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0", IsNullable = false)]
public class SignalDescriptionFile
{
    private SignalDescriptionSetType signalDescriptionSetField;
    private MappingType assignmentsField;
    private CustomPropertiesType customPropertiesField;
    private double versionField;

    public SignalDescriptionSetType SignalDescriptionSet
    {
        get
        {
            return signalDescriptionSetField;
        }
        set
        {
            signalDescriptionSetField = value;
        }
    }

    public MappingType Assignments
    {
        get
        {
            return assignmentsField;
        }
        set
        {
            assignmentsField = value;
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
    public double version
    {
        get
        {
            return versionField;
        }
        set
        {
            versionField = value;
        }
    }
}
