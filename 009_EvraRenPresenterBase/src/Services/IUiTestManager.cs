using System;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base.Services
{
    /// <summary>
    /// Controls recomputation. Start and stop report whether the request took effect.
    /// </summary>
    public interface IUiTestManager
    {
        bool RecomputationRunning { get; }

        bool ProcessingReady { get; }

        /// <summary>
        /// Raised while the test state is changing.
        /// </summary>
        event EventHandler<TestStateEventArgs> TestStateChanging;

        /// <returns><code>True</code>, if recomputation was started. Otherwise, <code>false</code>.</returns>
        bool StartRecomputation(bool handledRemotely);

        /// <returns><code>True</code>, if the processing is stopping. Otherwise, <code>false</code>.</returns>
        bool StopRecomputation(bool handledRemotely);
    }
}
