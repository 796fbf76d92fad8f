/*
 * Drives the main application window: it turns user commands from IApplicationMainWindowView into
 * calls on the project manager, test manager, settings locator and device objects, and pushes
 * state back into the view. Opening and closing the window subscribes and unsubscribes handlers
 * for settings, sync box, version check, licence and UI state, while opening and closing a project
 * does the same for storage and test-manager events and sets which view groups are usable.
 * Settings notifications are compared against snapshot fields, so only a real change leads to a
 * restart or camera reinitialisation prompt. Prompts raised while CommitChangesInSettings runs are
 * held in flags and shown after the commit returns. Most commands expect an open project and reach
 * it through ProjectStorageOrNull and TestManagerOrNull.
 */
namespace EvraRen.Presenter.Windows
{
	using EvraRen.LicenseManager;
	using Utils;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel.Design;
	using System.Globalization;
	using System.IO;
	using System.IO.Compression;
	using System.Linq;
	using System.Media;
	using EvraRen.Domain.Cameras;
	using EvraRen.Domain.Cameras.CameraTypes;
	using EvraRen.Domain.DataTypes;
	using EvraRen.Domain.DataTypes.Primitives;
	using EvraRen.Domain.DataTypes.Settings;
	using EvraRen.Domain.DataTypes.Settings.ExportParameters;
	using EvraRen.Domain.DataTypes.TrackedData;
	using EvraRen.Domain.HwDevices;
	using EvraRen.Domain.Repository;
	using EvraRen.Domain.Repository.Import;
	using EvraRen.Domain.Repository.Scenes;
	using EvraRen.Domain.Testers;
	using EvraRen.Domain.Workflow;
	using EvraRen.Presenter.Base;
	using EvraRen.Presenter.Base.DataTypes;
	using EvraRen.Presenter.Base.Properties;
	using EvraRen.Presenter.Base.Services;
	using EvraRen.Presenter.Base.Services.UiStates;
	using EvraRen.Presenter.Dialogs.Views;
	using EvraRen.Presenter.Properties;
	using EvraRen.Presenter.Services;
	using EvraRen.Presenter.Windows.Views;
	using EvraRen.Presenter.Wizards.Views;
	using EvraRen.Utilities;
	using EvraRen.Utilities.DomainTools;
	using InputOutputHelper;

	/// <summary>
	/// UI Workflow controller of the MainForm.
	/// </summary>
	public class MainPresenter : Presenter.MasterViewProjectLifetimeAwarePresenter<IApplicationMainWindowView>
	{
		/// <summary>
		/// Upper bound on the recent-projects entries handed to the view; with 14 stored paths,
		/// RefreshRecentProjects passes only the first 10.
		/// </summary>
		private const int MaxRecentProjectCount = 10;

		/// <summary>
		/// Shared instance; its VersionCheckFinished event is handled by OVC_NewVersionFound, and
		/// PreformAppVersionCheck starts its check.
		/// </summary>
		private readonly OnlineVersionChecker _ovc = OnlineVersionChecker.Instance;
		/// <summary>
		/// OnProjectOpened adds every opened project path to this list, and LoadRecentProject
		/// removes paths whose file no longer exists.
		/// </summary>
		private readonly RecentFilesManager _recentFilesManager = new RecentFilesManager();
		/// <summary>
		/// Supplies the current licence and mapper for the title, the trial check and the downloads
		/// page; its UiAccessChanged event rebuilds the title.
		/// </summary>
		private readonly RegistrationManager _registrationManager = RegistrationManager.Instance;
		/// <summary>
		/// Resolved once at construction and used as the baseline source for every snapshot
		/// comparison; the public SystemSettings property asks the locator again on each read
		/// instead.
		/// </summary>
		private readonly SystemSettings _systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

		/// <summary>
		/// Looked up in the device manager by the constructor; its connection state gates the
		/// sync-box panel, and it is reconnected or disconnected when sync-box settings change.
		/// </summary>
		private readonly DigitalSyncBox _digitalSyncBox;
		/// <summary>
		/// Queried on every UI heartbeat and before a live test starts; UpdateApplicationTitle
		/// points it at the project path, or at an empty path when no project is open.
		/// </summary>
		private readonly DiskSpaceInfoProvider _diskSpaceInfoExpensiveProvider;
		private readonly UiStateManager _uiStateManager;
		private readonly IViewFactory _viewFactory;
		/// <summary>
		/// True only for the duration of the system-settings commit in CommitChangesInSettings;
		/// while it is set, the two prompt methods record a flag instead of showing a dialog.
		/// </summary>
		private bool _commitSettingsInProgress;
		/// <summary>
		/// Set by PromptRestartNowOrLater during a commit; CommitChangesInSettings reads it after
		/// the commit and resets it.
		/// </summary>
		private bool _promptRestart;
		/// <summary>
		/// Set by PromptReinitializeCamerasNowOrLater during a commit; it is cleared without
		/// prompting when a restart prompt is shown, so the user gets at most one question per
		/// commit.
		/// </summary>
		private bool _promptReinitializeCameras;

		/// <summary>
		/// Baseline for the relay timeout; a different value in a UsbRelayParameters notification
		/// leads to a restart prompt.
		/// </summary>
		private int _lastUsbRelayCommunicationTimeout;

		/// <summary>
		/// Together with the CPU core limit below, this is the baseline for ApplicationParameters
		/// notifications; a change in either prompts a restart.
		/// </summary>
		private SupportedLanguage _lastLanguage;
		private int _lastCpuCoreLimit;

		// Camera Types
		private object _lastEthernetCameraParams;
		/// <summary>
		/// Each camera field holds a Clone of the matching settings object, taken here and again
		/// whenever a change is found. SystemSettings_PropertyChanged compares the live objects to
		/// these with Equals, and all six must match before a notification is ignored.
		/// </summary>
		private object _lastBaslerCameraParams;
		private object _lastPhotronCameraParams;
		private object _lastPhantomCameraParams;
		private object _lastDirectShowCameraParams;
		private object _lastIdsCameraParams;

		// Testing machine
		private TestingMachineType _lastActiveTestingMachine;
		/// <summary>
		/// Testing machine snapshots. The active machine type is compared with ==, and the
		/// remaining objects are compared with Equals; any difference prompts a restart.
		/// </summary>
		private object _lastDoliEdcParameters;
		private object _lastAnalogInputParameters;
		private object _lastDigitalInputComPortParameters;
		private object _lastDigitalInputFormat;

		/// <summary>
		/// Starts as a Clone of the device's own SyncParameters connection. Later it is replaced by
		/// a Clone of SystemSettings.SyncBoxParameters.ConnectionParameters each time those differ
		/// from it.
		/// </summary>
		private object _lastSyncBoxConnectionParams;
		private object _lastUsbRelayConnectionParams;

		// New Project Dialog Result
		private bool _reopenDialog;

		/// <summary>
		/// Captures the view factory and UI state manager and takes every baseline snapshot before
		/// any settings handler is attached. The sync box found here is dereferenced immediately,
		/// so construction expects the device manager to hold one.
		/// </summary>
		protected MainPresenter(EvraRenApplicationUiServices appServices, IApplicationMainWindowView view)
			: base(appServices, view)
		{
			_viewFactory = appServices.ViewFactory;
			_uiStateManager = appServices.UiStateManager;

			_lastUsbRelayCommunicationTimeout = _systemSettings.UsbRelayParameters.CommunicationTimoutMs;
			_lastLanguage = _systemSettings.ApplicationParameters.Language;
			_lastCpuCoreLimit = _systemSettings.ApplicationParameters.CpuCoreLimit;

			CameraParameters cameraParams = _systemSettings.CameraParameters;
			_lastEthernetCameraParams = cameraParams.EthernetCameraParameters.Clone();
			_lastBaslerCameraParams = cameraParams.BaslerCameraParameters.Clone();
			_lastPhotronCameraParams = cameraParams.PhotronCameraParameters.Clone();
			_lastPhantomCameraParams = cameraParams.PhantomCameraParameters.Clone();
			_lastDirectShowCameraParams = cameraParams.DirectShowCameraParameters.Clone();
			_lastIdsCameraParams = cameraParams.IDSCameraParameters.Clone();

			TestingMachineParameters testingMachineParams = _systemSettings.TestingMachineParameters;
			_lastActiveTestingMachine = testingMachineParams.ActiveTestingMachine;
			_lastDoliEdcParameters = testingMachineParams.DoliEdcParameters.Clone();
			_lastAnalogInputParameters = testingMachineParams.AnalogInputParameters.Clone();
			_lastDigitalInputComPortParameters = testingMachineParams.DigitalInputComPortParameters.Clone();
			_lastDigitalInputFormat = testingMachineParams.DigitalInputFormat.Clone();

			// The sync box is resolved before its connection snapshot is taken on the next line,
			// because that snapshot reads the device's SyncParameters.
			_digitalSyncBox = appServices.DeviceManager.FindDeviceOfType<DigitalSyncBox>();
			_lastSyncBoxConnectionParams = _digitalSyncBox.SyncParameters.ConnectionParameters.Clone();
			_lastUsbRelayConnectionParams = _systemSettings.UsbRelayParameters.ConnectionParameters.Clone();

			_diskSpaceInfoExpensiveProvider = new DiskSpaceInfoProvider();
		}

		// ReSharper disable once SuggestBaseTypeForParameter
		private SyncedCameraSet SyncSet
		{
			// Null when no project is open or when the open project has no camera set. The null
			// result lets project open and close skip the sync-state subscription for projects
			// without cameras.
			get
			{
				return IsProjectOpen && ProjectStorageOrNull.CameraSet != null
					? ProjectStorageOrNull.CameraSet.SyncedCameras : null;
			}
		}

