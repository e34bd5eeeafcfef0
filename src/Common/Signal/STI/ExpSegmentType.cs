[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class ExpSegmentType
{
    private string commentField;
    private ConstSymbol durationField;
    private SymbolType startField;
    private SymbolType stopField;
    private WatcherType stopTriggerField;
    private SymbolType tauField;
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

    public SymbolType Start
    {
        get
        {
            return startField;
        }
        set
        {
            startField = value;
        }
    }

    public SymbolType Stop
    {
        get
        {
            return stopField;
        }
        set
        {
            stopField = value;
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

    public SymbolType Tau
    {
        get
        {
            return tauField;
        }
        set
        {
            tauField = value;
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
