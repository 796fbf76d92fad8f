/*
 * Drives the measurement panel and forwards its commands to the test manager and the batch
 * recomputation service. It also keeps the reference-frame lock shown in the view in line with the
 * project. Window open and close attach and detach the UI-state and batch-finished handlers.
 * Project open and closing attach and detach the project, live-parameter and stop-live-test
 * handlers. The lock state is read again when the project opens, when a test or recomputation
 * stops, and when project data is cleared outside a recomputation. Unlocking clears all computed
 * data, so it is refused while a test is running and needs the user's consent.
 */
using System;
using System.Globalization;
using System.Linq;
using log4net;

using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Panels
{
	public class MeasurementPresenter : MasterViewProjectLifetimeAwarePresenter<IMeasurementView>
	{
		private readonly EvraRenApplicationUiServices _appServices;
		private readonly UiStateManager _uiStateManager;
		/// <summary>
		/// Live test parameters taken from HiddenSettings when a project opens and set back to null
		/// when it closes; the saving-interval handler reads them.
		/// </summary>
		private LiveTestParameters _parameters;

		protected MeasurementPresenter(EvraRenApplicationUiServices appServices, IMeasurementView view) : base(appServices, view)
		{
			_appServices = appServices;
			_uiStateManager = appServices.UiStateManager;
		}

		public IUiState UiState => _uiStateManager.CurrentState;

		public bool LiveTestRunning => TestManagerOrNull.LiveTestRunning;

		protected override void OnWindowOpen()
		{
			base.OnWindowOpen();

			_uiStateManager.UiStateChanged += UiStateManager_UiStateChanged;
			_appServices.BatchRecomputationService.RecomputationFinished += BatchRecomputationServiceOnRecomputationFinished;
			// Called right after subscribing, so the view shows the current UI state without
			// waiting for the first change event.
			MasterView.UpdateUiState();
		}

		protected override void OnWindowClose()
		{
			_uiStateManager.UiStateChanged -= UiStateManager_UiStateChanged;
			_appServices.BatchRecomputationService.RecomputationFinished -= BatchRecomputationServiceOnRecomputationFinished;
			base.OnWindowClose();
		}

		protected override void OnProjectOpened()
		{
			// Set live test parameters.
			_parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
			MasterView.SetLiveTestParameters(_parameters);
			
			// Lock ref frame.
			MasterView.SetReferenceFrameLocked(ProjectStorageOrNull.ProjectLocked);

			// Hide post-processing in the mono storages.
			var monoStorages = ProjectStorageOrNull.SceneStorages.OfType<StitchedMonoSceneStorage>();
			// Post-processing is shown only when no stitched mono storage exists; a project
			// holding one stereo and one stitched mono storage therefore hides it.
			MasterView.SetPostProcessingVisible(monoStorages.Any() == false);

			// Change the appearance of the frames (due to the calibration mode).
			MasterView.SetUiToCalibrationMode(ProjectStorageOrNull.ProjectType != ProjectType.Measurement, //artificial target or point cloud calibration 
			                                  snapModeOnly: ProjectStorageOrNull.ProjectType == ProjectType.ExtensometerCalibration);

			// Events.
			ProjectStorageOrNull.DataCleared += ProjectStorage_DataCleared; 
			// The handler is attached to this particular parameters instance, so closing must
			// detach it from the same object before the field is cleared.
			_parameters.SavingIntervalChanged += Parameters_SavingIntervalChanged;
			TestManagerOrNull.StopLiveTestHandler += StopLiveTest;
		}

		protected override void OnProjectClosing()
		{
			ProjectStorageOrNull.DataCleared -= ProjectStorage_DataCleared;
			_parameters.SavingIntervalChanged -= Parameters_SavingIntervalChanged;
			MasterView.SetReferenceFrameLocked(value: false);
			// This must come after the unsubscription above; if the field were cleared first, that
			// line would throw NullReferenceException.
			_parameters = null;
			TestManagerOrNull.StopLiveTestHandler -= StopLiveTest;
		}

		protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
		{
			base.OnTestStateChanged(sender, e);

			// Only the two stop states read the lock again; every other state leaves the
			// reference-frame button as it is.
			switch (e.TestState)
			{
				case DomainTestState.TestStopped:
				case DomainTestState.RecomputeStopped:
					MasterView.SetReferenceFrameLocked(ProjectStorageOrNull.ProjectLocked);
					break;
			}
		}

		public void UnlockReference()
		{
			// The request is ignored without any message while a live test or a recomputation is
			// running.
			if (TestManagerOrNull.LiveTestRunning || TestManagerOrNull.RecomputationRunning)
				return;

			var systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

			// Hide parts of the UI.
			if (RegistrationManager.Instance.IsUiAccessRestricted && systemSettings.RestrictedAccessParameters.HideMeasurementActions)
			{
				MessageReporter.ReportWarning(PresenterBaseStrings.uiAccessRestrictedWarning, PresenterBaseStrings.uiAccessRestrictedWarning);
				return;
			}

			// Now if computed data exists, ask user, if he wants to lose them.
			if (!MessageReporter.ShowYesNoDialogIfNecessary(PresenterBaseStrings.clearComputedDataQuestion,
			                                                systemSettings.DebuggingParameters, x => x.DoNotShowClearComputedDataDialog))
				return;

			// Unlock ref frame.
			ProjectStorageOrNull.UnlockProjectAndClearAllData();
			// This text is fetched for the invariant culture instead of the current UI culture and
			// passed next to the localized one; the null-forgiving operator only silences the
			// nullable warning.
			string unlockingInfoStr = PresenterBaseStrings.ResourceManager.GetString(nameof(PresenterBaseStrings.referenceUnlockedInfo), CultureInfo.InvariantCulture)!;
			MessageReporter.ReportInfoSilent(PresenterBaseStrings.referenceUnlockedInfo, unlockingInfoStr);
		}

		public void SnapNextFrame()
		{
			// Snapping resumes the paused live test; without an open project or a camera set, the
			// call does nothing.
			if (IsProjectOpen && ProjectStorageOrNull.CameraSet != null)
			{
				TestManagerOrNull.ResumePausedLiveTest();
			}
		}

		public bool StartRecomputation()
		{
			return TestManagerOrNull.StartRecomputation(handledRemotely: false);
		}

		public bool StartPostProcessing()
		{
			return TestManagerOrNull.StartPostProcessing(handledRemotely: false);
		}

		public void StopRecomputation()
		{
			TestManagerOrNull.StopRecomputation(handledRemotely: false);
		}

		public bool StartAllProjectRecomputation()
		{
			if (ProjectStorageOrNull == null)
				return false;

			// A second batch cannot start while one is running; the user is told and false is
			// returned.
			if (_appServices.BatchRecomputationService.IsRecomputationRunning)
			{
				MessageReporter.ReportInfo(PresenterStrings.allProjectRecomputeIsRunning, null);
				return false;
			}

			// The open test is saved before the project directory is listed, unless the
			// DoNotAutoSaveProjects debugging flag is set.
			if (!SettingsLocator.Instance.GetSettings<SystemSettings>().DebuggingParameters.DoNotAutoSaveProjects)
				ProjectManager.SaveCurrentTestIfOpen();

			var files = ProjectStorageOrNull.FilePaths.GetAllProjectsInProjectDir();
			_appServices.BatchRecomputationService.Start(files);
			return true;

		}

		public void StopAllProjectRecomputation()
		{
			if (!_appServices.BatchRecomputationService.IsRecomputationRunning)
			{
				MessageReporter.ReportInfo(PresenterStrings.allProjectRecomputeIsNotRunning, null);
				return;
			}

			_appServices.BatchRecomputationService.Stop();
		}

		/// <summary>
		/// Re-raises the test manager's stop request to this presenter's own subscribers, passing
		/// null for both the sender and the arguments.
		/// </summary>
		public event EventHandler StopLiveTestHandler;
		private void StopLiveTest(object sender, EventArgs e)
		{
			StopLiveTestHandler?.Invoke(null, null);
		}

		private void UiStateManager_UiStateChanged(object sender, EventArgs e)
		{
			MasterView.UpdateUiState();
		}

		private void ProjectStorage_DataCleared(object sender, EventArgs e)
		{
			// If we are in middle of recomputation - do not lock the ref frame btn.
			if (TestManagerOrNull.RecomputationRunning)
				return;

			MasterView.SetReferenceFrameLocked(ProjectStorageOrNull.ProjectLocked);
		}

		private void Parameters_SavingIntervalChanged(object sender, EventArgs e)
		{
			MasterView.SetLiveTestParameters(_parameters);
		}

		private void BatchRecomputationServiceOnRecomputationFinished(object sender, BatchRecomputationFinishedArgs e)
		{
			// A batch without errors ends quietly; otherwise each error goes on its own line of a
			// single message, so two failed projects give a two-line report.
			if (e.Errors.Count == 0)
				return;
			var failedProjects = string.Join(Environment.NewLine, e.Errors);
			MessageReporter.ReportInfo(failedProjects, null);
		}
	}
}
