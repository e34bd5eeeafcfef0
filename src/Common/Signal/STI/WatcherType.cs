[System.Xml.Serialization.XmlIncludeAttribute(typeof(ConditionWatcher))]
[System.Xml.Serialization.XmlIncludeAttribute(typeof(DurationWatcher))]
[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public abstract class WatcherType
{
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class ConditionWatcher : WatcherType
{
    private string conditionField;
    private double timeoutField;

    public string Condition
    {
        get
        {
            return conditionField;
        }
        set
        {
            conditionField = value;
        }
    }

    public double Timeout
    {
        get
        {
            return timeoutField;
        }
        set
        {
            timeoutField = value;
        }
    }
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class DurationWatcher : WatcherType
{
    private double durationField;

    public double Duration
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
}
