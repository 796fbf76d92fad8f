using System;
using EvraRen.Utilities;

namespace EvraRen.Domain.HwDevices.UsbRelay
{
    /// <summary>
    /// Raised when the relay is used before it is open.
    /// </summary>
    public class UsbRelayException : System.Exception
    {
        public UsbRelayException(string message)
            : base(message){}
    }
}
