/*
 * Signals a failure that is described only by its message text.
 */
using System;

namespace PhSharp
{
  public class PhantomCameraException : Exception
  {
    public PhantomCameraException(string message) : base(message)
    { }
  }
}
