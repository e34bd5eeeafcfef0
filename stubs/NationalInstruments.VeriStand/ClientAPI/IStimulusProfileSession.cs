// Stand-in for NI VeriStand's ClientAPI: a stimulus profile session running real-time sequences on the gateway.
using System.Collections.Generic;

namespace NationalInstruments.VeriStand.ClientAPI
{
    public interface IStimulusProfileSession
    {
        string Name { get; }

        bool Deployed { get; }

        string[] SequenceNames { get; }

        IDictionary<string, ISequenceControl> Sequence { get; }

        void Deploy(bool autoStart, out string sessionGuid, out Error error);

        void Run(out Error error);

        void Stop(out Error error);

        void Undeploy(out Error error);
    }
}
