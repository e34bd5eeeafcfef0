[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class DataFileSegmentType
{
    private string channelPathField;
    private string channelSourceField;
    private string commentField;
    private string dataVectorNameField;
    private ConstSymbol durationField;
    private string fileNameField;
    private string groupNameField;
    private string groupPathField;
    private string groupSourceField;
    private InterpolationType interpolationField;
    private ConstSymbol startField;
    private WatcherType stopTriggerField;
    private string timeVectorNameField;
    private CustomPropertiesType customPropertiesField;

    public string ChannelPath
    {
        get
        {
            return channelPathField;
        }
        set
        {
            channelPathField = value;
        }
    }

    public string ChannelSource
    {
        get
        {
            return channelSourceField;
        }
        set
        {
            channelSourceField = value;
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

    public string DataVectorName
    {
        get
        {
            return dataVectorNameField;
        }
        set
        {
            dataVectorNameField = value;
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

    public string FileName
    {
        get
        {
            return fileNameField;
        }
        set
        {
            fileNameField = value;
        }
    }

    public string GroupName
    {
        get
        {
            return groupNameField;
        }
        set
        {
            groupNameField = value;
        }
    }

    public string GroupPath
    {
        get
        {
            return groupPathField;
        }
        set
        {
            groupPathField = value;
        }
    }

    public string GroupSource
    {
        get
        {
            return groupSourceField;
        }
        set
        {
            groupSourceField = value;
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

    public ConstSymbol Start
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

    public string TimeVectorName
    {
        get
        {
            return timeVectorNameField;
        }
        set
        {
            timeVectorNameField = value;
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
