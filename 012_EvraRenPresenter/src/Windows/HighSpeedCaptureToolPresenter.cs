using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using log4net;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Domain.Cameras.Devices;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Windows
{
	/// <summary>
	/// Drives the high-speed camera group: live preview, shading, arming, triggering and cancelling
	/// recordings, reviewing single recorded frames and opening the download dialog.
	/// </summary>
	public class HighSpeedCaptureToolPresenter :
		MasterViewProjectLifetimeAwarePresenter<IHighSpeedCaptureToolView>
	{
		#region Fields
		/// <summary>
		/// Reference to allow opening dialogs if needed.
		/// </summary>
		private readonly IViewFactory _viewFactory;

		/// <summary>
		/// Reference to the high speed cameras hw device
		/// </summary>
		private IHighSpeedCameraGroup _cameras;

		/// <summary>
		/// Value to decide whether to handle live preview frames (true) 
		/// or playback of recorded frames (false).
		/// </summary>
		private bool _displayLiveFrames;

		/// <summary>
		/// Tracks whether this view started all cameras just to feed live preview images.
		/// </summary>
		private bool _startedCamerasForLivePreview;
		#endregion

		#region Constructors

		protected HighSpeedCaptureToolPresenter(EvraRenApplicationUiServices appServices,
			IHighSpeedCaptureToolView view)
			: base(appServices, view)
		{
			_viewFactory = appServices.ViewFactory;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Throws when the project has no camera set or no high-speed camera, before any event
		/// subscriptions are made.
		/// </summary>
		protected override void OnProjectOpened()
		{
			// cannot work if no camera is connected.
			if (ProjectStorageOrNull.CameraSet == null)
			{
				throw new InvalidOperationException("No camera is connected.");
			}
			// cannot work if no high speed camera is connected.
			if (ProjectStorageOrNull.CameraSet.HighSpeedCameraCount == 0)
			{
				throw new InvalidOperationException("At least one high-speed camera must be connected.");
			}

			_cameras = ProjectStorageOrNull.CameraSet.GetHighSpeedCameras();

			var preferences = SettingsLocator.Instance
				.GetSettings<SystemSettings>().HiddenSystemInfo.HsCaptureToolPreferences;
			// default to the maximum supported sequence length
			int sequenceLength = preferences.RecordedSequenceLength ?? _cameras.MaxSequenceLength;
			// If the currently known MaxSequenceLength is not supported, clamp to supported lenghts.
			sequenceLength = Math.Min(sequenceLength, _cameras.MaxSequenceLength);

			MasterView.CameraCount = _cameras.CameraCount;
			MasterView.MaxRecordedFrames = _cameras.MaxSequenceLength;
			MasterView.SequenceLengthInFrames = sequenceLength;
			MasterView.Fps = _cameras.Fps;
			MasterView.SequenceLengthUnit = preferences.SequenceLengthUnit;
			MasterView.PretriggerLengthPercentage = preferences.PretriggerLengthPercentage;
			MasterView.SetShadingSupported(_cameras.ShadingSupported);

			_cameras.FpsChanged += HighSpeedCamera_FpsChanged;
			_cameras.FramesExposed += HighSpeedCamera_FramesExposed;

			// Subscribe to shown frames event.
			_displayLiveFrames = true;
			ShownFramesManagerOrNull.ShownFrames += ShownFramesManager_ShownFrames;
			// Subscribes before starting the cameras so the first live frames are not missed.
			EnsureLivePreviewRunning();
		}

		/// <summary>
		/// Handlers are removed before the group is disposed. Cameras are stopped only if this
		/// presenter started them, leaving a live test or recomputation that started them
		/// untouched.
		/// </summary>
		protected override void OnProjectClosing()
		{
			ShownFramesManagerOrNull.ShownFrames -= ShownFramesManager_ShownFrames;

			// Unregister camera event handlers.
			_cameras.FpsChanged -= HighSpeedCamera_FpsChanged;
			_cameras.FramesExposed -= HighSpeedCamera_FramesExposed;
			_cameras.Dispose();
			if (_startedCamerasForLivePreview &&
				ProjectStorageOrNull.CameraSet != null &&
				ProjectStorageOrNull.CameraSet.IsRunning)
			{
				TestManagerOrNull.StopAllCameras();
			}

			// Save user preferences.
			var preferences =
				SettingsLocator.Instance.GetSettings<SystemSettings>().HiddenSystemInfo.HsCaptureToolPreferences;
			preferences.SequenceLengthUnit = MasterView.SequenceLengthUnit;
			preferences.RecordedSequenceLength = MasterView.SequenceLengthInFrames;
			preferences.PretriggerLengthPercentage = MasterView.PretriggerLengthPercentage;
			SettingsLocator.Instance.CommitChangesInSettings<SystemSettings>();
		}

		private void HighSpeedCamera_FpsChanged(object sender, EventArgs e)
		{
			MasterView.Fps = _cameras.Fps;
		}

		/// <summary>
		/// Forwards 'recording finished' signal and number of exposed frames up the chain 
		/// to the main view event handler.
		/// </summary>
		/// <param name="sender">inconclusive</param>
		/// <param name="e">wrapper for the number of frames acquired during recording</param>
		private void HighSpeedCamera_FramesExposed(object sender, FramesExposedEventArgs e)
		{
			// After recording the view switches to reviewing recorded frames, so live frames must
			// stop overwriting the display.
			_displayLiveFrames = false;
			MasterView.NotifyRecordingFinished(e.RecordedFrameCount);
		}

		/// <summary>
		/// Displays the live frame of the selected camera in the user interface. The image frame
		/// is taken from the live mode camera.
		/// </summary>
		private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
		{
			// Only handle the live mode in this function.
			if (!_displayLiveFrames || e.EventType != ShownFramesEventType.CameraFramesArrived)
			{
				return;
			}

			// And only shown selected frame.
			int selectedCameraIndex = MasterView.SelectedCameraIndex;
			// The selected index can exceed the frames in this event, so such events are ignored.
			if (selectedCameraIndex < 0 || selectedCameraIndex >= e.Frames.Count)
			{
				return;
			}

			// Display frame.
			using (var frameData = e.Frames[selectedCameraIndex].CopyOrNull())
			{
				if (frameData != null)
				{
					MasterView.DisplayFrame(frameData.Value);
				}
			}
		}

		/// <summary>
		/// Starts the cameras only when nothing else runs them, and remembers that it did so, so
		/// closing stops only cameras it started itself.
		/// </summary>
		private void EnsureLivePreviewRunning()
		{
			if (ProjectStorageOrNull.CameraSet.IsRunning)
			{
				return;
			}
			if (TestManagerOrNull.LiveTestRunning || TestManagerOrNull.RecomputationRunning)
			{
				return;
			}

			_startedCamerasForLivePreview = true;
			TestManagerOrNull.StartAllCameras();
		}

		public bool IsProjectStorageEmpty => ProjectStorageOrNull.FrameStorage.IsEmpty;

		public decimal Fps
		{
			set
			{
				// User supplied fps.
				_cameras.Fps = new DecimalValueAndRange {Value = value};
			}
		}

		public int MaxSequenceLength => _cameras.MaxSequenceLength;

		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

		public void SetShading()
		{
			// Ask the user for confirmation.
			var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
			// Returns without shading if the user declines; the dialog may be skipped by a
			// debugging setting.
			if (!MessageReporter.ShowYesNoDialogIfNecessary(PresenterStrings.setShadingYesNoMsg,
				systemSettings.DebuggingParameters, x => x.DoNotShowSetShadingDialog))
			{
				return;
			}

			Log.Info("Setting shading.");
			MessageReporter.RunBlockingWithReporting(() => _cameras.SetShading());
		}

		public void ReadyRecording(int sequenceLength, int preTriggerLength)
		{
			Log.Info("Starting high-speed recording.");
			// While armed, live frames are shown again until the recording finishes.
			_displayLiveFrames = true;
			MessageReporter.RunBlockingWithReporting(() =>
				_cameras.ReadyCameraRecording(sequenceLength, preTriggerLength));
		}

		public void CancelRecording()
		{
			_cameras.CancelCameraRecording();
			_displayLiveFrames = true;
			Log.Info("High-speed recording canceled.");
		}

		public void TriggerRecording()
		{
			Log.Info("High-speed recording triggered.");
			MessageReporter.RunBlockingWithReporting(() => _cameras.TriggerCameraRecording());
		}

		public void RetrieveFrame(int frameNum, int cameraIndex)
		{
			if (cameraIndex < 0 || cameraIndex >= _cameras.CameraCount)
			{
				throw new ArgumentOutOfRangeException(nameof(cameraIndex));
			}

			// Live frames would otherwise replace the retrieved recorded frame.
			_displayLiveFrames = false;
			MessageReporter.RunBlockingWithReporting(() =>
			{
				using (var uSrcImage = _cameras.RetrieveHsFrame(frameNum, cameraIndex))
				{
					MasterView.DisplayFrame(uSrcImage.Value);
				}
			});
		}

		/// <summary>
		/// Returns the dialog result so the caller can tell whether the download was confirmed.
		/// </summary>
		public EnhancedDialogResult DownloadFrames(IReadOnlyList<RangeI> frameRangesToDownload)
		{
			using (var downloadView = _viewFactory.CreateWindow<IHighSpeedDownloadView>(MasterView.Id))
			{
				downloadView.InitParameters(frameRangesToDownload);

				return downloadView.ShowModal();
			}
		}

		#endregion
	}
}
