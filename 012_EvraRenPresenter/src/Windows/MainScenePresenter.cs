using System;
using System.Linq;

using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Windows;

/// <summary>
/// Base presenter for the main scene window. It keeps the view's panels and reference-data entry in
/// step with test, playback and storage events, and rebuilds the window title from frame, batch,
/// resolution, file and rate information. Handlers are attached in OnWindowOpen and detached in
/// OnWindowClose, so the two must run as a pair. Two fields are shared by the handlers.
/// _playbackInProgress lets the UI heartbeat skip title refreshes during playback or video saving.
/// _referenceFramesPresent remembers whether every camera frame of the reference frame is
/// available. Subclasses supply the title prefix and calibration loading.
/// </summary>
public abstract class MainScenePresenter : SingleViewSceneProjectPresenter<IMainSceneView>
{
	protected MainScenePresenter(EvraRenApplicationUiServices appServices,
		IMainSceneView view)
		: base(appServices, view)
	{
	}



	protected override void OnWindowOpen()
	{
		base.OnWindowOpen();

		ShownFramesManager.ShownFrames += ShownFramesManager_ShownFrames;
		ProjectStorage.DataCleared += ProjectStorage_DataCleared;
		SceneStorage.ExtensometerCalibrationChanged += SceneStorage_ExtensometerCalibrationChanged;

		// The camera panel and infrared panel are enabled only when the scene has a camera, and,
		// for the latter, when that camera exposes an infrared camera.
		View.SetCameraPanelAvailable(SceneCameraOrNull != null);
		View.SetInfraCameraPanelEnabled(SceneCameraOrNull?.InfraCamera != null);

		View.SetSeekPanelAvailable(!ProjectStorage.IsEmpty);

		UpdateExtensometerCalibrationStatusInUi();
	}



	protected override void OnWindowClose()
	{
		ProjectStorage.DataCleared -= ProjectStorage_DataCleared;
		SceneStorage.ExtensometerCalibrationChanged -= SceneStorage_ExtensometerCalibrationChanged;
		ShownFramesManager.ShownFrames -= ShownFramesManager_ShownFrames;

		base.OnWindowClose();
	}



	protected override void OnTestStateChanging(object sender,
		Domain.Workflow.TestStateEventArgs e)
	{
		base.OnTestStateChanging(sender,
			e);

		switch (e.TestState)
		{
			case Domain.Workflow.DomainTestState.TestStarting:
			case Domain.Workflow.DomainTestState.RecomputeStarting:
				// Reference data must not change while frames are being produced or recomputed;
				// re-enabling happens in OnTestStateChanged once the run stops.
				View.SetReferenceDataEntryEnabled(false);
				break;
		}
	}



	protected override void OnTestStateChanged(object sender,
		Domain.Workflow.TestStateEventArgs e)
	{
		base.OnTestStateChanged(sender,
			e);

		switch (e.TestState)
		{
			case Domain.Workflow.DomainTestState.TestStopped:
			case Domain.Workflow.DomainTestState.RecomputeStopped:
				View.SetSeekPanelAvailable(!ProjectStorage.IsEmpty);
				// After a run, entry is re-enabled only for an unlocked project. The
				// reference-frame check in ShownFramesManager_ShownFrames can narrow this again on
				// the next shown frame.
				View.SetReferenceDataEntryEnabled(!ProjectStorage.ProjectLocked);
				break;
		}
	}



	protected override void OnApplicationStateChanging(UiTestManager.WorkflowState state)
	{
		base.OnApplicationStateChanging(state);

		switch (state)
		{
			case UiTestManager.WorkflowState.HighSpeedDownloadCompleted:
				View.SetSeekPanelAvailable(!ProjectStorage.IsEmpty);
				break;
			case UiTestManager.WorkflowState.PlayerStarting:
				// While playback or video saving runs, the heartbeat stops refreshing the
				// title; the seek event still updates it.
				_playbackInProgress = true;
				break;
			case UiTestManager.WorkflowState.PlayerStopped:
				_playbackInProgress = false;
				break;
			case UiTestManager.WorkflowState.SaveVideoStarting:
				_playbackInProgress = true;
				View.SetResizeEnabledIncludingDockWindow(false);
				break;
			case UiTestManager.WorkflowState.SaveVideoStopped:
				_playbackInProgress = false;
				View.SetResizeEnabledIncludingDockWindow(true);
				break;
		}
	}



