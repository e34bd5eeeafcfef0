[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class OperationSignalDescriptionType
{
    private OperationSignalType operationField;

    public OperationSignalType Operation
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
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class OperationSignalType
{
    private SignalRefType leftSignalField;
    private SignalRefType rightSignalField;
    private OperationEnumType valueField;

    public SignalRefType LeftSignal
    {
        get
        {
            return leftSignalField;
        }
        set
        {
            leftSignalField = value;
        }
    }

    public SignalRefType RightSignal
    {
        get
        {
            return rightSignalField;
        }
        set
        {
            rightSignalField = value;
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
public class SignalRefType
{
    private string valueField;

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string value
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
