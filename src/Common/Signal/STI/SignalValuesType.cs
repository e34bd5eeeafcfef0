[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class SignalValuesType
{
    private string timeVectorNameField;
    private string dataVectorNameField;
    private string fileNameField;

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

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public string fileName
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
}