	protected override void OnUiHeartBeat()
	{
		base.OnUiHeartBeat();

		// The title is refreshed on every heartbeat except during playback or saving, when only
		// seek events update it.
		if (!_playbackInProgress)
			UpdateWindowInfo(ShownFramesManager.FrameIndexOrNegative, ShownFramesManager.BatchIdOrNegative);
	}



	private void ShownFramesManager_ShownFrames(object sender,
		ShownFramesEventArgs e)
	{
		switch (e.EventType)
		{
			case ShownFramesEventType.CameraFramesArrived:
			case ShownFramesEventType.SeekPerformed:
				// Reference-data entry state is recomputed only when the shown frame is the
				// reference frame; for other frames the previous enabled state and
				// _referenceFramesPresent stay as they were.
				if (e.FrameIndexOrNegative == ProjectStorage.ReferenceFrameIndexOrNegative)
				{
					bool isTestRunning = (TestManager.LiveTestRunning ||
						TestManager.RecomputationRunning);

					// A null entry means one camera's frame is missing, which keeps entry disabled
					// even when no test runs and the project is unlocked.
					_referenceFramesPresent = e.Frames.All(item => item != null);

					View.SetReferenceDataEntryEnabled(!isTestRunning &&
						!ProjectStorage.ProjectLocked &&
						_referenceFramesPresent);
				}
				break;
		}

		switch (e.EventType)
		{
			case ShownFramesEventType.SeekPerformed:
				// Only seeks clear the reference-data modifiers and refresh the title; arriving
				// camera frames leave the title to the heartbeat.
				TestManager.UncheckRefDataModifiersForAllScenes();

				UpdateWindowInfo(e.FrameIndexOrNegative,
					e.BatchIdOrNegative);
				break;
		}
	}



	private void ProjectStorage_DataCleared(object sender,
		EventArgs e)
	{
		bool isTestRunning = (TestManager.LiveTestRunning ||
			TestManager.RecomputationRunning);

		if (ShownFramesManager.FrameIndexOrNegative == ProjectStorage.ReferenceFrameIndexOrNegative)
		{
			// The shown-frames collection is disposed by the using block once the presence check
			// has run.
			using (var shownFrames = ShownFramesManager.GetShownFrames(SceneIndex))
				_referenceFramesPresent = shownFrames.All(item => item != null);
		}

		// Here the enabled state depends only on the running state and _referenceFramesPresent; if
		// the reference frame is not shown, the last stored presence value is reused.
		View.SetReferenceDataEntryEnabled(!isTestRunning &&
			_referenceFramesPresent);
	}



	private void SceneStorage_ExtensometerCalibrationChanged(object sender,
		EventArgs e)
	{
		UpdateExtensometerCalibrationStatusInUi();
	}



	private void UpdateExtensometerCalibrationStatusInUi()
	{
		MeasurementCalibration extensometerCalibration = SceneStorage.ExtensometerCalibration;

		// With no calibration the status is reported as absent with axis Undefined.
		View.UpdateExtensometerCalibrationStatus(
			extensometerCalibration != null,
			extensometerCalibration?.CalibratedAxis ?? MeasurementCalibrationAxis.Undefined
		);
	}



