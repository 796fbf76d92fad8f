/*
 * Base exception for the example browser; ExampleCategory throws it on bad input, and the local
 * and remote browser exceptions derive from it.
 */
using System;

namespace EvraRen.ExampleBrowser
{
    public class ExampleBrowserException: Exception
    {
        public ExampleBrowserException()
        {
        }

        public ExampleBrowserException(string message) : base(message)
        {
        }

        public ExampleBrowserException(string message, Exception inner) : base(message, inner)
        {
        }
    }
}
