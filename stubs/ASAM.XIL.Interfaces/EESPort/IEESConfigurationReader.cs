// Stand-in for the ASAM XIL API (ASAM.XIL.Interfaces): readers and writers of error configurations.
namespace ASAM.XIL.Interfaces.Testbench.EESPort
{
    public interface IEESConfigurationReader
    {
        void Load(IErrorConfiguration errorConfiguration);
    }

    public interface IEESConfigurationWriter
    {
        void Save(IErrorConfiguration errorConfiguration);
    }

    public interface IEESConfigurationFileReader : IEESConfigurationReader
    {
        string FileName { get; set; }
    }

    public interface IEESConfigurationFileWriter : IEESConfigurationWriter
    {
        string FileName { get; set; }
        bool Overwrite { get; set; }
    }
}
