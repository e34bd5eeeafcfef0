[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class NoiseSegmentType
{
    private string commentField;
    private ConstSymbol durationField;
    private SymbolType meanField;
    private ConstSymbol seedField;
    private SymbolType sigmaField;
    private WatcherType stopTriggerField;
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

    public SymbolType Mean
    {
        get
        {
            return meanField;
        }
        set
        {
            meanField = value;
        }
    }

    public ConstSymbol Seed
    {
        get
        {
            return seedField;
        }
        set
        {
            seedField = value;
        }
    }

    public SymbolType Sigma
    {
        get
        {
            return sigmaField;
        }
        set
        {
            sigmaField = value;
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
