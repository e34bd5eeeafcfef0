// Stand-in for NI VeriStand's data resources: a value or a system definition channel.
namespace NationalInstruments.VeriStand.Data
{
    public abstract class DataResource
    {
    }

    public abstract class DataValue : DataResource
    {
        protected DataValue(DataType type)
        {
            Type = type;
        }

        public DataType Type { get; }
    }

    public class SystemDefinitionChannelResource : DataResource
    {
        public SystemDefinitionChannelResource(string channel)
        {
            Channel = channel;
        }

        public string Channel { get; }
    }
}
