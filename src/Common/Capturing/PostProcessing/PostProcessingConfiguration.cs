/*
 * Pairs the result writer with each group's variable list; PostProcessingLogFile treats each
 * list's first entry as the time channel.
 */
using System.Collections.Generic;

namespace ASAM.XIL.Implementation.VeriStand.TestBench.Common.Capturing.PostProcessing
{
    internal class PostProcessingConfiguration
    {
        public ELNELIOCaptureResultWriter ResultWriter { get; set; }

        public IDictionary<string, List<MAPortVariableInfo>> GroupsAndChannels { get; set; }
    }
}
