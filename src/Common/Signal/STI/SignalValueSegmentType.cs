[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class SignalValueSegmentType
{
    private string commentField;
    private SignalValuesType signalValuesField;
    private InterpolationType interpolationField;
    private CustomPropertiesType customPropertiesField;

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

    public SignalValuesType SignalValues
    {
        get
        {
            return signalValuesField;
        }
        set
        {
            signalValuesField = value;
        }
    }

    public InterpolationType Interpolation
    {
        get
        {
            return interpolationField;
        }
        set
        {
            interpolationField = value;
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

}