		/// <summary>
		/// Handlers are attached before the first UpdateUiState and title update, so later changes
		/// reach the view. The title is built with isClosing true, which gives an empty project
		/// path at startup.
		/// </summary>
		protected override void OnWindowOpen()
		{
			base.OnWindowOpen();

			_digitalSyncBox.ErrorOccured += DigitalSyncBox_ErrorOccured;
			_systemSettings.PropertyChanged += SystemSettings_PropertyChanged;
			_ovc.VersionCheckFinished += OVC_NewVersionFound;
			_registrationManager.UiAccessChanged += RegistrationManager_UiAccessChanged;
			_uiStateManager.UiStateChanged += UiStateManager_UiStateChanged;

			MasterView.SetTestingMachineGroupAvailable(AppUiServices.TestingMachineManager.TestingMachine.GetIsConnected());
			MasterView.UpdateUiState();
			PreformAppVersionCheck(false);
			RefreshRecentProjects();
			UpdateApplicationTitle(true);
		}

		/// <summary>
		/// Detaches exactly the five handlers attached in OnWindowOpen. Without this, the shared
		/// settings, licence and version-check instances would keep calling into this presenter
		/// after its window is gone.
		/// </summary>
		protected override void OnWindowClose()
		{
			_digitalSyncBox.ErrorOccured -= DigitalSyncBox_ErrorOccured;
			_systemSettings.PropertyChanged -= SystemSettings_PropertyChanged;
			_ovc.VersionCheckFinished -= OVC_NewVersionFound;
			_registrationManager.UiAccessChanged -= RegistrationManager_UiAccessChanged;
			_uiStateManager.UiStateChanged -= UiStateManager_UiStateChanged;

			base.OnWindowClose();
		}

		/// <summary>
		/// Runs on announced test transitions. When a test or recompute starts, calibration
		/// projects switch the view to their calibration panel. When either one stops, this decides
		/// whether computed data is kept and saved or cleared.
		/// </summary>
		protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
		{
			base.OnTestStateChanging(sender, e);

			switch (e.TestState)
			{
				case DomainTestState.TestStarting:
				case DomainTestState.RecomputeStarting:
					if (ProjectStorageOrNull.ProjectType == ProjectType.ExtensometerCalibration)
					{
						MasterView.ShowExtensometerCalibrationPanel();
					}
					else if (ProjectStorageOrNull.ProjectType == ProjectType.ThermalCalibration)
					{
						MasterView.ShowThermalCalibrationPanel();
					}
					break;

				case DomainTestState.TestStopped:
					MessageReporter.HideProgressBar();

					HiddenSettings settings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
					// In the offline-emulation run mode, no frames are saved and no data is
					// cleared or saved; only the stop info below is reported.
					if (settings.LiveTestParameters.RunMode != LiveTestRunMode.EmulateOfflineProject)
					{
						TestManagerOrNull.SaveBufferedFramesIfAny();

						// The filter keeps storages that have a reference, but only while
						// DataComputed is true. When it is false the array is empty, the clear
						// branch is skipped, and the project is only auto-saved.
						ISceneStorage[] validStorages = ProjectStorageOrNull.SceneStorages
							.Where(item => settings.LiveTestParameters.DataComputed && !item.ReferenceEmpty).ToArray();

						// Any guards against the empty case, where All alone would be true.
						// Example: two storages with references, both failed, gives clear and
						// save; one succeeded gives a plain save.
						if (validStorages.Any() && validStorages.All(item => !item.ComputationSucceeded))
						{
							// Data is cleared before the save below, so the saved project holds no
							// failed results.
							ProjectStorageOrNull.ClearAllData(false, false);
							if (!_systemSettings.DebuggingParameters.DoNotAutoSaveProjects)
							{
								ProjectManager.SaveCurrentTestIfOpen();
							}

							// A stop handled remotely gets a silent info message instead of a
							// warning; local stops show the warning plus its hint.
							if (!e.HandledRemotely)
							{
								MessageReporter.ReportWarning(PresenterBaseStrings.noValidDataComputedWarning + " "
									+ PresenterBaseStrings.noValidDataComputedHint, null);
							}
							else
							{
								MessageReporter.ReportInfoSilent(PresenterBaseStrings.noValidDataComputedWarning, null);
							}
						}
						else if (!_systemSettings.DebuggingParameters.DoNotAutoSaveProjects)
						{
							ProjectManager.SaveCurrentTestIfOpen();
						}
					}

					// As everywhere in this class, the localized text goes first and the
					// invariant-culture version of the same resource goes second, so a report
					// carries both.
					string reportMessage = PresenterBaseStrings.ResourceManager.GetString("stoppedTestInfo", CultureInfo.InvariantCulture);
					MessageReporter.ReportInfoSilent(PresenterBaseStrings.stoppedTestInfo, reportMessage);
					break;

				case DomainTestState.RecomputeStopped:
					MessageReporter.HideProgressBar();

					// A recompute counts as usable when at least one storage succeeded, and then
					// the project is auto-saved. If none succeeded, all data is cleared and no
					// save is made on this path.
					if (ProjectStorageOrNull.SceneStorages.Any(item => item.ComputationSucceeded))
					{
						if (!_systemSettings.DebuggingParameters.DoNotAutoSaveProjects)
						{
							ProjectManager.SaveCurrentTestIfOpen();
						}
					}
					else
					{
						ProjectStorageOrNull.ClearAllData(false, false);

						if (!e.HandledRemotely)
						{
							MessageReporter.ReportWarning(PresenterBaseStrings.recomputationFailedWarning + " "
															+ PresenterBaseStrings.recomputationFailedHint, null);
						}
						else
						{
							MessageReporter.ReportInfoSilent(PresenterBaseStrings.recomputationFailedWarning, null);
						}
					}

					reportMessage = PresenterBaseStrings.ResourceManager.GetString("recomputationStoppedInfo", CultureInfo.InvariantCulture);
					MessageReporter.ReportInfoSilent(PresenterBaseStrings.recomputationStoppedInfo, reportMessage);
					break;
			}
		}

		/// <summary>
		/// Runs after a transition has taken effect. A test or recompute start saves the project
		/// first unless auto-save is disabled, and then shows the running state. Only a recompute
		/// stop refreshes the synchronization controls.
		/// </summary>
		protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
		{
			base.OnTestStateChanged(sender, e);
			switch (e.TestState)
			{
				case DomainTestState.TestStarting:
				case DomainTestState.RecomputeStarting:
					if (!_systemSettings.DebuggingParameters.DoNotAutoSaveProjects)
					{
						ProjectManager.SaveCurrentTestIfOpen();
					}
					MasterView.ShowTestRunning(true);
					break;

				case DomainTestState.TestInitialized:
					MasterView.ShowTestRunning(true);
					break;

				case DomainTestState.RecomputeStopped:
					UpdateSynchronizationControls(false);
					MasterView.ShowTestRunning(false);
					break;

				case DomainTestState.TestStopped:
				case DomainTestState.TestStopping:
					MasterView.ShowTestRunning(false);
					break;
			}
		}

		/// <summary>
		/// Every subscription here is mirrored in OnProjectClosing. The project path is added to
		/// the recent list before the list is redrawn, so the new entry appears at once.
		/// </summary>
		protected override void OnProjectOpened()
		{
			if (SyncSet != null)
			{
				SyncSet.SyncStateChanged += SyncedCameraSet_SyncStateChanged;
			}

			ProjectStorageOrNull.FilePaths.ProjectRenamed += FilePaths_ProjectRenamed;
			ProjectStorageOrNull.FrameStorage.FramesSavingFailedAsync += FrameStorage_FramesSavingFailedAsync;
			TestManagerOrNull.LongOperationProgressed += TestManager_ProgressChanged;
			TestManagerOrNull.ComputationFailedAsync += TestManager_ComputationFailedAsync;
			_recentFilesManager.AddToRecentlyUsedList(ProjectStorageOrNull.FilePaths.ProjectFilePath);
			RefreshRecentProjects();

			UpdateApplicationTitle(false);
			UpdateSynchronizationControls(false);
			// Filtering is only offered for measurement projects that already hold scene
			// storages.
			MasterView.SetFilteringGroupsEnabled(ProjectStorageOrNull.ProjectType == ProjectType.Measurement &&
													ProjectStorageOrNull.SceneStorages.Count > 0);
			MasterView.SetExtensometerCalibrationGroupEnabled(ProjectStorageOrNull.ProjectType == ProjectType.ExtensometerCalibration);
			MasterView.SetThermalCalibrationGroupEnabled(ProjectStorageOrNull.ProjectType == ProjectType.ThermalCalibration);
			MasterView.RestoreCollapsedMinorGroups();
			// The notes group is usable only if the notes RTF file exists when the project opens.
			MasterView.SetProjectGroupsAvailable(true, File.Exists(ProjectStorageOrNull.FilePaths.NotesRtfFilePath));
			// Any type other than Measurement, which covers both calibration types, puts the view
			// in calibration mode.
			MasterView.SetUiToCalibrationMode(ProjectStorageOrNull.ProjectType != ProjectType.Measurement);
		}

