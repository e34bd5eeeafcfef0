[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class OperationSegmentType
{
    private string commentField;
    private OperationSegmentTypeOperation operationField;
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

    public OperationSegmentTypeOperation Operation
    {
        get
        {
            return operationField;
        }
        set
        {
            operationField = value;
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
public class OperationSegmentTypeOperation
{
    private OperationSegmentTypeOperationSegment leftSegmentField;
    private OperationSegmentTypeOperationSegment rightSegmentField;
    private OperationEnumType valueField;

    public OperationSegmentTypeOperationSegment LeftSegment
    {
        get
        {
            return leftSegmentField;
        }
        set
        {
            leftSegmentField = value;
        }
    }

    public OperationSegmentTypeOperationSegment RightSegment
    {
        get
        {
            return rightSegmentField;
        }
        set
        {
            rightSegmentField = value;
        }
    }

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public OperationEnumType value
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
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class OperationSegmentTypeOperationSegment
{
    private object itemField;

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
    public object Item
    {
        get
        {
            return itemField;
        }
        set
        {
            itemField = value;
        }
    }
}