	private void UpdateWindowInfo(int frameIndex,
		int batchId)
	{
		// Only a live test counts here; a running recomputation still gets the non-live frame and
		// batch wording.
		bool isTestRunning = TestManager.LiveTestRunning;
		bool isReference = (frameIndex == ProjectStorage.ReferenceFrameIndexOrNegative);

		int numberOfDiscardedFrames = ProjectStorage.NumberOfDiscardedFrames;

		// What frame do we show?
		int currentFrameId = ((numberOfDiscardedFrames == 0)
			? frameIndex
			: (numberOfDiscardedFrames - 1));

		int totalFrameCount = ((numberOfDiscardedFrames == 0)
			? ProjectStorage.FrameStorage.Count
			: numberOfDiscardedFrames);

		int totalBatchCount = ProjectStorage.FrameStorage.BatchCount;

		// File names are shown only when no camera is running, no live test runs and a concrete
		// frame index exists; otherwise the title shows frame rates.
		bool isNotTestRunning = ((SceneCameraOrNull == null || !SceneCameraOrNull.IsRunning) && !isTestRunning &&
			(currentFrameId >= 0));

		bool framesAreLocal = false;
		var imageFileNames = Array.Empty<string>();

		if (isNotTestRunning)
		{
			// Frame paths are looked up by this scene's camera indices. A frame counts as local
			// only if every path lies under the project directory. A null path array leaves the
			// name list empty, which later shows the not-saved text.
			var cameraFrameIndices = ProjectStorage.FrameStorage.GetCameraFrameIndices(SceneIndex);
			var cameraFramePaths = ProjectStorage.FrameStorage.GetFullFramePaths(currentFrameId);
			if (cameraFramePaths != null)
			{
				var framePaths = cameraFrameIndices
					.Select(id => cameraFramePaths[id]).ToArray();

				framesAreLocal = framePaths.All(path => path.StartsWith(ProjectStorage.FilePaths.ProjectDirPath));

				imageFileNames = framePaths.Select(System.IO.Path.GetFileName).ToArray();
			}
		}

		// Frame rates
		double cameraFps = (double)(SceneCameraOrNull?.Fps.Value ?? 0M);
		double realFps = ProjectServices.FrameRateCounter.GetFps();

		// Dropped and skipped frames
		int droppedFramesCount = ((numberOfDiscardedFrames == 0)
			? ProjectStorage.FrameStorage.GetNumberOfDroppedFrames()
			: 0);

		int skippedFramesCount = ((numberOfDiscardedFrames == 0)
			? SceneStorage.GetNumberOfSkippedFrames()
			: 0);

		// Create text
		string frameText = GetWindowHeaderPrefix() + " " +
			GetCameraNameHeader() + ": " +
			GetFrameInfoHeader(isTestRunning, isReference, currentFrameId, totalFrameCount) +
			GetBatchInfoHeader(isTestRunning, batchId, totalBatchCount) + ", " +
			GetResolutionHeader() + " - " +
			(isNotTestRunning
				? GetImageFileHeader(framesAreLocal, imageFileNames)
				: GetFpsHeader(cameraFps, realFps)) +
			GetDroppedAndSkippedHeader(droppedFramesCount, skippedFramesCount);

		View.Text = frameText;
	}



	private string GetCameraNameHeader()
	{
		// Set camera name as a window header (for debugging purpose)
		var cameraNames = new string[SceneStorage.CameraStorages.Count];

		for (int i = 0; i < cameraNames.Length; i++)
		{
			DeviceCameraInfo deviceInfo = ProjectStorage.FrameStorage.GetCameraInfo(SceneIndex, i);
			cameraNames[i] = !string.IsNullOrWhiteSpace(deviceInfo?.CameraName)
				? deviceInfo.CameraName
				: PresenterStrings.unknownStr;
		}

		// When every camera reports the same name, it appears once, as in [cam1]; different names
		// are joined, as in [cam1 + cam2]. Missing or blank names use the unknown text.
		if (!cameraNames.Any(item => item != cameraNames[0]))
			return string.Concat("[", cameraNames[0], "]");

		else
			return string.Concat("[", string.Join(" + ", cameraNames), "]");
	}



