// Stand-in for NI VeriStand's error value: an error code with an optional detail text.
using System;

namespace NationalInstruments.VeriStand
{
    public sealed class Error
    {
        public Error(ErrorCode errorCode)
            : this(errorCode, null)
        {
        }

        public Error(ErrorCode errorCode, string detail)
        {
            ErrorCode = errorCode;
            Detail = detail;
        }

        public Error(VeriStandException exception)
            : this(exception.Error.ErrorCode, exception.Error.Detail)
        {
        }

        public static Error NoError => new Error(ErrorCode.NoError);

        public ErrorCode ErrorCode { get; }

        public bool IsError => ErrorCode != ErrorCode.NoError;

        public uint Code => (uint)Math.Abs((long)ErrorCode);

        public string Message => IsError ? $"Error {(int)ErrorCode}: {ErrorCode}" : string.Empty;

        public string ResolvedErrorMessage => string.IsNullOrEmpty(Detail) ? Message : $"{Message} ({Detail})";

        internal string Detail { get; }

        public static implicit operator Error(ErrorCode errorCode)
        {
            return new Error(errorCode);
        }
    }
}
