using System;
using System.ComponentModel;
using EvraRen.Utilities;

namespace EvraRen.Domain.HwDevices.UsbRelay
{
    /// <summary>
    /// The message is built from the Description attribute of the error type, with optional detail
    /// in parentheses.
    /// </summary>
    public class CommunicationException : Exception
    {
        public enum ErrorType
        {
            [Description("Send command failed.")]
            SendCommandError,

            [Description("Waiting for command response timeout!")]
            ResponseTimeout,

            [Description("A response error occurred!")]
            ResponseError
        }

        public CommunicationException(ErrorType type)
            : base(type.GetDescription()){}

        public CommunicationException(ErrorType type, string message)
            : base(type.GetDescription() + $" ({message})") { }
    }
}