		/// <summary>
		/// Detaches handlers while ProjectStorageOrNull is still reachable. Passing true to the
		/// title and sync updates makes them treat the still-open project as gone.
		/// </summary>
		protected override void OnProjectClosing()
		{
			if (SyncSet != null)
			{
				SyncSet.SyncStateChanged -= SyncedCameraSet_SyncStateChanged;
			}

			ProjectStorageOrNull.FilePaths.ProjectRenamed -= FilePaths_ProjectRenamed;
			ProjectStorageOrNull.FrameStorage.FramesSavingFailedAsync -= FrameStorage_FramesSavingFailedAsync;
			TestManagerOrNull.LongOperationProgressed -= TestManager_ProgressChanged;
			TestManagerOrNull.ComputationFailedAsync -= TestManager_ComputationFailedAsync;

			UpdateApplicationTitle(true);
			UpdateSynchronizationControls(true);
			MasterView.SetFilteringGroupsEnabled(false);
			MasterView.SetExtensometerCalibrationGroupEnabled(false);
			MasterView.CollapseAllMinorGroups();
			MasterView.SetProjectGroupsAvailable(false, false);
		}

		/// <summary>
		/// Updates the title of the main application window according to project state.
		/// </summary>
		private void UpdateApplicationTitle(bool isClosing)
		{
			// isClosing forces an empty path even though the project is still open during
			// OnProjectClosing. Example: product name, platform text, version 3.2 and no project
			// give a title ending in "3.2 - []".
			string projectPath = IsProjectOpen && !isClosing ? ProjectStorageOrNull.FilePaths.ProjectFilePath : string.Empty;
			Version version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
			LicenseInfo licenseInfo = _registrationManager.CurrentLicense;
			ILicenseMapper licenseMapper = _registrationManager.CurrentMapper;
			string title = string.Format("{0} {1} {2}.{3} - [{4}]",
											licenseMapper.ProductName,
											"x64",
											version.Major,
											version.Minor,
											projectPath);

			// The customer company is appended only when the licence carries customer info, and
			// the restricted-access note is always appended last.
			if (licenseInfo.CustomerInfo != null)
			{
				title += " - " + licenseInfo.CustomerInfo.CompanyName;
			}

			if (_registrationManager.IsUiAccessRestricted)
			{
				title += " (" + PresenterStrings.restrictedAccessStr + ")";
			}

			MasterView.Text = title;

			// The disk-space provider follows the project's path. Each rename or licence change
			// updates it again through the same call.
			_diskSpaceInfoExpensiveProvider.SetDrive(projectPath);
		}

		/// <summary>
		/// Free space is pushed to the view on every beat, even with no test manager; the early
		/// return skips only the stop check. A running live test is stopped when the status is
		/// Fail.
		/// </summary>
		protected override void OnUiHeartBeat()
		{
			base.OnUiHeartBeat();

			DiskSpaceInfo diskInfo = QueryDiskSpaceInfo();
			MasterView.SetDiskSpaceInfo(diskInfo);

			if (TestManagerOrNull == null)
			{
				return; // anti-crash
			}

			if (TestManagerOrNull.LiveTestRunning && diskInfo.Status == DiskSpaceInfoStatus.Fail)
			{
				// Both flags are true here, while the user-initiated StopLiveTest passes false as
				// the second argument.
				TestManagerOrNull.StopLiveTest(true, true);
				string reportMessage = PresenterStrings.ResourceManager.GetString("testStoppedBecauseDiskSpaceIsRunningOut", CultureInfo.InvariantCulture);
				MessageReporter.ReportWarning(PresenterStrings.testStoppedBecauseDiskSpaceIsRunningOut, reportMessage);
			}
		}

		public IUiState UiState
		{
			get { return _uiStateManager.CurrentState; }
		}

		public SystemSettings SystemSettings
		{
			get { return SettingsLocator.Instance.GetSettings<SystemSettings>(); }
		}

		/// <summary>
		/// Null when no project is open. ComputationSettings below is also null for a locked
		/// project, so callers cannot edit computation settings of locked projects through it.
		/// </summary>
		public PresentationSettings PresentationSettings
		{
			get { return IsProjectOpen ? SettingsLocator.Instance.GetSettings<PresentationSettings>() : null; }
		}

		public ComputationSettings ComputationSettings
		{
			get
			{
				return IsProjectOpen && !ProjectStorageOrNull.ProjectLocked
					? SettingsLocator.Instance.GetSettings<ComputationSettings>()
					: null;
			}
		}

		public bool TimeSliceMarkSet
		{
			get { return IsProjectOpen && ProjectStorageOrNull.TimeSliceMark.HasValue; }
		}

		/// <summary>
		/// True only for an open project that has no camera set. With no project open it is false,
		/// not true.
		/// </summary>
		public bool IsProjectOffline
		{
			get { return IsProjectOpen && ProjectStorageOrNull.CameraSet == null; }
		}

		public ProjectFilePaths FilePaths
		{
			get { return IsProjectOpen ? ProjectStorageOrNull.FilePaths : null; }
		}

		/// <summary>
		/// Returns null for no project, an empty storage, or a null path list for the reference
		/// frame; otherwise it returns a new array built from the list.
		/// </summary>
		public string[] ReferenceFrameFilePaths
		{
			get
			{
				if (!IsProjectOpen || ProjectStorageOrNull.IsEmpty)
				{
					return null;
				}

				IReadOnlyList<string> paths = ProjectStorageOrNull.FrameStorage.GetFullFramePaths(ProjectStorageOrNull.ReferenceFrameIndexOrNegative);
				return paths == null ? null : paths.ToArray();
			}
		}

		/// <summary>
		/// Zero when no project is open, so callers get no frames rather than an error.
		/// </summary>
		public int FrameCount
		{
			get { return IsProjectOpen ? ProjectStorageOrNull.FrameStorage.Count : 0; }
		}

		/// <summary>
		/// A new instance is built on every read from the current licence mapper, so it reflects a
		/// licence import without caching.
		/// </summary>
		public AppFilePaths AppFilePaths
		{
			get { return new AppFilePaths(_registrationManager.CurrentMapper); }
		}

		public IViewFactory ViewFactory
		{
			get { return _viewFactory; }
		}

		/// <summary>
		/// Combines current free megabytes, the estimated data flow rate (null when there is no
		/// test manager) and the two time thresholds; DiskSpaceInfo.Create decides the status. Used
		/// both by the heartbeat and before a live test.
		/// </summary>
		private DiskSpaceInfo QueryDiskSpaceInfo()
		{
			ApplicationParameters appParams = _systemSettings.ApplicationParameters;
			return DiskSpaceInfo.Create(_diskSpaceInfoExpensiveProvider.QueryFreeDiskSpaceMB(),
										TestManagerOrNull?.GetTotalEstimatedDataFlowRateMBperS(),
										appParams.FreeDiskSpaceTimeThresholdForFail,
										appParams.FreeDiskSpaceTimeThresholdForWarning);
		}

		public void SaveCurrentTestIfOpen()
		{
			ProjectManager.SaveCurrentTestIfOpen();
		}

		/// <summary>
		/// Images and data are always copied. The copy runs only on Ok, and the using block
		/// disposes the dialog on every path.
		/// </summary>
		public void SaveCurrentTestAs()
		{
			using (ICopyProjectDialogView copyProjectView = ViewFactory.CreateWindow<ICopyProjectDialogView>(MasterView.Id))
			{
				copyProjectView.ForceCopyImagesAndData = true;
				if (copyProjectView.ShowModal() == EnhancedDialogResult.Ok)
				{
					ProjectManager.CopyProject(copyProjectView.ModalData);
				}
			}
		}

		/// <summary>
		/// Three gates run in order, and each may ask the user: the high-speed question, then disk
		/// space, then the clear confirmation. The first refusal returns false before the test
		/// manager is touched.
		/// </summary>
		public bool StartLiveTest(bool startTestingMachine)
		{
			// Checks if we are dealing with HS camera and asks user
			// if we want to start test in normal or preview mode.
			if (!StartInHighSpeedPreviewModeIfHsCameraConnected())
			{
				return false;
			}

			if (!CheckAvailableDiscSpace())
			{
				return false;
			}

			if (!CanBeStorageCleared())
			{
				return false;
			}

			// The caller's testing-machine choice is forwarded, with false as the second argument.
			return TestManagerOrNull.StartLiveTest(startTestingMachine, false);
		}

		public void ResumeInitializedLiveTest(bool startTestingMachine)
		{
			TestManagerOrNull.StartInitializedLiveTest(startTestingMachine);
		}

		public void StopLiveTest(bool stopTestingMachine)
		{
			TestManagerOrNull.StopLiveTest(stopTestingMachine, false);
		}

		/// <summary>
		/// The save happens only when auto-save is enabled, while the close is unconditional, so
		/// unsaved changes are dropped when auto-save is off.
		/// </summary>
		public void CloseProjectIfAny()
		{
			if (!_systemSettings.DebuggingParameters.DoNotAutoSaveProjects)
			{
				ProjectManager.SaveCurrentTestIfOpen();
			}
			ProjectManager.AbsoluteCloseProjectIfAny();
		}

		/// <summary>
		/// With a project open, the user is first warned that it will be closed, and No cancels.
		/// The library rebuild and initialization error report run inside a blocking operation that
		/// shows the reinitializing text.
		/// </summary>
		public void ReinitializeCameras()
		{
			if (ProjectStorageOrNull != null)
			{
				if (MessageReporter.ReportWarningYesNo(PresenterStrings.reinitCamerasCloseProject, null) == EnhancedDialogResult.No)
				{
					return;
				}
			}

			MessageReporter.RunBlockingWithReporting(
				() =>
					{
						AppUiServices.RecreateCameraLibrary();
						AppUiServices.ReportInitializationErrorsIfAny();
						string reportMessage = PresenterStrings.ResourceManager.GetString("camerasReinitializedInfo", CultureInfo.InvariantCulture);
						MessageReporter.ReportInfoSilent(PresenterStrings.camerasReinitializedInfo, reportMessage);
					},
				PresenterStrings.reinitializingCamerasInfo);
		}