	private static string GetFrameInfoHeader(bool isTestRunning,
		bool isReference,
		int currentFrameId,
		int totalFrameCount)
	{
		// A negative frame index means no stored frame is shown, so a bare live label is used;
		// frame numbers are shown 1-based.
		if (currentFrameId < 0)
			return (PresenterStrings.liveUpperStr + " " + PresenterStrings.frameStr);

		if (isTestRunning)
			return String.Format("{0} {1} {2}", PresenterStrings.liveUpperStr, PresenterStrings.frameStr, (currentFrameId + 1));

		string dataTypeStr = (isReference)
			? PresenterStrings.referenceUpperStr
			: PresenterStrings.deformedUpperStr;

		string frameInfo = string.Format(PresenterStrings.frameOfTotalStr, (currentFrameId + 1), totalFrameCount);

		return (dataTypeStr + " " + frameInfo);
	}



	private static string GetBatchInfoHeader(bool isTestRunning,
		int currentBatchId,
		int totalBatchCount)
	{
		// A single batch or none adds nothing; otherwise the batch id is shown 1-based, with a
		// total only outside live tests.
		if (totalBatchCount <= 1)
			return (String.Empty);

		if (isTestRunning)
			return String.Format(", {0} {1}", PresenterStrings.batchStr, (currentBatchId + 1));

		return (", " + String.Format(PresenterStrings.batchOfTotalStr, (currentBatchId + 1), totalBatchCount));
	}



	private string GetResolutionHeader()
	{
		// Set the resolution of the image
		var resolutions = new string[SceneStorage.CameraStorages.Count];

		for (int i = 0; i < resolutions.Length; i++)
		{
			System.Drawing.Size size = ShownFramesManager.GetShownFrameResolution(SceneIndex, i);
			resolutions[i] = string.Format("{0}x{1}", size.Width, size.Height);
		}

		// Like the camera names, identical resolutions collapse to one, such as 1920x1080;
		// differing ones are joined with " / ".
		if (!resolutions.Any(item => item != resolutions[0]))
			return resolutions[0];

		else
			return string.Join(" / ", resolutions);
	}



	private static string GetImageFileHeader(bool imagesLocal,
		string[] imageFileNames)
	{
		// Local images take precedence over listing names; an empty or null list shows the
		// not-saved text.
		if (imagesLocal)
			return (PresenterStrings.localImagesStr);

		if ((imageFileNames == null) || (imageFileNames.Length == 0))
			return (PresenterStrings.notSaved);

		return string.Join(", ", imageFileNames);
	}



	private static string GetFpsHeader(double cameraFps,
		double realFps)
	{
		// A measured rate of zero or less is shown as idle instead of a number; the camera rate is
		// always printed with two decimals.
		string realStr = (realFps > 0)
			? string.Format("{0}: {1:F2}", PresenterStrings.realStr, realFps)
			: PresenterStrings.idleStr;

		return string.Format("{0:F2} {1} ({2})", cameraFps, PresenterStrings.fpsStr, realStr);
	}



	private static string GetDroppedAndSkippedHeader(int droppedFramesCount,
		int skippedFramesCount)
	{
		// Each nonzero count appends its own comma-prefixed part, so with both zero the result is
		// empty.
		string droppedAndSkipped = String.Empty;

		if (droppedFramesCount > 0)
			droppedAndSkipped += string.Format(", {0} {1}",
				droppedFramesCount, PresenterStrings.framesDropped);

		if (skippedFramesCount > 0)
			droppedAndSkipped += string.Format(", {0} {1}",
				skippedFramesCount, PresenterStrings.framesSkipped);

		return droppedAndSkipped;
	}



	protected abstract string GetWindowHeaderPrefix();
	public abstract void LoadCalibration(string calibrationFilePath);
	public abstract void ToggleCalibration();



	private bool _playbackInProgress;
	private bool _referenceFramesPresent;
}
