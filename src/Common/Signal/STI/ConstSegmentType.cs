[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class ConstSegmentType
{
    private string commentField;
    private ConstSymbol durationField;
    private WatcherType stopTriggerField;
    private SymbolType valueField;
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

    public ConstSymbol Duration
    {
        get
        {
            return durationField;
        }
        set
        {
            durationField = value;
        }
    }

    public WatcherType StopTrigger
    {
        get
        {
            return stopTriggerField;
        }
        set
        {
            stopTriggerField = value;
        }
    }

    public SymbolType Value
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
