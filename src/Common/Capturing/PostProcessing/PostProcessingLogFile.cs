/*
 * The caller queues file paths with AddClosedFile, then calls Close, which ends the queue, waits
 * for the worker to drain it and closes the writer. The first file opened fixes the capture start
 * time and the writer's group layout, and later files append with a time offset from it. Any
 * exception while handling a file or closing is swallowed and reported through ErrorEvent, so one
 * failed file does not stop later ones.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using NationalInstruments.CBSCommon.UsiDotNetApi;
using NI.USI;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing.PostProcessing
{
    /// <summary>
    /// Reads the closed TDMS log files of a capture in order, one after the other on a worker thread, and hands their samples
    /// to the result writer. A log file's groups start at the file timestamp; the time channel gives the sample increment.
    /// </summary>
    internal class PostProcessingLogFile : IDisposable
    {
        private readonly PostProcessingConfiguration _configuration;
        private readonly BlockingCollection<string> _closedFiles = new BlockingCollection<string>();
        private readonly Thread _worker;
        /// <summary>
        /// NaN until a file is opened; Close reads it to decide whether the writer still needs its
        /// group layout.
        /// </summary>
        private double _startTime = double.NaN;

        public PostProcessingLogFile(PostProcessingConfiguration configuration)
        {
            _configuration = configuration;
            _worker = new Thread(() =>
            {
                foreach (string logFilePath in _closedFiles.GetConsumingEnumerable())
                {
                    Run(() => Process(logFilePath));
                }
            }) { IsBackground = true };
            _worker.Start();
        }

        public event EventHandler ErrorEvent;

        public void AddClosedFile(string logFilePath)
        {
            _closedFiles.Add(logFilePath);
        }

        public void Close()
        {
            // Ending the queue lets the worker finish the queued files and exit; the Join must
            // precede the writer calls below so the writer is never used from two threads.
            _closedFiles.CompleteAdding();
            _worker.Join();
            Run(() =>
            {
                if (double.IsNaN(_startTime))
                {
                    // With no file opened, the group layout is still handed to the writer before
                    // it closes.
                    Check(_configuration.ResultWriter.SetChannelGroupsAndChannels(_configuration.GroupsAndChannels));
                }
                _configuration.ResultWriter.Close();
            });
        }

        public void Dispose()
        {
            // Only ends the queue; it neither waits for the worker nor closes the writer, so
            // queued files are still processed in the background.
            _closedFiles.CompleteAdding();
        }

        private void Process(string logFilePath)
        {
            ELNELIOCaptureResultWriter writer = _configuration.ResultWriter;
            using (var file = new UsiFile(logFilePath, "TDMS", tUsiOpenMode.cUsiOpenMode_Read))
            {
                if (double.IsNaN(_startTime))
                {
                    _startTime = file.FileTimestamp;
                    Check(writer.SetChannelGroupsAndChannels(_configuration.GroupsAndChannels) && writer.SetCaptureStartTime(_startTime));
                }
                foreach (var group in _configuration.GroupsAndChannels)
                {
                    // First throws when the file lacks a configured group or channel; Run reports
                    // it and the rest of that file is skipped, though earlier groups may already
                    // be appended.
                    UsiChannel[] channels = file.GetChannelGroups().First(usiGroup => usiGroup.Name == group.Key).GetChannels();
                    UsiChannel[] data = group.Value.Skip(1).Select(variable => channels.First(channel => channel.Name == variable.Name)).ToArray();
                    double increment = channels.First(channel => channel.Name == group.Value[0].Name).GetDataAsDouble(0, 1)[0];
                    double offset = file.FileTimestamp - _startTime;
                    // The first data channel's count is used for every channel of the group; a
                    // group holding only its time channel makes data[0] throw.
                    ulong count = data[0].DataCount;
                    // Example: increment 0.01, file timestamp 2.5 s after the first file and 3
                    // samples give times 2.5, 2.51 and 2.52.
                    Check(writer.AppendChannelData(group.Key, group.Value[0].Name, Enumerable.Range(0, (int)count).Select(i => offset + i * increment).ToArray()));
                    foreach (UsiChannel channel in data)
                    {
                        Check(writer.AppendChannelData(group.Key, channel.Name, channel.GetDataAsDouble(0, count)));
                    }
                }
            }
            // Reached only when every append succeeded, so a failed file stays on disk.
            File.Delete(logFilePath);
        }

        private void Run(Action action)
        {
            try
            {
                action();
            }
            catch (Exception)
            {
                // The exception is dropped; handlers receive only EventArgs.Empty.
                ErrorEvent?.Invoke(this, EventArgs.Empty);
            }
        }

        private static void Check(bool succeeded)
        {
            if (!succeeded)
            {
                throw new InvalidDataException("The capture result writer refused the log data.");
            }
        }
    }
}
