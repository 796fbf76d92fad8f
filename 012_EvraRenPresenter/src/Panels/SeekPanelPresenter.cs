/*
 * Runs the frame seeker panel. It copies the project's frame count, reference and end indices and
 * time-slice mark into the view, and plays frames forward or backward on a periodic timer. While a
 * project is open it listens to shown-frames and storage events. Storage changes and stopped tests
 * call RefreshFrameSeeker, which rebuilds the seeker, recomputes the computed range and seeks back
 * to the reference. The timer exists only between OnWindowOpen and OnWindowClose, and the playback
 * settings are read in OnProjectOpened, so playback calls depend on both having run. On each tick
 * GetFollowingFrameIndex picks the next frame, following the loop and bidirectional flags; a
 * result of -1 ends playback.
 */
using System;
using System.Globalization;
using System.Linq;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Workflow;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using static EvraRen.Presenter.Base.Services.UiTestManager;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
	public class SeekPanelPresenter : MasterViewProjectLifetimeAwarePresenter<ISeekPanelView>
	{
		#region Members

		private bool _isBackplayActive;
		private bool _isBidirectionalLoopActive;
		private bool _isPaused;
		private bool _isReferenceChanging;
		private PresentationSettings _presentationSettings;
		private PeriodicThreadTimer _timer;

		#endregion


		protected SeekPanelPresenter(EvraRenApplicationUiServices appServices, ISeekPanelView view)
			: base(appServices, view)
		{
		}

		#region Service Properties

		/// <summary>
		/// Turns playback fps into a tick period in milliseconds, clamped to 1..1000: 25 fps gives
		/// 40 ms, 0.5 fps gives 2000 clamped to 1000, and 2000 fps gives 0.5, which Math.Round
		/// takes to 0 and the clamp raises to 1.
		/// </summary>
		private int TimerPeriodMs => Math.Min(1000, Math.Max(1, (int)Math.Round(1000d / _presentationSettings.RecordedDataPlaybackParameters.Fps)));

		#endregion

		#region Overriden methods

		protected override void OnWindowOpen()
		{
			base.OnWindowOpen();

			// The seeker stays empty until InitFrameSeeker sets the real frame count for an open
			// project.
			MasterView.SetFrameSeekerLength(0);

			//a timer's tick is set to zero on purpose - it takes about 80 ms to initialize the frame buffer,
			//and even zero tick interval works in effect as a 55-ms-long tick
			_timer = TimerFactory.CreateTimerWithTickInterval(0);
			// Ticks are not assumed to arrive on the UI thread; SwitchToNextFrame marshals its
			// work there.
			_timer.NextTick += SwitchToNextFrame;
		}

		protected override void OnWindowClose()
		{
			// Unsubscribes before disposing, so no tick reaches the handler once the window is
			// closed.
			_timer.NextTick -= SwitchToNextFrame;
			_timer.Dispose();

			base.OnWindowClose();
		}

		protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
		{
			base.OnTestStateChanging(sender, e);

			// Only the end of a live test or a recomputation triggers a refresh; every other state
			// passes through.
			switch (e.TestState)
			{
				case DomainTestState.TestStopped:
				case DomainTestState.RecomputeStopped:
					RefreshFrameSeeker();
					break;
			}
		}


		protected override void OnApplicationStateChanging(WorkflowState state)
		{
			base.OnApplicationStateChanging(state);

			if (state == WorkflowState.HighSpeedDownloadCompleted)
				RefreshFrameSeeker();
		}

		protected override void OnProjectOpened()
		{
			ShownFramesManagerOrNull.ShownFrames += ShownFramesManager_ShownFrames;
			ProjectStorageOrNull.DataCleared += ProjectStorage_DataCleared;
			ProjectStorageOrNull.DataReduced += ProjectStorage_DataReduced;
			
			// Cached here because TimerPeriodMs and GetFollowingFrameIndex read it on every
			// playback start and tick.
			_presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();

			InitFrameSeeker();
			UpdateComputedRange();
			// The first flag needs a non-extensometer-calibration project with at least one scene;
			// the second allows the narrower case of Measurement projects with scenes.
			MasterView.EnableRangeManipulation(ProjectStorageOrNull.ProjectType != ProjectType.ExtensometerCalibration && ProjectStorageOrNull.SceneStorages.Count > 0,
				ProjectStorageOrNull.ProjectType == ProjectType.Measurement && ProjectStorageOrNull.SceneStorages.Count > 0);
		}

		protected override void OnProjectClosing()
		{
			ShownFramesManagerOrNull.ShownFrames -= ShownFramesManager_ShownFrames;
			ProjectStorageOrNull.DataCleared -= ProjectStorage_DataCleared;
			ProjectStorageOrNull.DataReduced -= ProjectStorage_DataReduced;
		}

		private void UpdateComputedRange()
		{
			// If either the reference or the end index is unset (-1), the view's computed range is
			// left as it was.
			if (!IsProjectOpen ||
				ProjectStorageOrNull.ReferenceFrameIndexOrNegative == -1 ||
				ProjectStorageOrNull.EndFrameIndexOrNegative == -1)
			{
				return;
			}

			if (ProjectStorageOrNull.ReferenceFrameIndexOrNegative == ProjectStorageOrNull.EndFrameIndexOrNegative)
			{
				// When reference and end coincide, the range is that single frame, with the last
				// argument false.
				MasterView.SetComputedRange(ProjectStorageOrNull.ReferenceFrameIndexOrNegative, ProjectStorageOrNull.ReferenceFrameIndexOrNegative, false);
			}
			else
			{
				// The range runs from the reference to the farthest computed frame. For example,
				// reference 10, end 3 and computed frames 10..6 give last = 6, and the swap turns
				// that into 6..10. With no computed frame the range collapses onto the reference.
				int first = ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
				int last = FindLastComputedFrameIndex();
				if (last == -1)
					last = ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
				CommonUtilities.SwapIfGreater(ref first, ref last);
				// Enumerable.All is true for an empty scene list, so no scenes also gives true
				// here.
				bool allScenesAreMultipleSampledNotSkipping = ProjectStorageOrNull.SceneStorages.All(ss => ss.GetNumberOfSkippedFrames() == 0);
				MasterView.SetComputedRange(first, last, allScenesAreMultipleSampledNotSkipping);
			}
		}

		/// <summary>
		/// Walks from the reference toward the end, backward when the end comes first, and keeps
		/// the last index at which any scene has computed data. A gap does not stop the walk, so
		/// the result is the farthest computed index in that direction, or -1 if there is none.
		/// </summary>
		private int FindLastComputedFrameIndex()
		{
			int first = ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
			int last = ProjectStorageOrNull.EndFrameIndexOrNegative;
			bool swapped = CommonUtilities.SwapIfGreater(ref first, ref last);

			int lastComputedFrameIndex = -1;
			// After the swap, first..last bounds the walk, and swapped says whether to step down
			// from the reference instead of up.
			for (int i = ProjectStorageOrNull.ReferenceFrameIndexOrNegative; i >= first && i <= last; i = swapped ? i - 1 : i + 1)
			{
				foreach (ISceneStorage s in ProjectStorageOrNull.SceneStorages)
				{
					if (s.ComputedData[i] != null)
					{
						lastComputedFrameIndex = i;
					}
				}
			}

			return lastComputedFrameIndex;
		}

		private void InitFrameSeeker()
		{
			if (!IsProjectOpen)
				return;

			MasterView.SetFrameSeekerLength(ProjectStorageOrNull.FrameStorage.Count);
			MasterView.SetReferenceIndex(ProjectStorageOrNull.ReferenceFrameIndexOrNegative);
			MasterView.SetEndIndex(ProjectStorageOrNull.EndFrameIndexOrNegative);
			MasterView.SetTimeSliceMark(ProjectStorageOrNull.TimeSliceMark);
		}

		#endregion

		#region Public methods

		public bool IsLoopActive { get; set; }

		public void SetBidirectionalLoopActive(bool value)
		{
			_isBidirectionalLoopActive = value;
		}

		/// <summary>
		/// Stops all cameras when the target frame has camera files. The manager's SeekPerformed
		/// event then moves the seeker through ShownFramesManager_ShownFrames. Playback passes
		/// bypassHeartbeat as true.
		/// </summary>
		public void SeekToFrame(int frameIndex, bool bypassHeartbeat = false)
		{
			if (!IsProjectOpen)
				return;

			if (ProjectStorageOrNull.FrameStorage.CameraFrameFilesExist(frameIndex))
			{
				TestManagerOrNull.StopAllCameras();
			}

			ShownFramesManagerOrNull.SeekToFrame(frameIndex, bypassHeartbeat);
		}

		public void SetAsTimeSliceMark(int? frameIndex)
		{
			if (IsProjectOpen)
			{
				ProjectStorageOrNull.TimeSliceMark = frameIndex;
			}
		}

		/// <summary>
		/// Returns false with no change if no project is open, or if reference data is locked and
		/// the user declines to clear computed data. The DoNotShowClearComputedDataDialog setting
		/// can suppress that question.
		/// </summary>
		public bool SetAsReference(int frameIndex)
		{
			if (!IsProjectOpen)
				return false;

			SystemSettings settings = SettingsLocator.Instance.GetSettings<SystemSettings>();

			if (ProjectStorageOrNull.ReferenceDataLocked)
			{
				//ask if we will clear computed data, if not, refuse the change
				if (!MessageReporter.ShowYesNoDialogIfNecessary(PresenterBaseStrings.clearComputedDataQuestion,
					settings.DebuggingParameters, x => x.DoNotShowClearComputedDataDialog))
				{
					return false;
				}
			}

			// While this flag is set, ProjectStorage_DataCleared ignores DataCleared, so a
			// reference change does not trigger a full refresh and jump back to the reference.
			_isReferenceChanging = true;

			ProjectStorageOrNull.ReferenceFrameIndexOrNegative = frameIndex;
			UpdateComputedRange();

			_isReferenceChanging = false;

			// The invariant-culture text goes to the log detail and the localized text to the
			// user. The "" fallback keeps string.Format from receiving null.
			string frameSetAsReferenceLogInfo = PresenterStrings.ResourceManager.GetString(nameof(PresenterStrings.frameSetAsReference), CultureInfo.InvariantCulture) ?? "";
			MessageReporter.ReportInfoSilent(string.Format(PresenterStrings.frameSetAsReference, frameIndex),
				string.Format(frameSetAsReferenceLogInfo, frameIndex));
			
			return true;
		}

		public void SetAsEndFrame(int frameIndex)
		{
			if (IsProjectOpen)
			{
				ProjectStorageOrNull.EndFrameIndexOrNegative = frameIndex;
			}
		}

		/// <summary>
		/// Deletes every frame in the inclusive range between reference and end: reference 12 and
		/// end 5 become 5..12, eight indices. Projects inside the examples folder (the configured
		/// path, or the default when that is empty) are refused with a warning.
		/// </summary>
		public void ClipRange()
		{
			if (!IsProjectOpen)
				return;

			SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
			AppFilePaths appPaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);

			string examplesPath = string.IsNullOrEmpty(systemSettings.ExamplesSettings.ExamplesLocalPath)
				? appPaths.ExamplesDefaultFolder
				: systemSettings.ExamplesSettings.ExamplesLocalPath;

			if (ProjectStorageOrNull.FilePaths.ProjectDirPath.StartsWith(examplesPath))
			{
				MessageReporter.ReportWarning(PresenterStrings.functionUnavailableInExampleWarning, string.Empty);
				return;
			}

			if (!MessageReporter.ShowYesNoDialogIfNecessary(
				PresenterStrings.clearAllQuestion,
				systemSettings.DebuggingParameters,
				x => x.DoNotShowClipRangeDialog))
			{
				return;
			}

			int first = ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
			int last = ProjectStorageOrNull.EndFrameIndexOrNegative;
			CommonUtilities.SwapIfGreater(ref first, ref last);
			// After the swap, a negative first means the reference or the end is unset, so nothing
			// is clipped.
			if (first < 0)
				return;

			int[] indicesToClip = Enumerable.Range(first, last - first + 1).ToArray();
			ProjectStorageOrNull.ReduceData(indicesToClip, deleteFrames: true);
		}

		public void SeekToReference()
		{
			ShownFramesManagerOrNull.SeekToReference(bypassHeartbeat: false);
		}

		/// <summary>
		/// The interval is recomputed on each start, so an fps change takes effect at the next
		/// play.
		/// </summary>
		public void PlayerPlayStart()
		{
			TestManagerOrNull.PrepareForSeekerPlaying();
			_isBackplayActive = false;
			_isPaused = false;
			_timer.ChangeInterval(TimerPeriodMs);
			_timer.Start();
		}

		public void PlayerBackplayStart()
		{
			TestManagerOrNull.PrepareForSeekerPlaying();
			_isBackplayActive = true;
			_isPaused = false;
			_timer.ChangeInterval(TimerPeriodMs);
			_timer.Start();
		}

		/// <summary>
		/// _isPaused lets PlayerStopAndSeekToReference still act while the timer is stopped.
		/// FinalizeSeekerPlaying has already run here, so PlayerStop skips it later.
		/// </summary>
		public void PlayerPause()
		{
			_timer.Stop();
			TestManagerOrNull.FinalizeSeekerPlaying();
			_isPaused = true;
		}

		public void PlayerStopAndSeekToReference()
		{
			// Does nothing unless playback is running or paused, so an idle seeker keeps its position.
			if (!_timer.IsRunning && !_isPaused)
				return;

			// PlayerStop only finalizes if the timer is running, so a paused player goes straight
			// to the reference seek.
			_isPaused = false;
			PlayerStop();
			SeekToReference();
		}

		#endregion

		#region Event handlers

		/// <summary>
		/// An index of -1 means the range ended without looping, which stops playback and unchecks
		/// the play buttons.
		/// </summary>
		private void SwitchToNextFrame(object sender, EventArgs e)
		{
			MasterView.RunOnUiThread(() =>
			{
				int nextIndex = GetFollowingFrameIndex();
				if (nextIndex == -1)
				{
					PlayerStop();
					return;
				}
				SeekToFrame(nextIndex, true);
			});
		}

		private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
		{
			// Other event types and negative indices are ignored; the flag tells the view whether
			// the shown frame is the reference.
			if (e.EventType == ShownFramesEventType.SeekPerformed && IsProjectOpen && e.FrameIndexOrNegative >= 0)
			{
				bool isReferenceFrame = e.FrameIndexOrNegative == ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
				MasterView.SetFrameSeekerPosition(e.FrameIndexOrNegative, isReferenceFrame);
			}
		}

		private void ProjectStorage_DataCleared(object sender, EventArgs e)
		{
			// Skipped during a reference change and while a live test or recomputation runs;
			// OnTestStateChanging refreshes once those stop.
			if (_isReferenceChanging || TestManagerOrNull.LiveTestRunning || TestManagerOrNull.RecomputationRunning)
				return;

			RefreshFrameSeeker();
		}

		private void ProjectStorage_DataReduced(object sender, EventArgs e)
		{
			RefreshFrameSeeker();
		}

		private void RefreshFrameSeeker()
		{
			InitFrameSeeker();
			UpdateComputedRange();
			ShownFramesManagerOrNull.SeekToReference(bypassHeartbeat: false);
		}

		/// <summary>
		/// Acts only while the timer runs, so calling it repeatedly, or after a pause, does not
		/// finalize twice.
		/// </summary>
		private void PlayerStop()
		{
			if (_timer.IsRunning)
			{
				_timer.Stop();
				TestManagerOrNull.FinalizeSeekerPlaying();
				MasterView.UncheckPlayButtons();
			}
		}

		#endregion

		#region Private methods

		/// <summary>
		/// Steps from the view's current position inside min(reference, end)..max(reference, end).
		/// When a playback filter is on, frames are skipped until one has the required computed or
		/// saved data. If the range check finds none, checkDataExistence becomes false and the
		/// first step is accepted as is. A negative step result ends the search.
		/// </summary>
		private int GetFollowingFrameIndex()
		{
			int current = MasterView.CurrentValue;
			int start = ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
			int end = ProjectStorageOrNull.EndFrameIndexOrNegative;
			CommonUtilities.SwapIfGreater(ref start, ref end);

			bool checkDataExistence = true;
			if (_presentationSettings.RecordedDataPlaybackParameters.PlayOnlyComputedFrames)
			{
				checkDataExistence &= ProjectStorageOrNull.CheckRangeForComputedData(start, end);
			}
			if (_presentationSettings.RecordedDataPlaybackParameters.PlayOnlySavedFrames)
			{
				checkDataExistence &= ProjectStorageOrNull.CheckRangeForSavedFrames(start, end);
			}

			bool isWithData;
			do
			{
				current = GetNextOrPrevFrameIndex(current, start, end);
				if (current < 0)
					break;

				isWithData = true;
				if (_presentationSettings.RecordedDataPlaybackParameters.PlayOnlyComputedFrames)
				{
					isWithData &= ProjectStorageOrNull.CheckMomentForComputedData(current);
				}
				if (_presentationSettings.RecordedDataPlaybackParameters.PlayOnlySavedFrames)
				{
					isWithData &= ProjectStorageOrNull.CheckMomentForSavedFrames(current);
				}
			}
			while (checkDataExistence && !isWithData);

			return current;
		}

		/// <summary>
		/// Example with start 5, end 8, moving forward from 8: the candidate 9 is past the end, so
		/// without looping the result is -1. Plain looping wraps to 5. A bidirectional loop flips
		/// direction and returns 7. The flip is stored in _isBackplayActive, so later ticks keep
		/// going backward.
		/// </summary>
		private int GetNextOrPrevFrameIndex(int currentIndex, int start, int end)
		{
			//get next frame index
			int result = _isBackplayActive ? currentIndex - 1 : currentIndex + 1;
			if (_isBackplayActive ? result >= start : result <= end)
				return result; //next frame index is in frame range -> return it 

			if (IsLoopActive)
			{
				// With start equal to end a bounce has nowhere to go, so plain wrapping is used
				// and the same frame is returned.
				if (_isBidirectionalLoopActive && end != start)
				{
					_isBackplayActive = !_isBackplayActive;
					result = _isBackplayActive ? end - 1 : start + 1; //current index is still on begin or end -> set next index to the other end
				}
				else
				{
					result = _isBackplayActive ? end : start; //current index is not in frame range -> get beginning or end of seeker
				}
			}
			else
			{
				result = -1; //seeker changes to another component -> stop seeking in this component
			}

			return result;
		}

		#endregion
	}
}