		public void CreateNewProject(string projectFilePath,
								PresentationSettings presentationSettings,
								ComputationSettings computationSettings,
								SceneSetup selectedCameras,
								ProjectType projectType)
		{
			ProjectManager.CreateNewProject(projectFilePath, presentationSettings, computationSettings, selectedCameras, projectType);
		}

		/// <summary>
		/// A silent load skips the save-current-project question and passes silence on to the
		/// project manager.
		/// </summary>
		public void LoadExistingProject(string projectPath, bool reportSilent = false)
		{
			if (!reportSilent)
			{
				ProjectManager.AskSaveProjectQuestion();
			}

			ProjectManager.LoadExistingProject(projectPath, reportSilent);
		}

		/// <summary>
		/// A missing file is not loaded. It is dropped from the recent list, the menu is redrawn,
		/// and a warning is shown.
		/// </summary>
		public void LoadRecentProject(string projectPath)
		{
			if (File.Exists(projectPath))
			{
				LoadExistingProject(projectPath);
				return;
			}

			_recentFilesManager.RemoveFromRecentlyUsedList(projectPath);
			RefreshRecentProjects();

			string reportMessage = PresenterStrings.ResourceManager.GetString("recentProjectMissingWarning", CultureInfo.InvariantCulture);
			MessageReporter.ReportWarning(PresenterStrings.recentProjectMissingWarning, reportMessage);
		}

		public void ImportFilesOrVideo(string projectFilePath,
								PresentationSettings presentationSettings,
								ComputationSettings computationSettings,
								SceneSetup selectedCameras,
								ITimestampProvider timestampSource,
								bool copyImageFiles,
								bool importSensorDataIfAvailable)
		{
			ProjectManager.ImportFilesOrVideo(
				projectFilePath, presentationSettings, computationSettings, selectedCameras, timestampSource,
				copyImageFiles, importSensorDataIfAvailable, false);
		}

		/// <summary>
		/// Confirmation depends on state. A locked project asks to clear computed data. Otherwise,
		/// if any scene's first camera already has reference data, the user is asked before it is
		/// overwritten. The selector names the debugging flag the reporter consults for that
		/// question.
		/// </summary>
		public void ImportProbes(string projectFilePath)
		{
			SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
			if (ProjectStorageOrNull.ProjectLocked)
			{
				if (!MessageReporter.ShowYesNoDialogIfNecessary(
					PresenterBaseStrings.clearComputedDataQuestion, systemSettings.DebuggingParameters,
					x => x.DoNotShowClearComputedDataDialog))
				{
					// user does not want to clear computed data so we cancel whole exporting
					return;
				}
			}
			else if (ProjectStorageOrNull.SceneStorages.Any(storage => !storage.CameraStorages[0].ReferenceData.IsEmpty))
			{
				// If probe(s) exist we must ask before writing new probes over existing.
				if (!MessageReporter.ShowYesNoDialogIfNecessary(
					PresenterStrings.clearExistingProbesQuestion, systemSettings.DebuggingParameters,
					x => x.DoNotShowClearAllDialog))
				{
					// user does not want to clear data, so we cancel whole exporting
					return;
				}
			}

			MessageReporter.RunBlockingWithReporting(() =>
				{
					// Each failure result is reported as the generic failure text plus its reason,
					// and success is reported as info. A result not listed here produces no
					// message.
					var result = ProbeImporterService.ImportProbes(ProjectStorageOrNull, ShownFramesManagerOrNull, projectFilePath);
					switch (result)
					{
						case ImportProbesResult.LoadProjectFailed:
							string origReason = PresenterStrings.ResourceManager.GetString("probeImportLoadProjectFailed", CultureInfo.InvariantCulture);
							ReportProbeImportError(PresenterStrings.probeImportLoadProjectFailed, origReason);
							break;

						case ImportProbesResult.BadProjectType:
							origReason = PresenterStrings.ResourceManager.GetString("probeImportBadProjectType", CultureInfo.InvariantCulture);
							ReportProbeImportError(PresenterStrings.probeImportBadProjectType, origReason);
							break;

						case ImportProbesResult.FramesMissing:
							origReason = PresenterStrings.ResourceManager.GetString("referenceFramesMissingWarning", CultureInfo.InvariantCulture);
							ReportProbeImportError(PresenterStrings.referenceFramesMissingWarning, origReason);
							break;

						case ImportProbesResult.ConfigurationDoesNotMatch:
							origReason = PresenterStrings.ResourceManager.GetString("probeImportConfigurationDoesNotMatch", CultureInfo.InvariantCulture);
							ReportProbeImportError(PresenterStrings.probeImportConfigurationDoesNotMatch, origReason);
							break;

						case ImportProbesResult.Success:
							string reportMessage = PresenterStrings.ResourceManager.GetString("probeImportSuccessInfo", CultureInfo.InvariantCulture);
							MessageReporter.ReportInfo(PresenterStrings.probeImportSuccessInfo, reportMessage);
							break;
					}
				},
				PresenterStrings.loadingProbesInfo);
		}

		/// <summary>
		/// Builds the localized and invariant messages in parallel as "failed" text, a space, and
		/// the reason, in the same order in both.
		/// </summary>
		private void ReportProbeImportError(string reasonMsg, string origReasonMsg)
		{
			string reportMessage = PresenterStrings.ResourceManager.GetString("probeImportFailedWarning", CultureInfo.InvariantCulture);
			MessageReporter.ReportWarning(PresenterStrings.probeImportFailedWarning + " " + reasonMsg,
				reportMessage + " " + origReasonMsg);
		}

		/// <summary>
		/// Only a locked project needs confirmation. Loading the other file happens inside the
		/// blocking operation, and the current data is unlocked and cleared only after that load
		/// succeeds, so a bad file leaves it untouched.
		/// </summary>
		public void ImportProjectSettings(string projectFilePath)
		{
			SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
			if (ProjectStorageOrNull.ProjectLocked)
			{
				if (!MessageReporter.ShowYesNoDialogIfNecessary(
					PresenterBaseStrings.clearComputedDataQuestion, systemSettings.DebuggingParameters,
					x => x.DoNotShowClearComputedDataDialog))
				{
					// user does not want to clear computed data so we cancel whole exporting
					return;
				}
			}

			MessageReporter.RunBlockingWithReporting(() =>
				{
					using (ProjectStorage projectStorage = GetProjectContent(projectFilePath))
					{
						if (projectStorage == null)
						{
							// GetProjectContent has already reported the failure. Returning here
							// leaves the whole lambda, so no success message follows.
							return;
						}

						if (ProjectStorageOrNull.ProjectLocked)
						{
							ProjectStorageOrNull.UnlockProjectAndClearAllData();
						}

						projectStorage.ImportProjectSettings(); //must be run when the project is really unlocked
					}

					// Reached only after the settings were imported and the loaded storage was
					// disposed by the using block.
					string reportMessage = PresenterStrings.ResourceManager.GetString("projectSettingsImportSuccessInfo", CultureInfo.InvariantCulture);
					MessageReporter.ReportInfo(PresenterStrings.projectSettingsImportSuccessInfo, reportMessage);
				},
				PresenterStrings.loadingProjectSettingsInfo);
		}

		/// <summary>
		/// Expects the project file to be a zip archive with exactly one entry. That entry is
		/// extracted over a fresh temp file and deserialized. Any exception, including the
		/// IOException raised for a two-entry archive, is reported as a non-fatal load error and
		/// turns into null.
		/// </summary>
		private ProjectStorage GetProjectContent(string projectFilePath)
		{
			ProjectStorage projectStorage;

			try
			{
				string zipPath = Path.GetTempFileName();
				using (ZipArchive archive = ZipFile.OpenRead(projectFilePath))
				{
					if (archive.Entries.Count != 1)
					{
						throw new IOException("Archive is invalid or corrupt!");
					}

					archive.Entries[0].ExtractToFile(zipPath, true);
				}

				projectStorage = ObjectSerializer<ProjectStorage>.DeserializeFromFile(zipPath);
			}
			catch (Exception exception)
			{
				ProjectManager.ReportNonFatalProjectLoadError(
					projectFilePath,
					exception,
					PresenterStrings.projectFileInvalidStr,
					false);

				return null;
			}

			return projectStorage;
		}

		/// <summary>
		/// This and the export methods below forward to the test manager unchanged and assume a
		/// project is open.
		/// </summary>
		public void ExportGraphDataToCsv(string fileName, IReadOnlyList<string> selectedSeries, GraphDataCsvExportParameters parameters)
		{
			TestManagerOrNull.ExportGraphDataToCsv(fileName, selectedSeries, parameters, false);
		}

		public void ExportGraphDataToHdf5(string fileName, IReadOnlyList<string> selectedSeries, Hdf5ExportParameters parameters)
		{
			TestManagerOrNull.ExportGraphDataToHdf5(fileName, selectedSeries, parameters);
		}

		public void ExportAreaSectionsDataToCsv(string fileName, IReadOnlyList<string> selectedSectionNames, AreaSectionsCsvExportParameters parameters)
		{
			TestManagerOrNull.ExportAreaSectionsDataToCsv(fileName, selectedSectionNames, parameters);
		}

		public void ExportAreaSectionsDataToHdf5(string fileName, IReadOnlyList<string> selectedSectionNames, AreaSectionsHdf5ExportParameters parameters)
		{
			TestManagerOrNull.ExportAreaSectionsDataToHdf5(fileName, selectedSectionNames, parameters);
		}

		public void ExportAreaToCsv(string fileName, string selectedAreaName, AreaDataCsvExportParameters parameters)
		{
			TestManagerOrNull.ExportAreaToCsv(fileName, selectedAreaName, parameters);
		}

