// Stand-in for NI's USI .NET API: a data file of channel groups, stored in one plain XML format for every file type.
// The files are not real MDF4, TDMS or MAT files. Format ("MDF4", "TDMS" and "MatLab" alike):
//   <UsiFile type="MatLab" timestamp="seconds since 1904">
//     <Group name="...">
//       <Channel name="..." type="USI_DOUBLE" unit="...">0 0.5 1</Channel>
//     </Group>
//   </UsiFile>
// Channel values are xs:double texts separated by spaces. Changes reach the disk only on CommitTransaction.
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using NI.USI;

namespace NationalInstruments.CBSCommon.UsiDotNetApi
{
    public class UsiFile : IDisposable
    {
        private readonly string filePath;
        private readonly string fileType;
        private UsiChannelGroup[] channelGroups = new UsiChannelGroup[0];

        public UsiFile(string filePath, tUsiOpenMode openMode)
            : this(filePath, Path.GetExtension(filePath).TrimStart('.'), openMode)
        {
        }

        public UsiFile(string filePath, string fileType, tUsiOpenMode openMode)
        {
            this.filePath = filePath;
            this.fileType = fileType;
            if (openMode == tUsiOpenMode.USI_FILE_NEW_READ_WRITE)
            {
                CommitTransaction();
                return;
            }

            XElement root = XDocument.Load(filePath).Root;
            if (root.Name != "UsiFile")
            {
                throw new InvalidDataException("Not a USI data file: " + filePath);
            }

            FileTimestamp = (double?)root.Attribute("timestamp") ?? 0;
            channelGroups = root.Elements("Group").Select(ReadGroup).ToArray();
        }

        public double FileTimestamp { get; set; }

        public UsiChannelGroup[] GetChannelGroups()
        {
            return channelGroups;
        }

        public void SetChannelGroups(UsiChannelGroup[] channelGroups)
        {
            this.channelGroups = channelGroups;
        }

        public void CommitTransaction()
        {
            XElement root = new XElement("UsiFile",
                new XAttribute("type", fileType ?? string.Empty),
                new XAttribute("timestamp", FileTimestamp),
                channelGroups.Select(g => new XElement("Group",
                    new XAttribute("name", g.Name ?? string.Empty),
                    g.GetChannels().Select(c => new XElement("Channel",
                        new XAttribute("name", c.Name ?? string.Empty),
                        new XAttribute("type", c.UsiDataType),
                        new XAttribute("unit", c.UnitString ?? string.Empty),
                        string.Join(" ", c.GetDataAsDouble(0, c.DataCount).Select(XmlConvert.ToString)))))));
            new XDocument(root).Save(filePath);
        }

        public void Dispose()
        {
        }

        private static UsiChannelGroup ReadGroup(XElement group)
        {
            UsiChannelGroup channelGroup = new UsiChannelGroup((string)group.Attribute("name"));
            channelGroup.SetChannels(group.Elements("Channel").Select(c =>
            {
                UsiChannel channel = new UsiChannel((string)c.Attribute("name"), Enum.Parse<tUsiType>((string)c.Attribute("type")), (string)c.Attribute("unit"));
                channel.AppendDoubleData(c.Value.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(XmlConvert.ToDouble).ToArray());
                return channel;
            }).ToArray());
            return channelGroup;
        }
    }
}
