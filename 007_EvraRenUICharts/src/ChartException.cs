/*
 * Exception type for chart errors, offering the usual constructors: no arguments, a message, or a
 * message with an inner exception.
 */
using System;

namespace EvraRen.UI.Charts
{
    public class ChartException : Exception
    {
        public ChartException()
        {
        }

        public ChartException(string message)
            : base(message)
        {
        }

        public ChartException(string message, Exception inner)
            : base(message, inner)
        {
        }
    }
}