		public void ExportAreaToHdf5(string fileName, string selectedAreaName, Hdf5ExportParameters parameters)
		{
			TestManagerOrNull.ExportAreaToHdf5(fileName, selectedAreaName, parameters);
		}

		public void ExportAreaToStl(string fileName, string selectedAreaName, AreaDataStlExportParameters parameters)
		{
			TestManagerOrNull.ExportAreaToStl(fileName, selectedAreaName, parameters);
		}

		public void ExportAreaToVtk(string fileName, string selectedAreaName, AreaDataVtkExportParameters parameters)
		{
			TestManagerOrNull.ExportAreaToVtk(fileName, selectedAreaName, parameters);
		}

		public void ExportProjectData(string exportedProjectPath, bool copyImages, string conversionExtension)
		{
			ProjectManager.ExportProjectData(exportedProjectPath, copyImages, conversionExtension);
		}

		/// <summary>
		/// Requires an open project. Notes are included as plain text by loading the RTF into a
		/// RichTextBox and reading Text, and they stay empty when not requested or when the file is
		/// absent.
		/// </summary>
		public void GenerateReport(IReadOnlyCollection<IDisplayedChartImageProvider> graphImageProviders, string fileName,
				EvraRen.Domain.DataTypes.Settings.ReportGenerationParameters reportParameters)
		{
			if (!IsProjectOpen)
			{
				throw new InvalidOperationException("Project is not open!");
			}

			string notesRtfString = string.Empty;
			if (reportParameters.IncludeProjectNotes && File.Exists(ProjectStorageOrNull.FilePaths.NotesRtfFilePath))
			{
				using (var notesTextBox = new System.Windows.Forms.RichTextBox())
				{
					notesTextBox.Rtf = File.ReadAllText(ProjectStorageOrNull.FilePaths.NotesRtfFilePath);
					notesRtfString = notesTextBox.Text;
				}
			}

			TestManagerOrNull.GenerateReport(graphImageProviders, fileName, reportParameters.HeaderLogoPath, notesRtfString);
		}

		/// <summary>
		/// Requires an open project with recorded frames. It parses the CSV into the importer,
		/// shows the values for confirmation, and on Ok imports them, then refreshes graph data
		/// and, for locked projects, offers post-processing or recomputation.
		/// </summary>
		public void RunMeasuredDataImportTool(string inputCsvFile, int valueColumnIndex, MeasuredQuantityType importedDataType, CsvFieldSeparator separator)
		{
			if (!IsProjectOpen)
			{
				throw new InvalidOperationException("Project is not open!");
			}

			if (ProjectStorageOrNull.IsEmpty)
			{
				string reportMessage = PresenterStrings.ResourceManager.GetString("noDataInStorages", CultureInfo.InvariantCulture);
				MessageReporter.ReportWarning(PresenterStrings.noDataInStorages, reportMessage);
				return;
			}

			using (var view = ViewFactory.CreateWindow<IMeasuredDataImportToolView>(MasterView.Id))
			{
				var csvFormatter = new CsvFormatter();
				csvFormatter.SetFieldSeparator(separator);
				var importer = new MeasuredDataImporter(ProjectStorageOrNull.FrameStorage, importedDataType);
				importer.LoadCsvFile(inputCsvFile, valueColumnIndex, csvFormatter);

				// An empty parse result ends the tool with a silent info. The using block still
				// disposes the unshown view.
				if (importer.YValues.Length == 0)
				{
					string reportMessage = PresenterStrings.ResourceManager.GetString("noDataImported", CultureInfo.InvariantCulture);
					MessageReporter.ReportInfoSilent(PresenterStrings.noDataImported, reportMessage);
					return;
				}

				view.AddImportedData(importedDataType.GetDescription(), importer.XValues, importer.YValues);

				if (view.ShowModal() == EnhancedDialogResult.Ok)
				{
					try
					{
						// The modal data from the view is what the importer applies; graph data is
						// invalidated and the test manager notified only after it succeeds.
						importer.ImportData(view.ModalData);

						ProjectStorageOrNull.InvalidateMeasuredGraphData();
						TestManagerOrNull.NotifyDataImportFinished();

						// Only locked projects need follow-up work. When post-processing is
						// allowed (null gate), it is offered; otherwise a recomputation is offered
						// instead.
						if (ProjectStorageOrNull.ProjectLocked)
						{
							if (UiState.IsPostProcessingExecutingEnabled == null)
							{
								if (MessageReporter.AskYesNoQuestion(PresenterStrings.importDataPostProcessingNeededWarning).Result
									== EnhancedDialogResult.Yes)
								{
									TestManagerOrNull.StartPostProcessing(false);
								}
							}
							else
							{
								if (MessageReporter.AskYesNoQuestion(PresenterStrings.importDataRecomputationNeededWarning).Result == EnhancedDialogResult.Yes)
								{
									// The gate is a string: null means allowed, empty means
									// refused without a message, and any other text is the refusal
									// reason shown to the user.
									string undoMessage = UiState.IsRecomputeExecutingEnabled;
									if (undoMessage == null)
									{
										TestManagerOrNull.StartRecomputation(false);
									}
									else
									{
										if (!string.IsNullOrEmpty(undoMessage))
										{
											MessageReporter.ReportWarning(undoMessage, null);
										}
									}
								}
							}
						}

						string reportMessage = PresenterStrings.ResourceManager.GetString("externallyMeasuredDataImportSuccess", CultureInfo.InvariantCulture);
						MessageReporter.ReportInfoSilent(PresenterStrings.externallyMeasuredDataImportSuccess, reportMessage);
					}
					catch (MeasuredDataImporterException exception)
					{
						MessageReporter.ReportWarning(exception.Message, exception.ToString());
					}
				}
			}
		}

		/// <summary>
		/// The tool dialog is shown modally and nothing is read back from it.
		/// </summary>
		public void RunVibrographyTool()
		{
			using (IVibrographyToolView view = ViewFactory.CreateWindow<IVibrographyToolView>(MasterView.Id))
			{
				view.ShowModal();
			}
		}

		public void RunFeaAnalysisTool()
		{
			using (var view = ViewFactory.CreateWindow<ICadFeaValidationToolView>(MasterView.Id))
			{
				view.ShowModal();
			}
		}

		/// <summary>
		/// Commits changes in system settings to the presenter level.
		/// </summary>
		public void CommitChangesInSettings()
		{
			// The flag brackets only the system-settings commit. Settings handlers fired during it
			// record pending prompts instead of showing dialogs, and the code below acts on them
			// once.
			_commitSettingsInProgress = true;
			SettingsLocator.Instance.CommitChangesInSettings<SystemSettings>();
			_commitSettingsInProgress = false;

			// A device connection clash shows a warning and drops the pending restart prompt; a
			// pending camera prompt can still follow.
			if (!CheckDeviceParametersUniqueness())
			{
				MessageReporter.ReportWarning(PresenterStrings.deviceComPortWarning, string.Empty);
				_promptRestart = false;
			}

			// The restart prompt takes priority. If both a camera and a restart change were seen,
			// only the restart warning appears, and the camera flag is cleared.
			if (_promptRestart)
			{
				PromptRestartNowOrLater();
				_promptRestart = false;
				_promptReinitializeCameras = false; // prevent double asking
			}
			else if (_promptReinitializeCameras)
			{
				PromptReinitializeCamerasNowOrLater();
				_promptReinitializeCameras = false;
			}

			// Project-level settings are committed last and only while a project is open.
			if (IsProjectOpen)
			{
				SettingsLocator.Instance.CommitChangesInSettings<PresentationSettings>();
				SettingsLocator.Instance.CommitChangesInSettings<ComputationSettings>();
			}
		}

		/// <summary>
		/// Informs the user and returns false when there is no project or it holds no recorded
		/// data.
		/// </summary>
		public bool CheckPresenceOfRecordedData()
		{
			if (!IsProjectOpen || ProjectStorageOrNull.IsEmpty)
			{
				MessageReporter.ReportInfo(PresenterBaseStrings.noRecodedDataPresentInfo, null);
				return false;
			}

			return true;
		}

