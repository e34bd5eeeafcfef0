[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class PulseSegmentType
{
    private SymbolType amplitudeField;
    private string commentField;
    private ConstSymbol durationField;
    private SymbolType dutyCycleField;
    private SymbolType offsetField;
    private SymbolType periodField;
    private SymbolType phaseField;
    private WatcherType stopTriggerField;
    private CustomPropertiesType customPropertiesField;

    public SymbolType Amplitude
    {
        get
        {
            return amplitudeField;
        }
        set
        {
            amplitudeField = value;
        }
    }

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

    public SymbolType DutyCycle
    {
        get
        {
            return dutyCycleField;
        }
        set
        {
            dutyCycleField = value;
        }
    }

    public SymbolType Offset
    {
        get
        {
            return offsetField;
        }
        set
        {
            offsetField = value;
        }
    }

    public SymbolType Period
    {
        get
        {
            return periodField;
        }
        set
        {
            periodField = value;
        }
    }

    public SymbolType Phase
    {
        get
        {
            return phaseField;
        }
        set
        {
            phaseField = value;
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
