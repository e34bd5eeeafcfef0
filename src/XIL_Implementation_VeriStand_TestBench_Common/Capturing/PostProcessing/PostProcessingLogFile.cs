using System;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing.PostProcessing
{
    internal class PostProcessingLogFile : IDisposable
    {
        private readonly PostProcessingConfiguration _configuration;

        public PostProcessingLogFile(PostProcessingConfiguration configuration)
        {
            _configuration = configuration;
        }

        public event EventHandler ErrorEvent;

        public void AddClosedFile(string logFilePath)
        {
            throw new NotImplementedException();
        }

        public void Close()
        {
            throw new NotImplementedException();
        }

        public void Dispose()
        {
        }
    }
}
