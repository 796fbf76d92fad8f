/*
 * Carries the DomainTestState being entered and whether that transition was flagged as remotely
 * handled.
 */
using System;

namespace EvraRen.Domain.Workflow
{
  public class TestStateEventArgs : EventArgs
  {
    internal TestStateEventArgs(DomainTestState eventType, bool handledRemotely)
    {
      TestState = eventType;
      HandledRemotely = handledRemotely;
    }

    public DomainTestState TestState { get; }

    public bool HandledRemotely { get; }
  }
}
