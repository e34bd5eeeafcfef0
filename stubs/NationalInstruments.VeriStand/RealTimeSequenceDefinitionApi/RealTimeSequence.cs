// Stand-in for NI VeriStand's real-time sequence object model: the sequence with its variables, references and code.
namespace NationalInstruments.VeriStand.RealTimeSequenceDefinitionApi
{
    public abstract class RootNode
    {
        public string FilePath { get; protected set; }
    }

    public class RealTimeSequence : RootNode
    {
        public RealTimeSequence()
        {
        }

        public RealTimeSequence(string filePath)
        {
            SequenceFile.Load(this, filePath);
            FilePath = filePath;
        }

        public Variables Variables { get; } = new Variables();

        public References References { get; } = new References();

        public Code Code { get; } = new Code();

        public void SaveSequence(string filePath)
        {
            SequenceFile.Save(this, filePath);
            FilePath = filePath;
        }
    }

    public class Code
    {
        public Task Setup { get; } = new Task("Setup");

        public Task Main { get; } = new Task("Main");
    }
}
