// Stand-in for NI VeriStand's exceptions: the base exception carrying an error, and the specific ones.
using System;

namespace NationalInstruments.VeriStand
{
    public class VeriStandException : Exception
    {
        public VeriStandException(ErrorCode errorCode)
            : this(new Error(errorCode))
        {
        }

        public VeriStandException(ErrorCode errorCode, string detail)
            : this(new Error(errorCode, detail))
        {
        }

        public VeriStandException(Error error)
            : base(error.ResolvedErrorMessage)
        {
            Error = error;
        }

        public uint Code => Error.Code;

        internal Error Error { get; }
    }

    public class ChannelNotFoundException : VeriStandException
    {
        public ChannelNotFoundException()
            : base(ErrorCode.ChannelNotFound)
        {
        }

        public ChannelNotFoundException(string channel)
            : base(ErrorCode.ChannelNotFound, channel)
        {
        }
    }

    public class UnexpectedErrorException : Exception
    {
        public UnexpectedErrorException()
            : base("An unexpected error occurred.")
        {
        }
    }

    public class GatewayNotOnLocalhostException : Exception
    {
        public GatewayNotOnLocalhostException()
            : base("The gateway is not on localhost.")
        {
        }
    }

    public class DependenciesCycleException : Exception
    {
        public DependenciesCycleException()
            : base("The signals depend on each other in a cycle.")
        {
        }
    }

    public class STIFileException : Exception
    {
        public STIFileException(string message)
            : base(message)
        {
        }
    }

    public class ChannelGroupMissingFromLogFileException : Exception
    {
        public ChannelGroupMissingFromLogFileException(string file, string group)
            : base($"The channel group '{group}' is missing from the file '{file}'.")
        {
        }
    }

    public class ChannelMissingFromLogFileException : Exception
    {
        public ChannelMissingFromLogFileException(string file, string group, string channel)
            : base($"The channel '{channel}' of group '{group}' is missing from the file '{file}'.")
        {
        }
    }
}
