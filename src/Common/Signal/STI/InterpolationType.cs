[System.CodeDom.Compiler.GeneratedCodeAttribute("xsd", "4.0.30319.1")]
[System.SerializableAttribute()]
[System.Diagnostics.DebuggerStepThroughAttribute()]
[System.ComponentModel.DesignerCategoryAttribute("code")]
[System.Xml.Serialization.XmlTypeAttribute(Namespace = "http://www.asam.net/XIL/Signal/2.0")]
public class InterpolationType
{
    private InterpolationEnumType valueField;

    [System.Xml.Serialization.XmlAttributeAttribute()]
    public InterpolationEnumType value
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
