[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class LoopSegmentType
{
    private string commentField;
    private uint loopCountField;
    private LoopSegmentTypeSegments segmentsField;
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

    public uint LoopCount
    {
        get
        {
            return loopCountField;
        }
        set
        {
            loopCountField = value;
        }
    }

    public LoopSegmentTypeSegments Segments
    {
        get
        {
            return segmentsField;
        }
        set
        {
            segmentsField = value;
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

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class LoopSegmentTypeSegments
{
    private object[] itemsField;

    [System.Xml.Serialization.XmlElementAttribute("ConstSegment", typeof(ConstSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("DataFileSegment", typeof(DataFileSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("ExpSegment", typeof(ExpSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("IdleSegment", typeof(IdleSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("LoopSegment", typeof(LoopSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("NoiseSegment", typeof(NoiseSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("OperationSegment", typeof(OperationSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("PulseSegment", typeof(PulseSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("RampSegment", typeof(RampSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("RampSlopeSegment", typeof(RampSlopeSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("SawSegment", typeof(SawSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("SignalValueSegment", typeof(SignalValueSegmentType))]
    [System.Xml.Serialization.XmlElementAttribute("SineSegment", typeof(SineSegmentType))]
    public object[] Items
    {
        get
        {
            return itemsField;
        }
        set
        {
            itemsField = value;
        }
    }
}
