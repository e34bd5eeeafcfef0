[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class SegmentSignalDescriptionType
{
    private object[] orderedSegments;
    private string nameField;
    private uint loopCountField;
    private bool loopCountFieldSpecified;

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
    public object[] OrderedSegments
    {
        get
        {
            return orderedSegments;
        }
        set
        {
            orderedSegments = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string name {
        get {
            return nameField;
        }
        set {
            nameField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public uint loopCount {
        get {
            return loopCountField;
        }
        set {
            loopCountField = value;
        }
    }

    [System.Xml.Serialization.XmlIgnoreAttribute()]
    public bool loopCountSpecified {
        get {
            return loopCountFieldSpecified;
        }
        set {
            loopCountFieldSpecified = value;
        }
    }
}
