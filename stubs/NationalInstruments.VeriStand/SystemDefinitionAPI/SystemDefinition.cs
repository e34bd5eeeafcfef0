// Stand-in for NI VeriStand's system definition API: reads a system definition file (*.nivssdf) into its node tree.
// Format: <SystemDefinition> holds <Targets> and <Section Name> elements; <Targets> holds
// <Target Name Rate Decimation="1" DataRate="Rate">; targets, sections and channels hold nested <Section Name>,
// <Channel Name Type BitFields Rows="1" Columns="1" Units Default>, <Parameter Name Expression BitFields Rows Columns Units Default>
// and <Alias Name Channel="linked channel path">. BitFields: readable 1, writable 2, faultable 4. Default: the values,
// space separated, row by row (zeros when absent). A node's path is its ancestors' names and its own joined by '/',
// e.g. Targets/Controller/Models/Engine/Command.
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using NationalInstruments.VeriStand.SystemStorage;

namespace NationalInstruments.VeriStand.SystemDefinitionAPI
{
    public class SystemDefinition
    {
        internal const string ModelParameterTypeGuid = "03D3B9A5-1485-13A6-56C6D6209A7E7998";
        internal const string AliasTypeGuid = "2c11e122-dad9-44da-989c-a66ff203fa31";

        public SystemDefinition(string filePath)
        {
            Root = new Root { Name = string.Empty, NodePath = string.Empty, BaseNodeType = new BaseNodeType { Name = string.Empty, NodePath = string.Empty } };
            ReadChildren(XDocument.Load(filePath).Root, Root);
            foreach (Alias alias in Root.Descendants().OfType<Alias>())
            {
                alias.LinkedChannel = Root.NodesByPath[alias.LinkedChannel.NodePath];
            }
        }

        public Root Root { get; }

        private void ReadChildren(XElement element, BaseNode parent)
        {
            foreach (XElement child in element.Elements())
            {
                BaseNode node = ReadNode(child);
                node.Name = (string)child.Attribute("Name") ?? child.Name.LocalName;
                node.NodePath = parent == Root ? node.Name : parent.NodePath + "/" + node.Name;
                node.BaseNodeType.Name = node.Name;
                node.BaseNodeType.NodePath = node.NodePath;
                node.BaseNodeType.Parent = parent.BaseNodeType;
                parent.Children.Add(node);
                Root.NodesByPath.Add(node.NodePath, node);
                ReadChildren(child, node);
            }
        }

        private static BaseNode ReadNode(XElement element)
        {
            switch (element.Name.LocalName)
            {
                case "Targets":
                    return new Targets { BaseNodeType = new BaseNodeType() };
                case "Target":
                    double rate = (double)element.Attribute("Rate");
                    return new Target
                    {
                        TargetRate = rate,
                        DataProcessingLoopDecimation = (uint?)element.Attribute("Decimation") ?? 1,
                        DataRate = (double?)element.Attribute("DataRate") ?? rate,
                        BaseNodeType = new TargetType()
                    };
                case "Section":
                    return new BaseNode { BaseNodeType = new BaseNodeType() };
                case "Channel":
                    return new BaseNode { BaseNodeType = ReadChannelType(element, (string)element.Attribute("Type") ?? string.Empty) };
                case "Parameter":
                    return new ModelParameter { Expression = (string)element.Attribute("Expression"), BaseNodeType = ReadChannelType(element, ModelParameterTypeGuid) };
                case "Alias":
                    return new Alias
                    {
                        LinkedChannel = new BaseNode { NodePath = (string)element.Attribute("Channel") },
                        BaseNodeType = new BaseNodeType { TypeGuid = AliasTypeGuid }
                    };
                default:
                    throw new System.FormatException($"Unknown system definition element '{element.Name}'.");
            }
        }

        private static ChannelType ReadChannelType(XElement element, string typeGuid)
        {
            var channelType = new ChannelType
            {
                TypeGuid = typeGuid,
                BitFields = (uint?)element.Attribute("BitFields") ?? 0,
                RowDim = (int?)element.Attribute("Rows") ?? 1,
                ColDim = (int?)element.Attribute("Columns") ?? 1,
                Units = (string)element.Attribute("Units") ?? string.Empty
            };
            string defaultValue = (string)element.Attribute("Default");
            channelType.DefaultValue = defaultValue == null
                ? new double[channelType.RowDim * channelType.ColDim]
                : defaultValue.Split(' ', System.StringSplitOptions.RemoveEmptyEntries).Select(value => double.Parse(value, CultureInfo.InvariantCulture)).ToArray();
            return channelType;
        }
    }
}
