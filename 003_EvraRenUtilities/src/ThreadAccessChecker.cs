using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;

namespace EvraRen.Utilities
{
  /// <summary>
  /// Helper class for testing, if the currently running executing environment/thread
  /// can safely make some operations with some
  /// object, based on some internal rules. 'Safety' in this context does
  /// not refer to any thread synchronization, but more like simple checks of current thread id.
  ///
  /// So instead of writing something like
  ///     <code>
  /// void MyMethod()
  /// {
  ///    if (System.Threading.Thread.CurrentThread.ManagedThreadId != _guiManagedThreadId)
  ///    {
  ///       throw;
  ///    }
  /// }
  /// </code>
  /// it's more convenient to have a simple call like
  ///     <code>
  /// void MyMethod(){
  ///    _guiThreadVerifier.Check();
  /// }
  /// </code>
  /// </summary>
  public sealed class ThreadAccessChecker
  {
    /// <summary>
    /// Sentinel meaning SetCurrentThreadAsMainUiThread has not been called.
    /// </summary>
    private const int NotDefinedUiThreadId = -1;

    /// <summary>
    /// Thread ID of the main GUI thread.
    /// </summary>
    private static int _mainUiManagedThreadId = NotDefinedUiThreadId;
    private readonly int _creationManagedThreadId;
    private readonly ThreadAccessCheckerMode _mode;
    /// <summary>
    /// Volatile, so a TurnCheckOff on one thread is seen by Check on another.
    /// </summary>
    private volatile bool _isActive = true;

    /// <summary>
    /// Creates a new instance of thread access checker.
    /// </summary>
    /// <param name="mode">
    /// Restricts access from which threads should be allowed.
    /// Currently, only two modes are supported: access from creation thread only and from main UI thread only
    /// </param>
    public ThreadAccessChecker(ThreadAccessCheckerMode mode)
    {
      // Any other enum value, including an undefined cast integer, is rejected.
      if (mode != ThreadAccessCheckerMode.CreationThreadWithAspects && mode != ThreadAccessCheckerMode.RequireMainUiThread)
      {
        throw new InvalidEnumArgumentException();
      }
      _creationManagedThreadId = Thread.CurrentThread.ManagedThreadId;
      _mode = mode;
    }

    /// <summary>
    /// Conditional on DEBUG, so in release builds calls are removed and checks stay active, though
    /// Check itself is also compiled out.
    /// </summary>
    [Conditional("DEBUG")]
    public void TurnCheckOff()
    {
      _isActive = false;
    }

    /// <summary>
    /// Sets the main GUI thread,
    /// i.e. all <see cref="ThreadAccessChecker"/> instances created with
    /// <see cref="ThreadAccessCheckerMode.RequireMainUiThread"/> will require access from this thread only.
    /// </summary>
    public static void SetCurrentThreadAsMainUiThread()
    {
      _mainUiManagedThreadId = Thread.CurrentThread.ManagedThreadId;
    }

    /// <summary>
    /// Throws if no main UI thread has been registered yet, before comparing thread ids.
    /// </summary>
    [Conditional("DEBUG")]
    private void CheckUiThread()
    {
      if (_mainUiManagedThreadId == NotDefinedUiThreadId)
      {
        throw new InvalidOperationException("When requiring UI thread, SetCurrentThreadAsMainUiThread() must be called first.");
      }

      if (Thread.CurrentThread.ManagedThreadId != _mainUiManagedThreadId)
      {
        throw new InvalidOperationException("Must run on UI thread.");
      }
    }

    /// <summary>
    /// Verifies that the thread (which is currently executing this method) is the one,
    /// which was identified at the constructor (<see cref="ThreadAccessChecker(ThreadAccessCheckerMode)"/>),
    /// or the main UI thread for <see cref="ThreadAccessCheckerMode.RequireMainUiThread"/>.
    /// </summary>
    [Conditional("DEBUG")]
    public void Check()
    {
      if (!_isActive)
        return;
      if (_mode == ThreadAccessCheckerMode.RequireMainUiThread)
      {
        CheckUiThread();
        return;
      }
      if (Thread.CurrentThread.ManagedThreadId != _creationManagedThreadId)
      {
        throw new InvalidOperationException("Can only be called on the thread which originally created the object.");
      }
    }

    #region String Stuff

    private string GetUiStringInfo(int threadId)
    {
      if (threadId == _mainUiManagedThreadId)
      {
        return "UI";
      }

      return "";
    }

    /// <summary>
    /// Returns the string representation of info of given .NET thread.
    /// </summary>
    /// <param name="label">An arbitrary label, describing the caller, e.g. <code>ExampleApplication</code>.</param>
    /// <param name="thread">Thread</param>
    /// <returns>
    /// Example line:
    /// <code>
    /// ExampleApplication[18](ThreadName): Apartment=MTA Background=False ThreadPool=False Priority=Normal State=WaitSleepJoin
    /// </code>
    /// </returns>
    private string GetThreadInfoString(string label, Thread thread)
    {
      if (thread == null)
      {
        throw new ArgumentNullException("thread");
      }

      // The {8} UI tag sits inside the parentheses beside the name slot, e.g. "App[1](UI)" for the
      // main UI thread.
      return
        string.Format("{0}[{1}]{2}({8}): Apartment={3} Background={4} ThreadPool={5} Priority={6} State={7}",
          label, thread.ManagedThreadId, thread.Name, thread.GetApartmentState(), thread.IsBackground, thread.IsThreadPoolThread,
          thread.Priority, thread.ThreadState, GetUiStringInfo(thread.ManagedThreadId));
    }

    #endregion
  }
}
