/*
 * Measures a frame rate averaged over 1.5 seconds from two event sources. Every computed data set
 * saved to project storage is always counted. Camera multi-frames are counted only while neither a
 * live test nor a recomputation runs. The constructor subscribes to both sources and Dispose
 * unsubscribes from them, so the sources hold a reference to this counter until it is disposed.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Workflow;
using EvraRen.Utilities;
using System;

namespace EvraRen.Domain.Misc
{
	public sealed class ProjectFrameRateCounter : IDisposable
	{
		/// <summary>
		/// The window length in seconds that EventFrequencyCounter uses to average events.
		/// </summary>
		private const double FpsAveragingIntervalS = 1.5;

		private readonly EventFrequencyCounter _eventCounter = new EventFrequencyCounter(FpsAveragingIntervalS);

		private readonly IMultiFrameSource _multiCameraOrNull;
		private readonly ProjectStorage _projectStorage;
		private readonly DomainTestManager _testManager;

		/// <summary>
		/// A null camera source leaves computed data sets as the only counted events.
		/// </summary>
		internal ProjectFrameRateCounter(ProjectStorage projectStorage, IMultiFrameSource multiCameraOrNull, DomainTestManager testManager)
		{
			_projectStorage = projectStorage ?? throw new ArgumentNullException(nameof(projectStorage));
			_multiCameraOrNull = multiCameraOrNull;
			_testManager = testManager ?? throw new ArgumentNullException(nameof(testManager));

			if (_multiCameraOrNull != null)
			{
				_multiCameraOrNull.NewFrame += MultiCamera_NewFrame;
			}

			_projectStorage.ComputedDataSet += ProjectStorage_ComputedDataSet;
		}

		public void Dispose()
		{
			if (_multiCameraOrNull != null)
			{
				_multiCameraOrNull.NewFrame -= MultiCamera_NewFrame;
			}

			_projectStorage.ComputedDataSet -= ProjectStorage_ComputedDataSet;
		}

		private void MultiCamera_NewFrame(object sender, CameraMultiFrameEventArgs e)
		{
			if (_testManager.LiveTestRunning || _testManager.RecomputationRunning)
			{
				return; // in such case, we don't want to update the frame rate, because the frame rate will come from ProjectStorage.ComputedDataSet
			}

			_eventCounter.NextEventsOccured(1);
		}

		/// <summary>
		/// This handler is counted without any test check, so it is the only source while a test or
		/// recomputation runs.
		/// </summary>
		private void ProjectStorage_ComputedDataSet(object sender, FramesEventArgs e)
		{
			_eventCounter.NextEventsOccured(1);
		}

		/// <summary>
		/// Returns whatever rate the counter reports for events in the last averaging window.
		/// </summary>
		public double GetFps()
		{
			return _eventCounter.GetFps();
		}
	}
}
