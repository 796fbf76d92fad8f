using System;

namespace EvraRen.Domain.Testers
{
    /// <summary>
    /// Exception thrown when analog input channel number is out of range.
    /// </summary>
    public class AnalogChannelOutOfRangeException : Exception
    {
        public AnalogChannelOutOfRangeException()
            : base()
        {
        }

        public AnalogChannelOutOfRangeException(string message)
            : base(message)
        {
        }

        public AnalogChannelOutOfRangeException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
