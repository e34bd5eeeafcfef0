using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Schema;
using System.Xml.Serialization;
using ASAM.XIL.Implementation.VeriStand.TestBench.Properties;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.EESPort.IO
{
   internal class EESSerializer
   {
      private const string TargetNamespaceASAM2 = "http://www.asam.net/XILAPI/EESConfiguration/2.0";

      private static XmlSerializer serializer = new XmlSerializer(typeof(ErrorConfigurationType));
      private static XmlSchemaSet schemas = null;

      public static XmlSchemaSet SchemaSet
      {
         get
         {
            var schema = Resources.EESErrorConfiguration;
            schemas = new XmlSchemaSet();
            using (var reader = new StringReader(schema))
            {
               schemas.Add(TargetNamespaceASAM2, XmlReader.Create(reader));
            }

            return schemas;
         }
      }

      internal static ErrorConfigurationType Deserialize(string fileName)
      {
         var readerSettings = new XmlReaderSettings();
         readerSettings.ValidationFlags |= XmlSchemaValidationFlags.ReportValidationWarnings;
         readerSettings.ValidationFlags |= XmlSchemaValidationFlags.ProcessIdentityConstraints;
         readerSettings.ValidationEventHandler += ValidationCallBack;
         readerSettings.ValidationType = ValidationType.Schema;
         readerSettings.Schemas.Add(SchemaSet);
         readerSettings.CloseInput = true;
         readerSettings.CheckCharacters = true;

         ErrorConfigurationType config;
         using (var stream = new StreamReader(fileName, Encoding.UTF8))
         using (var reader = XmlReader.Create(stream, readerSettings))
         {
            config = (ErrorConfigurationType)serializer.Deserialize(reader);
            reader.Close();
         }

         return config;
      }

      internal static void Serialize(ErrorConfigurationType errorConfigurationType, string fileName)
      {
         //serialize the configuration to string first. This enables us to verify it before saving it to disk.
         var eesDocumentInString = SerializeToString(errorConfigurationType);

         //validate against schema here
         string errorMessage = string.Empty;
         if (!ValidateInMemory(eesDocumentInString, ref errorMessage))
         {
            throw new Exception(errorMessage);
         }

         try
         {
            File.WriteAllText(fileName, eesDocumentInString);
         }
         catch (Exception exc)
         {
            throw new Exception(exc.Message);
         }
      }

      private static bool ValidateInMemory(string sxml, ref string errorMessage)
      {
         XmlDocument document = new XmlDocument();
         document.Schemas.Add(SchemaSet);
         try
         {
            document.LoadXml(sxml);
         }
         catch (XmlException xmlExc)
         {
            errorMessage = xmlExc.Message;
            return false;
         }

         try
         {
            document.Validate(null);
            return true;
         }
         catch (XmlSchemaValidationException schemaExc)
         {
            errorMessage = schemaExc.ToString();
         }
         catch (Exception exc)
         {
            Console.Write(exc.Message);
            errorMessage = exc.Message;
         }

         return false;
      }

      private static string SerializeToString(ErrorConfigurationType errorConfigurationType)
      {
         if (errorConfigurationType == null)
         {
            return null;
         }

         XmlWriterSettings writerSettings = new XmlWriterSettings();
         writerSettings.Encoding = new UTF8Encoding(false, true);
         writerSettings.Indent = true;
         writerSettings.IndentChars = "    ";
         writerSettings.OmitXmlDeclaration = false;

         using (var memoryStream = new MemoryStream())
         {
            using (XmlWriter writer = XmlWriter.Create(memoryStream, writerSettings))
            {
               serializer.Serialize(writer, errorConfigurationType);
            }

            return Encoding.UTF8.GetString(memoryStream.ToArray());
         }
      }

      private static void ValidationCallBack(object sender, ValidationEventArgs args)
      {
         throw new XmlSchemaException("Parsing error at:" + sender + " " + args.Message);
      }
   }

   [GeneratedCode("xsd", "2.0.50727.1432")]
   [SerializableAttribute]
   [DebuggerStepThroughAttribute()]
   [DesignerCategoryAttribute("code")]
   [XmlTypeAttribute(AnonymousType = true, Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
   [XmlRootAttribute("ErrorConfiguration", Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0", IsNullable = false)]
   public class ErrorConfigurationType
   {

      private string nameField;

      private System.Collections.Generic.List<ErrorSetType> errorSetField = new System.Collections.Generic.List<ErrorSetType>();

      public ErrorConfigurationType()
      {
      }

      public ErrorConfigurationType(string name)
      {
         Name = name;
      }

      [XmlElementAttribute("ErrorSet")]
      public System.Collections.Generic.List<ErrorSetType> ErrorSet
      {
         get
         {
            return this.errorSetField;
         }
         set
         {
            this.errorSetField = value;
         }
      }

      [XmlAttributeAttribute("name")]
      public string Name
      {
         get
         {
            return this.nameField;
         }
         set
         {
            this.nameField = value;
         }
      }
   }

   [GeneratedCode("xsd", "2.0.50727.1432")]
   [SerializableAttribute]
   [DebuggerStepThroughAttribute()]
   [DesignerCategoryAttribute("code")]
   [XmlTypeAttribute(Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
   public class ErrorSetType
   {

      private string nameField;

      private TriggerTypeEnum triggerTypeField;

      private System.Collections.Generic.List<BaseErrorType> itemsField = new System.Collections.Generic.List<BaseErrorType>();

      public ErrorSetType()
      {
      }

      public ErrorSetType(string name, TriggerTypeEnum triggerType)
      {
         Name = name;
         TriggerType = triggerType;
      }

      [XmlElementAttribute("DynamicError", typeof(DynamicErrorType))]
      [XmlElementAttribute("DynamicResistorError", typeof(DynamicResistorErrorType))]
      [XmlElementAttribute("LooseContactError", typeof(LooseContactErrorType))]
      [XmlElementAttribute("LooseContactResistorError", typeof(LooseContactResistorErrorType))]
      [XmlElementAttribute("ResistorError", typeof(ResistorErrorType))]
      [XmlElementAttribute("SimpleError", typeof(SimpleErrorType))]
      public System.Collections.Generic.List<BaseErrorType> Items
      {
         get
         {
            return this.itemsField;
         }
         set
         {
            this.itemsField = value;
         }
      }

      [XmlAttributeAttribute("name")]
      public string Name
      {
         get
         {
            return this.nameField;
         }
         set
         {
            this.nameField = value;
         }
      }

      [XmlAttributeAttribute("triggerType")]
      public TriggerTypeEnum TriggerType
      {
         get
         {
            return this.triggerTypeField;
         }
         set
         {
            this.triggerTypeField = value;
         }
      }
   }

   [GeneratedCode("xsd", "2.0.50727.1432")]
   [SerializableAttribute]
   [XmlIncludeAttribute(typeof(DynamicErrorType))]
   [XmlIncludeAttribute(typeof(LooseContactErrorType))]
   [XmlIncludeAttribute(typeof(LooseContactResistorErrorType))]
   [XmlIncludeAttribute(typeof(DynamicResistorErrorType))]
   [XmlIncludeAttribute(typeof(ResistorErrorType))]
   [XmlIncludeAttribute(typeof(SimpleErrorType))]
   [DebuggerStepThroughAttribute()]
   [DesignerCategoryAttribute("code")]
   [XmlTypeAttribute(Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
   public class BaseErrorType
   {

      private System.Collections.Generic.List<SignalType> signalField;

      private ErrorCategoryTypeEnum errorCategoryField;

      private string potentialTypeField;

      private string interruptPositionField;

      public BaseErrorType()
      {
         Signal = new System.Collections.Generic.List<SignalType>();
         potentialTypeField = "0";
         interruptPositionField = string.Empty;
      }

      [XmlElementAttribute("Signal")]
      public System.Collections.Generic.List<SignalType> Signal
      {
         get
         {
            return this.signalField;
         }
         set
         {
            this.signalField = value;
         }
      }

      [XmlAttributeAttribute("errorCategory")]
      public ErrorCategoryTypeEnum ErrorCategory
      {
         get
         {
            return this.errorCategoryField;
         }
         set
         {
            this.errorCategoryField = value;
         }
      }

      [XmlAttributeAttribute("potentialType", DataType = "integer")]
      [DefaultValue("0")]
      public string PotentialType
      {
         get
         {
            return this.potentialTypeField;
         }
         set
         {
            this.potentialTypeField = value;
         }
      }

      [XmlAttributeAttribute("interruptPosition")]
      [DefaultValue("")]
      public string InterruptPosition
      {
         get
         {
            return this.interruptPositionField;
         }
         set
         {
            this.interruptPositionField = value;
         }
      }
   }

   [GeneratedCode("xsd", "2.0.50727.1432")]
   [SerializableAttribute]
   [DebuggerStepThroughAttribute()]
   [DesignerCategoryAttribute("code")]
   [XmlTypeAttribute(Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
   public class SimpleErrorType : BaseErrorType
   {
   }

   [GeneratedCode("xsd", "2.0.50727.1432")]
   [SerializableAttribute]
   [DebuggerStepThroughAttribute()]
   [DesignerCategoryAttribute("code")]
   [XmlTypeAttribute(Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
   public class ResistorErrorType : BaseErrorType
   {

      private double resistorField;

      [XmlAttributeAttribute("resistor")]
      public double Resistor
      {
         get
         {
            return this.resistorField;
         }
         set
         {
            this.resistorField = value;
         }
      }
   }

   [GeneratedCode("xsd", "2.0.50727.1432")]
   [SerializableAttribute]
   [XmlIncludeAttribute(typeof(LooseContactErrorType))]
   [XmlIncludeAttribute(typeof(LooseContactResistorErrorType))]
   [XmlIncludeAttribute(typeof(DynamicResistorErrorType))]
   [DebuggerStepThroughAttribute()]
   [DesignerCategoryAttribute("code")]
   [XmlTypeAttribute(Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
   public class DynamicErrorType : BaseErrorType
   {

      private string durationField;

      [XmlAttributeAttribute("duration", DataType = "integer")]
      public string Duration
      {
         get
         {
            return this.durationField;
         }
         set
         {
            this.durationField = value;
         }
      }
   }

   [GeneratedCode("xsd", "2.0.50727.1432")]
   [SerializableAttribute]
   [DebuggerStepThroughAttribute()]
   [DesignerCategoryAttribute("code")]
   [XmlTypeAttribute(Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
   public class DynamicResistorErrorType : DynamicErrorType
   {

      private double resistorField;

      [XmlAttributeAttribute("resistor")]
      public double Resistor
      {
         get
         {
            return this.resistorField;
         }
         set
         {
            this.resistorField = value;
         }
      }
   }

   [GeneratedCode("xsd", "2.0.50727.1432")]
   [SerializableAttribute]
   [DebuggerStepThroughAttribute()]
   [XmlIncludeAttribute(typeof(LooseContactResistorErrorType))]
   [DesignerCategoryAttribute("code")]
   [XmlTypeAttribute(Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
   public class LooseContactErrorType : DynamicErrorType
   {

      private double dutyCycleField;

      private double frequencyField;

      [XmlAttributeAttribute("dutyCycle")]
      public double DutyCycle
      {
         get
         {
            return this.dutyCycleField;
         }
         set
         {
            this.dutyCycleField = value;
         }
      }

      [XmlAttributeAttribute("frequency")]
      public double Frequency
      {
         get
         {
            return this.frequencyField;
         }
         set
         {
            this.frequencyField = value;
         }
      }
   }

   [GeneratedCode("xsd", "2.0.50727.1432")]
   [SerializableAttribute]
   [DebuggerStepThroughAttribute()]
   [DesignerCategoryAttribute("code")]
   [XmlTypeAttribute(Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
   public class LooseContactResistorErrorType : LooseContactErrorType
   {

      private double resistorField;

      [XmlAttributeAttribute("resistor")]
      public double Resistor
      {
         get
         {
            return this.resistorField;
         }
         set
         {
            this.resistorField = value;
         }
      }
   }

   [GeneratedCode("xsd", "2.0.50727.1432")]
   [SerializableAttribute]
   [DebuggerStepThroughAttribute()]
   [DesignerCategoryAttribute("code")]
   [XmlTypeAttribute(Namespace = "http://www.asam.net/XILAPI/EESConfiguration/2.0")]
   public class SignalType
   {

      private string nameField;

      private LoadTypeEnum loadTypeField;

      public SignalType()
      {
         loadTypeField = LoadTypeEnum.WITHOUT_LOAD;
      }

      [XmlAttributeAttribute("name")]
      public string Name
      {
         get
         {
            return this.nameField;
         }
         set
         {
            this.nameField = value;
         }
      }

      [XmlAttributeAttribute("loadType")]
      [DefaultValue(LoadTypeEnum.WITHOUT_LOAD)]
      public LoadTypeEnum LoadType
      {
         get
         {
            return this.loadTypeField;
         }
         set
         {
            this.loadTypeField = value;
         }
      }
   }
}
