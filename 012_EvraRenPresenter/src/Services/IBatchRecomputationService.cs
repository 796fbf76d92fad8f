using System;
using System.Collections.Generic;

namespace EvraRen.Presenter.Services;

/// <summary>
/// Provides service for batch recomputation of projects.
/// </summary>
public interface IBatchRecomputationService
{
    /// <summary>
    /// Check this before calling Start, so a second run is not started over a running one.
    /// </summary>
    bool IsRecomputationRunning { get; }

    /// <summary>
    /// Prepares and starts the background worker.
    /// </summary>
    /// <param name="projectPaths">All project paths to be recomputed.</param>
    void Start(IList<string> projectPaths);

    /// <summary>
    /// Interrupts the background worker.
    /// </summary>
    void Stop();

    /// <summary>
    /// Notifies other services, panels and windows that the batch recomputation has finished.
    /// </summary>
    event EventHandler<BatchRecomputationFinishedArgs> RecomputationFinished;
}
