// Stand-in for NI VeriStand's ClientAPI: error providing on the in-process gateway.
using System;

namespace NationalInstruments.VeriStand.ClientAPI
{
    internal class ErrorProviding : IErrorProviding
    {
        private readonly Gateway _gateway;

        internal ErrorProviding(Gateway gateway)
        {
            _gateway = gateway;
        }

        public Error GetChannelNamesAndValuesFromErrors(object errorSet, out string[] channelNames, out double[] channelValues)
        {
            throw new NotImplementedException();
        }
    }
}
