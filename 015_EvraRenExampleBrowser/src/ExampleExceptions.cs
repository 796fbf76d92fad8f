/*
 * Lets callers tell which browser failed: ExampleBrowserAggregator wraps errors from building the
 * remote or local browser in the matching type, keeping the message and inner exception. Both
 * types derive from ExampleBrowserException.
 */
using System;

namespace EvraRen.ExampleBrowser
{
   public class ExampleRemoteBrowserException : ExampleBrowserException
   {
      public ExampleRemoteBrowserException()
      {

      }

      public ExampleRemoteBrowserException(string message) : base(message)
      {

      }

      public ExampleRemoteBrowserException(string message, Exception inner) : base(message, inner)
      {

      }
   }

   public class ExampleLocalBrowserException : ExampleBrowserException
   {
      public ExampleLocalBrowserException()
      {

      }

      public ExampleLocalBrowserException(string message) : base(message)
      {

      }

      public ExampleLocalBrowserException(string message, Exception inner) : base(message, inner)
      {

      }
   }

}