		public bool CheckProjectOpen()
		{
			if (!IsProjectOpen)
			{
				MessageReporter.ReportInfo(PresenterStrings.noProjectOpenInfo, null);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Trial licences are refused with a warning, and every other designation passes.
		/// </summary>
		public bool CheckNonTrialLicense()
		{
			if (_registrationManager.CurrentLicense.LicenseDesignation == LicenseDesignation.Trial)
			{
				string reportMessage = PresenterStrings.ResourceManager.GetString("unavailableInTrialWarning", CultureInfo.InvariantCulture);
				MessageReporter.ReportWarning(PresenterStrings.unavailableInTrialWarning, reportMessage);
				return false;
			}

			return true;
		}

		/// <summary>
		/// Requires an open project. The reference and end frames form a range, swapped if
		/// reversed. Example: reference 5 and end 2 become 2..5, so Skip(2).Take(4) inspects
		/// entries 2 through 5. Any scene with reference data and a null result in that range
		/// triggers the question.
		/// </summary>
		public bool CheckGapsInRecordedData()
		{
			if (!IsProjectOpen)
			{
				throw new InvalidOperationException("Project is not open!");
			}

			int start = ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
			int end = ProjectStorageOrNull.EndFrameIndexOrNegative;
			CommonUtilities.SwapIfGreater(ref start, ref end);

			if (ProjectStorageOrNull.SceneStorages
				.Any(item => !item.CameraStorages[0].ReferenceData.IsEmpty && item.ComputedData.Skip(start).Take(end - start + 1).Any(data => data == null)))
			{
				// Answering Yes always returns false, whether the recomputation started or was
				// refused. No falls through and returns true.
				if (MessageReporter.AskYesNoQuestion(PresenterStrings.vibrographyRecomputeRecommended).Result == EnhancedDialogResult.Yes)
				{
					string undoMessage = UiState.IsRecomputeExecutingEnabled;
					if (undoMessage == null)
					{
						TestManagerOrNull.StartRecomputation(false);
					}
					else
					{
						if (!string.IsNullOrEmpty(undoMessage))
						{
							MessageReporter.ReportWarning(undoMessage, null);
						}
					}

					return false;
				}
			}

			return true;
		}

		/// <summary>
		/// Passes only when a time slice mark is set and at least one stereo scene has, at that
		/// index, a computed result with a grid area and full-field results. All over no stereo
		/// scenes is true, so a project without stereo scenes is refused.
		/// </summary>
		public bool CheckPresenceOfDataForFeaAnalysis()
		{
			// Checks presence of 3D data inside project.
			if (!TimeSliceMarkSet ||
				ProjectStorageOrNull.SceneStorages.Where(item => item is StereoSceneStorageBase)
					.All(
						item =>
						(ProjectStorageOrNull.TimeSliceMark.Value >= item.ComputedData.Count ||
							item.ComputedData[ProjectStorageOrNull.TimeSliceMark.Value] == null ||
							((DeformedTrackedData)item.ComputedData[ProjectStorageOrNull.TimeSliceMark.Value]).GetGridArea() == null ||
							!((DeformedTrackedData)item.ComputedData[ProjectStorageOrNull.TimeSliceMark.Value]).FullfieldResultsAvailable)))
			{
				MessageReporter.ReportWarning(PresenterStrings.feaAnalysisWarning, null);
				return false;
			}

			return true;
		}

		/// <summary>
		/// The selector names the debugging flag the reporter consults for the quit question, and
		/// the reporter's answer is returned.
		/// </summary>
		public bool ReallyCloseApp()
		{
			return MessageReporter.ShowYesNoDialogIfNecessary(PresenterBaseStrings.quitAppQuestion, _systemSettings.DebuggingParameters,
				x => x.DoNotShowQuitAppDialog);
		}

		/// <summary>
		/// Only the three realtime types need cameras. Every other type is allowed at once, and a
		/// realtime type with an empty camera library gets a warning and false.
		/// </summary>
		public bool CanCreateNewProject(NewProjectType projectType)
		{
			var areCamerasRequired = new[]
										{
											NewProjectType.RealtimeMeasurement,
											NewProjectType.RealtimeExtensometerCalibration,
											NewProjectType.RealtimeThermalCalibration
										};

			if (!areCamerasRequired.Contains(projectType))
			{
				return true;
			}

			if (AppUiServices.CameraLibrary.Cameras.Count > 0)
			{
				return true;
			}

			MessageReporter.ReportWarning(PresenterStrings.noCamerasWarning, null);
			return false;
		}

		/// <summary>
		/// Testing-machine projects skip the wizard and build their arguments directly.
		/// </summary>
		public NewProjectArgs GetNewProjectArgs(NewProjectType projectType)
		{
			if (projectType == NewProjectType.TestingMachineController)
			{
				return GetTestingMachineProjectArgs();
			}

			return ShowNewProjectDialog(projectType);
		}

		/// <summary>
		/// _reopenDialog is reset on entry. If camera reinitialisation is triggered from the wizard
		/// while it is open, the result is ignored once the modal returns, and the method calls
		/// itself with the same type, building a fresh camera set from the rebuilt library.
		/// </summary>
		private NewProjectArgs ShowNewProjectDialog(NewProjectType _projectType)
		{
			_reopenDialog = false; // set to default value

			// closure for usage in case of dialog .Reload()
			NewProjectType projectType = _projectType;

			IOpenedCameraSet cameraSet = null;
			CameraParameters cameraParams = SettingsLocator.Instance.GetSettings<SystemSettings>().CameraParameters;

			// Only realtime types get a camera set; import-style types pass null to the wizard.
			if (projectType == NewProjectType.RealtimeMeasurement
				|| projectType == NewProjectType.RealtimeExtensometerCalibration || projectType == NewProjectType.RealtimeThermalCalibration)
			{
				// We offer all the cameras in the library to the user. Not only "That can be created".
				cameraSet = OpenedCameraSet.CreateForAllCameras(AppUiServices.CameraLibrary, cameraParams);
			}

			using (INewProjectWizardView newProjectView = ViewFactory.CreateWindow<INewProjectWizardView>(MasterView.Id))
			{
				newProjectView.ReinitCamerasFromWizard += ReinitCamerasFromWizard;

				newProjectView.Initialize(cameraSet, projectType, AppUiServices.HeartBeatProvider, MessageReporter);
				EnhancedDialogResult result = newProjectView.ShowModal();

				if (_reopenDialog)
				{
					_reopenDialog = false;
					return ShowNewProjectDialog(projectType);
				}

				if (result != EnhancedDialogResult.Ok)
				{
					return null;
				}

				SceneSetup selectedCameraConfigs = newProjectView.GetSelectedCameraConfigs();
				// Camera infos from every scene group are flattened. Each gets the default display
				// FPS unless its brand's external settings are to be preserved.
				foreach (DeviceCameraInfo cameraInfo in selectedCameraConfigs.ExtractCameraInfos().SelectMany(o => o))
				{
					if (!ShouldPreservePhantomExternalSettings(cameraInfo, cameraParams))
					{
						// already selected cameras have everything right, except Fps, that was initialized to 0.
						// That will result in no default Fps, so we set Capture settings to default:
						cameraInfo.RequestedFps = cameraParams.CameraDisplayParameters.DefaultCameraFPS;
					}
				}

				return new NewProjectArgs(
					selectedCameraConfigs, newProjectView.ProjectType.ToDomainType(), newProjectView.TimestampSource,
					newProjectView.IsLiveProject, newProjectView.CopyImportedImages, newProjectView.ImportSensorDataIfAvailable);
			}
		}

		/// <summary>
		/// True only when the preserve flag is on and the camera's brand flags include the checked
		/// brand; HasFlag also matches combined brand values.
		/// </summary>
		private static bool ShouldPreservePhantomExternalSettings(DeviceCameraInfo cameraInfo, CameraParameters cameraParams)
		{
			return cameraParams.PhantomCameraParameters.PreserveExternalSettings &&
				cameraInfo.BrandType.HasFlag(ActiveCameraDeviceBrandType.Phantom);
		}

		/// <summary>
		/// The flag is set before reinitialising and whether or not the user confirms it, so the
		/// wizard reopens after its modal loop ends.
		/// </summary>
		private void ReinitCamerasFromWizard(object sender, EventArgs e)
		{
			_reopenDialog = true;
			ReinitializeCameras();
		}

		/// <summary>
		/// Needs a real testing machine and a camera set. It takes the first null camera of the
		/// first property-camera group, which First requires to exist, and builds a mono live scene
		/// with FPS equal to the sampling rate, e.g. 50 Hz gives 50.
		/// </summary>
		private NewProjectArgs GetTestingMachineProjectArgs()
		{
			CameraParameters cameraParams = SettingsLocator.Instance.GetSettings<SystemSettings>().CameraParameters;
			IOpenedCameraSet cameraSet = OpenedCameraSet.CreateForAllCameras(AppUiServices.CameraLibrary, cameraParams);

			if (AppUiServices.TestingMachineManager.TestingMachine is NullTestingMachine || cameraSet == null)
			{
				string reportMessage = PresenterStrings.ResourceManager.GetString("newTestingMachineControllerProjectWarning", CultureInfo.InvariantCulture);
				MessageReporter.ReportWarning(PresenterStrings.newTestingMachineControllerProjectWarning, reportMessage);
				return null;
			}

			IPropertyCameraWithAoi deviceInfo = cameraSet.PropertyCameras[0].Cameras.First(item => item.DeviceCameraInfo.IsNullCamera);
			var sceneGroupConfig = new SceneGroupConfig(SceneGroupConfigType.Mono, false);
			DeviceCameraInfo cameraInfo = deviceInfo.DeviceCameraInfo;
			cameraInfo.RequestedFps = (decimal)_systemSettings.TestingMachineParameters.SamplingRateHz;
			sceneGroupConfig.AddLiveCamera(cameraInfo);
			SceneSetup scene = new SceneSetup(new[] { sceneGroupConfig });

			// The camera set is disposed once the camera info has been taken from it, and the
			// returned arguments describe a live measurement with no timestamp source.
			cameraSet.Dispose();
			return new NewProjectArgs(scene, ProjectType.Measurement, null, true, false, false);
		}

		/// <summary>
		/// Gets the list of currently enabled graph series.
		/// </summary>
		/// <returns>List of currently enabled graph series.</returns>
		public IReadOnlyList<string> GetAvailableGraphSeries()
		{
			// An empty project returns an empty array without querying reference graph data.
			if (ProjectStorageOrNull.IsEmpty)
			{
				return new string[0];
			}

			const ExternalDataBackstopType backstopType = ExternalDataBackstopType.None;
			return ProjectStorageOrNull.GetReferenceGraphData(backstopType).GetAllEnabledGraphDataUnits().Select(item => item.ToString()).ToList();
		}

		/// <summary>
		/// Gets the list of available computed areas.
		/// </summary>
		/// <returns>The list of available computed areas.</returns>
		public IReadOnlyList<string> GetAvailableComputedAreaNames()
		{
			if (ProjectStorageOrNull.IsEmpty)
			{
				return new string[0];
			}

			// Only polygonal reference areas are listed, in the order the reference primitives
			// return them.
			return ProjectStorageOrNull.GetReferencePrimitives().OfType<ReferencePolygonalArea>().Select(item => item.Name).ToList();
		}

		/// <summary>
		/// Gets the list of available area sections.
		/// </summary>
		/// <returns>The list of available area sections.</returns>
		public IReadOnlyList<string> GetAvailableAreaSectionNames()
		{
			// Names are built from each scene's first camera grid. Example: grid "G" with paths
			// "A" and "B" gives "G - Section A" and "G - Section B". A scene without a grid or
			// selected paths adds nothing.
			return ProjectStorageOrNull.IsEmpty
					? new string[0]
					: ProjectStorageOrNull.SceneStorages.SelectMany(scene =>
					{
						ReferenceGridArea gridInfo = scene.CameraStorages[0].ReferenceData.GetGridArea();
						if (gridInfo?.SelectedPaths == null)
						{
							return Enumerable.Empty<string>();
						}

						return gridInfo.SelectedPaths.Select(path => gridInfo.Name + " - Section " + path.Name);
					}).ToList();
		}

		/// <summary>
		/// Performs the check for updated versions of the software.
		/// </summary>
		/// <param name="notifyVersionUpToDate">if true then message "version is up to date" will be shown, even if version could not be checked or is up to date
		/// if false, then no message will be displayed</param>
		public void PreformAppVersionCheck(bool notifyVersionUpToDate)
		{
			_ovc.PerformCheck(notifyVersionUpToDate);
		}

		/// <summary>
		/// Imports a license file, updates settings and informs user.
		/// </summary>
		/// <param name="licenseFilePath">File path to imported license file.</param>
		public void ImportLicense(string licenseFilePath)
		{
			// A false return from the import is a warning. An access-denied exception is caught
			// before the general handler, and every other exception is reported as a corrupt
			// licence; the catch order matters, since the general clause would otherwise absorb
			// the specific one.
			MessageReporter.RunBlockingWithReporting(() =>
				{
					try
					{
						if (_registrationManager.ImportLicenseFile(licenseFilePath))
						{
							string reportMessage = PresenterStrings.ResourceManager.GetString("upgradeLicenseSuccess", CultureInfo.InvariantCulture);
							MessageReporter.ReportInfo(PresenterStrings.upgradeLicenseSuccess, reportMessage);
						}
						else
						{
							string reportMessage = PresenterStrings.ResourceManager.GetString("upgradeLicenseFail", CultureInfo.InvariantCulture);
							MessageReporter.ReportWarning(PresenterStrings.upgradeLicenseFail, reportMessage);
						}
					}
					catch (UnauthorizedAccessException error)
					{
						string reportMessage = PresenterStrings.ResourceManager.GetString("cannotAccessLicenceFile", CultureInfo.InvariantCulture);
						MessageReporter.ReportError(PresenterStrings.cannotAccessLicenceFile, reportMessage, error);
					}
					catch (Exception exception)
					{
						string reportMessage = PresenterStrings.ResourceManager.GetString("curruptLicenseFile", CultureInfo.InvariantCulture);
						MessageReporter.ReportError(PresenterStrings.curruptLicenseFile, reportMessage, exception);
					}
				},
				null);
		}

		/// <summary>
		/// On Ok, the dialog's modal data becomes the stored hash, password requests are turned on,
		/// and system settings are committed at once instead of waiting for
		/// CommitChangesInSettings.
		/// </summary>
		public void ChangePassword()
		{
			using (IChangePasswordView view = ViewFactory.CreateWindow<IChangePasswordView>(MasterView.Id))
			{
				if (view.ShowModal() == EnhancedDialogResult.Ok)
				{
					_systemSettings.ApplicationParameters.HashedPassword = view.ModalData;
					_systemSettings.ApplicationParameters.RequestPassword = true;
					SettingsLocator.Instance.CommitChangesInSettings<SystemSettings>();
				}
			}
		}

		/// <summary>
		/// All five conditions must hold: the activation key, an open project with cameras, the
		/// snap button enabled, and the live-sampling-offline run mode. Only then is a paused live
		/// test resumed.
		/// </summary>
		public void ImageRetrievalButtonPossiblyClicked(PresenterKeyCode code)
		{
			if (_systemSettings.RemotePresenterParameters.IsActivationKeyPressed(code) &&
				IsProjectOpen && ProjectStorageOrNull.CameraSet != null && _uiStateManager.CurrentState.IsSnapButtonEnabled &&
				SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.RunMode == LiveTestRunMode.LiveSamplingOffline)
			{
				TestManagerOrNull.ResumePausedLiveTest();
			}
		}

		/// <summary>
		/// The sync panel is enabled when the set has any sync mode or the project has high-speed
		/// cameras. The box panel also needs a connected box. Example: closing makes both flags
		/// false, disabling both panels.
		/// </summary>
		private void UpdateSynchronizationControls(bool closing)
		{
			bool canBeSynced = !closing && SyncSet != null && SyncSet.AvailableSyncModes != CameraSyncMode.None;
			bool containsHsCamera = !closing && ProjectStorageOrNull?.CameraSet != null && ProjectStorageOrNull.CameraSet.HighSpeedCameraCount > 0;
			MasterView.SetCameraSyncPanelEnabled(canBeSynced || containsHsCamera);
			MasterView.SetDigitalBoxPanelEnabled(_digitalSyncBox.IsConnected && canBeSynced);
		}

		/// <summary>
		/// Only an open and empty project skips the question; with no project open, the user is
		/// still asked.
		/// </summary>
		private bool CanBeStorageCleared()
		{
			if (IsProjectOpen && ProjectStorageOrNull.IsEmpty)
			{
				return true;
			}

			return MessageReporter.AskYesNoQuestion(PresenterStrings.clearProjectQuestion).Result == EnhancedDialogResult.Yes;
		}

		/// <summary>
		/// Checks three device connections in turn, each only when its identifier is not blank. The
		/// testing-machine port is checked only for the three machine types listed, and the first
		/// clash returns false.
		/// </summary>
		private bool CheckDeviceParametersUniqueness()
		{
			// digital sync box/camera.
			ComDataParameters uniqueParams = _systemSettings.SyncBoxParameters.ConnectionParameters;
			if (!string.IsNullOrWhiteSpace(uniqueParams.UniqueIdentifier) && !AppUiServices.IoServiceManager.CheckDeviceParametersUniqueness(uniqueParams))
			{
				return false;
			}

			// testing machine
			TestingMachineType machine = _systemSettings.TestingMachineParameters.ActiveTestingMachine;
			if (machine == TestingMachineType.SobriEcu ||
				machine == TestingMachineType.TensoampAnalogInput ||
				machine == TestingMachineType.DigitalInput)
			{
				uniqueParams = _systemSettings.TestingMachineParameters.DigitalInputComPortParameters;
				if (!string.IsNullOrWhiteSpace(uniqueParams.UniqueIdentifier) && !AppUiServices.IoServiceManager.CheckDeviceParametersUniqueness(uniqueParams))
				{
					return false;
				}
			}

			// usb relay
			uniqueParams = _systemSettings.UsbRelayParameters.ConnectionParameters;
			if (!string.IsNullOrWhiteSpace(uniqueParams.UniqueIdentifier) && !AppUiServices.IoServiceManager.CheckDeviceParametersUniqueness(uniqueParams))
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Warning asks the user, Fail refuses with a message, and any other status passes
		/// silently.
		/// </summary>
		private bool CheckAvailableDiscSpace()
		{
			DiskSpaceInfo diskSpace = QueryDiskSpaceInfo();
			switch (diskSpace.Status)
			{
				case DiskSpaceInfoStatus.Warning:
					return MessageReporter.ReportWarningYesNo(PresenterStrings.spaceStatusWarningMessage, null) == EnhancedDialogResult.Yes;

				case DiskSpaceInfoStatus.Fail:
					MessageReporter.ReportWarning(PresenterStrings.spaceStatusFailMessage, null);
					return false;
			}

			return true;
		}

		/// <summary>
		/// The high-speed preview question is asked only for open projects with at least one
		/// high-speed camera; its answer decides whether the start continues.
		/// </summary>
		private bool StartInHighSpeedPreviewModeIfHsCameraConnected()
		{
			if (IsProjectOpen && ProjectStorageOrNull.CameraSet != null && ProjectStorageOrNull.CameraSet.HighSpeedCameraCount > 0)
			{
				return MessageReporter.ShowYesNoDialogIfNecessary(
					PresenterStrings.runHighSpeedInPreviewModeQuestion, _systemSettings.DebuggingParameters,
					x => x.DoNotShowRunInHighSpeedPreviewMode);
			}

			return true;
		}

		/// <summary>
		/// Failures while reading the list are reported as errors rather than thrown, so opening a
		/// window or project still completes.
		/// </summary>
		private void RefreshRecentProjects()
		{
			try
			{
				var files = _recentFilesManager.GetMostRecentList("mpr");
				MasterView.SetRecentProjects(files.Take(MaxRecentProjectCount).ToArray());
			}
			catch (Exception exception)
			{
				string reportMessage = PresenterStrings.ResourceManager.GetString("refreshRecentProjectsError", CultureInfo.InvariantCulture);
				MessageReporter.ReportError(PresenterStrings.refreshRecentProjectsError, reportMessage, exception);
			}
		}

		private void SyncedCameraSet_SyncStateChanged(object sender, EventArgs e)
		{
			UpdateSynchronizationControls(false);
		}

		// ReSharper disable SuggestBaseTypeForParameter
		private void TestManager_ProgressChanged(object sender, IdentifiedProgressEventArgs e)
		{
			// The remaining time is split with / 60 and % 60. For 125 integer seconds this gives 2
			// and 5 in the minute-second format, and nothing is shown when no time remains.
			MessageReporter.ReportOperationProgress(e.PercentageCompleted);
			if (e.RemainingTimeSeconds > 0)
			{
				string infoText = PresenterBaseStrings.remainingTimeInfo + " ";
				infoText += string.Format(PresenterBaseStrings.minSecFormat,
										  e.RemainingTimeSeconds / 60,
										  e.RemainingTimeSeconds % 60);
				MessageReporter.ReportInfoSilent(infoText, null);
			}
		}

		private void TestManager_ComputationFailedAsync(object sender, FailedEventArgs e)
		{
			string reportMessage = PresenterStrings.ResourceManager.GetString("asyncComputationError", CultureInfo.InvariantCulture);
			MessageReporter.ReportError(PresenterStrings.asyncComputationError, reportMessage, e.Exception);
		}

		private void FilePaths_ProjectRenamed(object sender, ProjectRenamedEventArgs e)
		{
			UpdateApplicationTitle(false);
		}

		private void FrameStorage_FramesSavingFailedAsync(object sender, FailedEventArgs e)
		{
			string reportMessage = PresenterStrings.ResourceManager.GetString("asyncSavingError", CultureInfo.InvariantCulture);
			MessageReporter.ReportError(PresenterStrings.asyncSavingError, reportMessage, e.Exception);
		}

		// ReSharper restore SuggestBaseTypeForParameter

		private void SystemSettings_PropertyChanged(object sender, SystemSettingPropertyName name)
		{
			// Each case compares the changed settings group with its snapshots. Snapshots are
			// refreshed only on a real change, so a repeated notification with the same values
			// prompts nothing.
			switch (name)
			{
				// first i/o
				case SystemSettingPropertyName.CurrentConfiguration:
					// A configuration change always prompts camera reinitialisation, with no
					// snapshot comparison.
					PromptReinitializeCamerasNowOrLater();
					break;

				case SystemSettingPropertyName.CameraParameters:
				{
					CameraParameters cameraParams = _systemSettings.CameraParameters;
					// When all six match, nothing happens. Any single difference re-snapshots all
					// six and asks once about reinitialisation.
					if (cameraParams.EthernetCameraParameters.Equals(_lastEthernetCameraParams) &&
						cameraParams.BaslerCameraParameters.Equals(_lastBaslerCameraParams) &&
						cameraParams.PhotronCameraParameters.Equals(_lastPhotronCameraParams) &&
						cameraParams.PhantomCameraParameters.Equals(_lastPhantomCameraParams) &&
						cameraParams.DirectShowCameraParameters.Equals(_lastDirectShowCameraParams) &&
						cameraParams.IDSCameraParameters.Equals(_lastIdsCameraParams))
					{
						break;
					}

					_lastEthernetCameraParams = cameraParams.EthernetCameraParameters.Clone();
					_lastBaslerCameraParams = cameraParams.BaslerCameraParameters.Clone();
					_lastPhotronCameraParams = cameraParams.PhotronCameraParameters.Clone();
					_lastPhantomCameraParams = cameraParams.PhantomCameraParameters.Clone();
					_lastDirectShowCameraParams = cameraParams.DirectShowCameraParameters.Clone();
					_lastIdsCameraParams = cameraParams.IDSCameraParameters.Clone();
					PromptReinitializeCamerasNowOrLater();
					break;
				}

				case SystemSettingPropertyName.SyncBoxParameters:
				{
					ComDataParameters connectionParameters = _systemSettings.SyncBoxParameters.ConnectionParameters;
					// A blank port name disconnects the box, and otherwise it reconnects with the
					// new parameters. Either way the sync controls are refreshed before the
					// snapshot is updated.
					if (!connectionParameters.Equals(_lastSyncBoxConnectionParams))
					{
						if (!string.IsNullOrWhiteSpace(connectionParameters.PortName))
						{
							_digitalSyncBox.Reconnect(connectionParameters);
						}
						else
						{
							_digitalSyncBox.Disconnect();
						}

						UpdateSynchronizationControls(false);
						_lastSyncBoxConnectionParams = connectionParameters.Clone();
					}
					break;
				}

				case SystemSettingPropertyName.TestingMachineParameters:
				{
					TestingMachineParameters parameters = _systemSettings.TestingMachineParameters;
					if (parameters.ActiveTestingMachine == _lastActiveTestingMachine &&
						parameters.DoliEdcParameters.Equals(_lastDoliEdcParameters) &&
						parameters.AnalogInputParameters.Equals(_lastAnalogInputParameters) &&
						parameters.DigitalInputComPortParameters.Equals(_lastDigitalInputComPortParameters) &&
						parameters.DigitalInputFormat.Equals(_lastDigitalInputFormat))
					{
						break;
					}

					_lastActiveTestingMachine = parameters.ActiveTestingMachine;
					_lastDoliEdcParameters = parameters.DoliEdcParameters.Clone();
					_lastAnalogInputParameters = parameters.AnalogInputParameters.Clone();
					_lastDigitalInputComPortParameters = parameters.DigitalInputComPortParameters.Clone();
					_lastDigitalInputFormat = parameters.DigitalInputFormat.Clone();
					PromptRestartNowOrLater();
					break;
				}

				case SystemSettingPropertyName.UsbRelayParameters:
				{
					UsbRelayParameters parameters = _systemSettings.UsbRelayParameters;
					if (parameters.ConnectionParameters.Equals(_lastUsbRelayConnectionParams) &&
						_lastUsbRelayCommunicationTimeout == parameters.CommunicationTimoutMs)
					{
						break;
					}

					_lastUsbRelayCommunicationTimeout = parameters.CommunicationTimoutMs;
					_lastUsbRelayConnectionParams = parameters.ConnectionParameters.Clone();
					PromptRestartNowOrLater();
					break;
				}

				case SystemSettingPropertyName.ApplicationParameters:
				{
					ApplicationParameters parameters = _systemSettings.ApplicationParameters;
					// Both values are re-snapshotted together, so a language change and a
					// core-limit change in the same commit prompt once.
					if (_lastLanguage != parameters.Language || _lastCpuCoreLimit != parameters.CpuCoreLimit)
					{
						_lastLanguage = parameters.Language;
						_lastCpuCoreLimit = parameters.CpuCoreLimit;
						PromptRestartNowOrLater();
					}

					// A password request whose stored hash validates the empty password forces the
					// change-password dialog, whether or not the restart check above fired.
					if (parameters.RequestPassword && PasswordHash.ValidatePassword(string.Empty, parameters.HashedPassword))
					{
						ChangePassword();
					}
					break;
				}
			}
		}

		/// <summary>
		/// During a commit it only records the request. Outside one it shows the restart warning at
		/// once; it informs the user and does not restart anything.
		/// </summary>
		private void PromptRestartNowOrLater()
		{
			if (_commitSettingsInProgress)
			{
				_promptRestart = true;
				return;
			}

			MessageReporter.ReportWarning(PresenterStrings.restartWarningStr, null);
		}

		/// <summary>
		/// Same deferral as the restart prompt; outside a commit, Yes reinitialises the cameras
		/// immediately.
		/// </summary>
		private void PromptReinitializeCamerasNowOrLater()
		{
			if (_commitSettingsInProgress)
			{
				_promptReinitializeCameras = true;
				return;
			}

			if (MessageReporter.ReportWarningYesNo(PresenterStrings.reinitializeCamerasWarningStr, null) == EnhancedDialogResult.Yes)
			{
				ReinitializeCameras();
			}
		}

		private void DigitalSyncBox_ErrorOccured(object sender, DigitalSyncBoxErrorEventArgs e)
		{
			UpdateSynchronizationControls(false);
			// The invariant format falls back to an empty string when the resource is missing, so
			// string.Format is never handed a null format.
			string format = PresenterStrings.ResourceManager.GetString("syncBoxError", CultureInfo.InvariantCulture) ?? string.Empty;
			MessageReporter.ReportWarning(
				string.Format(PresenterStrings.syncBoxError, e.ErrorMessage),
				string.Format(format, e.ErrorMessage));
		}

		/// <summary>
		/// A newer version is checked before a newer revision. Either offers to open the product
		/// downloads page through the shell, and when neither is found the up-to-date info is
		/// reported.
		/// </summary>
		private void OVC_NewVersionFound(object sender, VersionCheckEventArgs e)
		{
			if (e.NewerVersionDetected)
			{
				if (MessageReporter.AskYesNoQuestion(PresenterStrings.newerVersionAvailableQuestion).Result == EnhancedDialogResult.Yes)
				{
					System.Diagnostics.Process.Start(_registrationManager.CurrentMapper.ProductDownloadsPage);
				}
			}
			else if (e.NewerRevisionDetected)
			{
				if (MessageReporter.AskYesNoQuestion(PresenterStrings.newerRevisionAvailableQuestion).Result == EnhancedDialogResult.Yes)
				{
					System.Diagnostics.Process.Start(_registrationManager.CurrentMapper.ProductDownloadsPage);
				}
			}
			else
			{
				MessageReporter.ReportInfo(PresenterStrings.versionUpToDateInfo, null);
			}
		}

		private void RegistrationManager_UiAccessChanged(object sender, EventArgs e)
		{
			// Licence access changes alter the restricted-access suffix, so the title is rebuilt
			// with the current project path.
			UpdateApplicationTitle(false);
		}

		private void UiStateManager_UiStateChanged(object sender, EventArgs e)
		{
			MasterView.UpdateUiState();
		}
	}
}
