/*
 * Runs the main application window: a WinForms view that turns menu clicks, keyboard shortcuts,
 * dropped files and custom window messages into calls on a lazily created MainPresenter, and that
 * the presenter drives back through the public IApplicationMainWindowView setters. Reinitialize
 * must run before any handler fires, because nearly every handler reads _presenter.Value.
 * SetGuiBasedOnLicense decides which menus and side-panel groups are visible, from the license
 * mapper and the restricted-access flags, and it runs again whenever UI access changes.
 * UpdateUiState decides which items are enabled, from the presenter's UiState. The
 * presenter-facing setters run their work through Link.RunBlocking and do nothing while Link is
 * null.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.IO.MemoryMappedFiles;
using System.Windows.Forms;
using log4net;
using Microsoft.WindowsAPICodePack.Taskbar;
using Sobriety.Geometry;
using Color = System.Drawing.Color;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Settings.ExportParameters;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Presenter.Wizards.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Dialogs;
using EvraRen.UI.Base.Services;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Dialogs;
using EvraRen.UI.Wizards;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using UiStrings = EvraRen.UI.Properties.UiStrings;

namespace EvraRen.UI.Windows
{
    public class MainForm: Form, IApplicationMainWindowView
	{
		#region static readonly fields

		/// <summary>
		/// The logger is named after the declaring type found by reflection, so log entries from
		/// this window carry the MainForm type name.
		/// </summary>
		private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod()?.DeclaringType);
		/// <summary>
		/// Shared application settings object. This form reads restricted-access and system
		/// parameters from it, writes LastProjectDirectory and color lists into it, and calls Save
		/// on it only in the color-settings paths.
		/// </summary>
		private static readonly Settings Settings = Settings.Default;

		#endregion // static readonly fields

		#region other readonly fields
		
		/// <summary>
		/// Stays null if its constructor threw, which is why every use goes through the
		/// null-conditional operator.
		/// </summary>
		private readonly SystemResourcesDialog _systemResourcesDialog;

		#endregion // other readonly fields

		#region fields

		/// <summary>
		/// The external FLC/FLD analysis process started from the Tools menu. It is replaced on
		/// each launch after ReleaseFlcProcess disposes the previous one.
		/// </summary>
		private Process _flcAnalysisProcess;
		/// <summary>
		/// The Job that the analysis process handle is added to. It is disposed together with the
		/// process in ReleaseFlcProcess.
		/// </summary>
		private Job _flcAnalysisProcessJob;
        
		/// <summary>
		/// Snapshot of each minor group's collapsed state, written by CollapseAllMinorGroups and
		/// read by RestoreCollapsedMinorGroups. The initial true means a restore with no earlier
		/// snapshot leaves every minor group collapsed.
		/// </summary>
		private bool _cameraSyncGroupCollapsed = true;
		/// <summary>
		/// Paired with _digitalSyncGroup, despite the different wording in the name.
		/// </summary>
		private bool _digitalSyncBoxGroupCollapsed = true;
		private bool _extensometerCalibrationGroupCollapsed = true;
		private bool _thermalCalibrationGroupCollapsed = true;
		private bool _pointFilteringGroupCollapsed = true;
		private bool _valueFilteringGroupCollapsed = true;
		/// <summary>
		/// Assigned only in Reinitialize. Until then it is null, so any handler that reaches
		/// _presenter.Value before Reinitialize throws a NullReferenceException.
		/// </summary>
		private Lazy<MainPresenter> _presenter;
		/// <summary>
		/// Created on first access of CursorManager and reused afterwards.
		/// </summary>
		private ICursorManager _cursorManager;

		#endregion // fields

		#region constructors and destructors

		/// <summary>
		/// Builds the controls, then, outside the designer, sets up layout, dialog folders, event
		/// wiring and license-based visibility. It never touches _presenter; the registered
		/// handlers read _presenter.Value only when they run, so the presenter can arrive later
		/// through Reinitialize.
		/// </summary>
		public MainForm()
		{
			InitializeComponent();

			// The designer instantiates the form too. Returning here keeps it from placing
			// windows, reading settings or subscribing to the registration singleton at design
			// time.
			if (FormExtensions.IsInDesignMode())
			{
				return;
			}

			ResetMinScrollSize();

			WindowLayoutEngine.PlaceMainWindow(this);

			// A failure to build the resources dialog is logged and tolerated; the Ctrl+Shift+R
			// shortcut then does nothing.
			try
			{
				_systemResourcesDialog = new SystemResourcesDialog();
			}
			catch (Exception ex)
			{
				Log.Error("Failed to create SystemResourcesDialog.", ex);
			}

			// With no remembered project folder the dialogs open in the user's Documents folder,
			// and that folder is also stored as LastProjectDirectory by
			// SetInitialDirectoryForDialogs.
			if (string.IsNullOrEmpty(Settings.LastProjectDirectory))
			{
				var myDocPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
				SetInitialDirectoryForDialogs(myDocPath);
			}
            else
            {
                SetInitialDirectoryForDialogs(Settings.LastProjectDirectory);
            }

			RegisterUiEvents();
			SetGuiBasedOnLicense();

			// The subscription is removed again in ReleaseResources; without that, the
			// registration singleton would keep this form reachable.
			RegistrationManager.Instance.UiAccessChanged += RegistrationManager_UiAccessChanged;

			// Maximized is set last, so it takes effect over the position chosen earlier by
			// WindowLayoutEngine.PlaceMainWindow.
			StartPosition = FormStartPosition.CenterScreen;
            WindowState = FormWindowState.Maximized;
		}

		/// <summary>
		/// This method is called right before the UI window is about to be closed. It asks the underlying
		/// presenter if it's OK to close by calling <seealso cref="MainPresenter.ReallyCloseApp()"/>.
		/// </summary>
		/// <returns>True if the window is allowed to be closed.</returns>
		public bool CanClose()
		{
			// Asks the presenter first. The open project is closed only when closing is allowed,
			// so a refusal leaves the project untouched.
			bool canClose = _presenter.Value.ReallyCloseApp();
			if (canClose)
			{
				// This method cleans all resources if needed.
				_presenter.Value.CloseProjectIfAny();
			}

			return canClose;
		}

		/// <summary>
		/// Sets a one-pixel-wide minimum scroll area as tall as the main split container, so the
		/// side panel can scroll vertically when its groups need more height than it has.
		/// </summary>
		private void ResetMinScrollSize()
		{
			_splitContainerMain.Panel2.AutoScrollMinSize = new Size(1, _splitContainerMain.Height);
		}

		/// <summary>
		/// Handles two custom messages whose ids come from Program. Both are still passed to
		/// base.WndProc afterwards, as every other message is.
		/// </summary>
		protected override void WndProc(ref Message m)
		{
			if (m.Msg == Program.ShowWindowMessage)
			{
				ShowWindow();
			}
			else if (m.Msg == Program.LoadProjectMessage)
			{
				LoadProjectFromMemoryMappedFile();
			}

			base.WndProc(ref m);
		}

		/// <summary>
		/// Reads one BinaryReader string (length-prefixed) from the start of a named shared-memory
		/// view and opens that project. The mapping must already exist, because OpenExisting throws
		/// when no mapping has that name. An empty string loads nothing.
		/// </summary>
		private void LoadProjectFromMemoryMappedFile()
		{
			using (var mmf = MemoryMappedFile.OpenExisting(Program.MemoryMappedFileName))
			{
				using (var viewStream = mmf.CreateViewStream())
				{
					var reader = new BinaryReader(viewStream);
					string projFilePath = reader.ReadString();
					if (!string.IsNullOrEmpty(projFilePath))
					{
						// The false flag is the same one used for menu, recent-file and drag-drop
						// loads; only the examples browser passes true.
						_presenter.Value.LoadExistingProject(projFilePath, false);
					}
				}
			}
		}

		/// <summary>
		/// Called when Program posts ShowWindowMessage. It restores a minimized window and then
		/// raises it above other windows.
		/// </summary>
		private void ShowWindow()
		{
			// Unminimize if needed.
			if (WindowState == FormWindowState.Minimized)
			{
				WindowState = FormWindowState.Normal;
			}

			// Hacking the TopMost property so our window appears on the top (no pun).
			bool wasTopMost = TopMost;
			TopMost = true;
			// Putting the previous value back keeps the user's own TopMost setting. Only the brief
			// switch to true is meant to raise the window.
			TopMost = wasTopMost;
		}

		/// <summary>
		/// Recomputes the visibility of every license- or access-dependent menu item and side-panel
		/// group. It runs from the constructor and on every UiAccessChanged event, so each item
		/// must be set both ways here, not only hidden.
		/// </summary>
		private void SetGuiBasedOnLicense()
		{
			this.SuspendLayout();

			ILicenseMapper lm = RegistrationManager.Instance.CurrentMapper;

			var isUiAccessRestricted = RegistrationManager.Instance.IsUiAccessRestricted;

			var isNewMeasurementAvailable =
				lm.GetFeatureBool(LicensedFeature.PerformLiveTest);

			var isNewCalibrationAvailable =
				lm.GetFeatureBool(LicensedFeature.CreateSecondaryTests);

			bool isNewRealtimeAvailable =
				lm.GetFeatureBool(LicensedFeature.RealtimeProject);

			bool isMultipleCamerasAvailable =
				lm.GetFeatureBool(LicensedFeature.MultipleCameras);

			bool isDicsoAvailable =
				lm.GetFeatureBool(LicensedFeature.DicsoOptions);

			// Whether a testing machine is available comes from system settings, not from the
			// license. Any machine type other than None enables the testing-machine menu entries
			// and group.
			bool testingMachineAvailable =
				(Settings.SystemParameters.TestingMachineParameters.ActiveTestingMachine !=
				 EvraRen.Domain.Testers.TestingMachineType.None);

			bool isVirtualextensometerAvailable =
				lm.GetFeatureBool(LicensedFeature.ExtensometerCalibration);

			// True when any of the three tool features is licensed. It is used only to decide
			// whether the Tools separator has items on both sides.
			bool toolsMenuAvailable =
				lm.GetFeatureBool(LicensedFeature.VibrographyTool) ||
				lm.GetFeatureBool(LicensedFeature.FeaTool) ||
				lm.GetFeatureBool(LicensedFeature.FldTool);

			Icon = lm.MainWindowIcon;

			// Most rules below follow the pattern "!isUiAccessRestricted || !rap.HideX": the item
			// is hidden only when access is restricted and that hide flag is set. For example,
			// with access restricted and HideToolsMenu true, the Tools menu disappears; with
			// access unrestricted, the flag is ignored.
			var rap = Settings.SystemParameters.RestrictedAccessParameters;

			//File
			_newProjectMenuItem.Visible =
				isNewCalibrationAvailable &&
				(isNewRealtimeAvailable || isNewMeasurementAvailable || testingMachineAvailable) &&
				(!isUiAccessRestricted || !rap.HideNewProjectMenu);
			// The New Project parent item, set just above, needs the secondary-tests feature, at
			// least one of realtime, live test or a testing machine, and must not be hidden by the
			// restricted-access flag. The sub-items below depend only on their own features.
			_newRealtimeProjectMenuItem.Visible = isNewRealtimeAvailable;
			_newExtensometerCalibMenuItem.Visible = isNewRealtimeAvailable && isVirtualextensometerAvailable;
			_newThermalCalibMenuItem.Visible = isNewRealtimeAvailable && isMultipleCamerasAvailable && isDicsoAvailable;
			// The separator is shown only when realtime entries sit above it and measurement
			// entries sit below it.
			_newRealTimeSeparator.Visible = isNewRealtimeAvailable && isNewMeasurementAvailable;

			_newFromExistingImagesMenuItem.Visible = isNewMeasurementAvailable;
			_newFromVideoMenuItem.Visible = isNewMeasurementAvailable;
			_newFromExistingProjectMenuItem.Visible = isNewMeasurementAvailable;

			_newControllerSeparator.Visible = testingMachineAvailable;
			_newTestingMachineMenuItem.Visible = testingMachineAvailable;

			// Save and Save As share the single HideSaveProjectMenu flag.
			_saveMenuItem.Visible = isNewCalibrationAvailable && (!isUiAccessRestricted || !rap.HideSaveProjectMenu);
			_saveAsMenuItem.Visible = isNewCalibrationAvailable && (!isUiAccessRestricted || !rap.HideSaveProjectMenu);
			_reinitCamerasMenuItem.Visible = isNewRealtimeAvailable &&
			                                 (!isUiAccessRestricted || !rap.HideReinitCamerasProjectMenu);
			
			//Import
			_importMainMenuItem.Visible =
				(isNewMeasurementAvailable | isNewCalibrationAvailable) && (!isUiAccessRestricted || !rap.HideImportMenu);
			_importMeasuredDataMenuItem.Visible = isNewMeasurementAvailable;
			_importProbesMenuItem.Visible = isNewCalibrationAvailable;
			_importProjectSettingsMenuItem.Visible = isNewCalibrationAvailable;

			//Export
			_exportMainMenuItem.Visible = !isUiAccessRestricted || !rap.HideExpportMenu;
			// Chained assignment: the CSV and HDF5 area export items get the same FieldTool value.
			_exportAreaDataToCsvMenuItem.Visible = _exportAreaDataToHdf5MenuItem.Visible =
				lm.GetFeatureBool(LicensedFeature.FieldTool);
			_exportAreaSectionsDataToCsvMenuItem.Visible = lm.GetFeatureBool(LicensedFeature.FieldTool);
			_exportAreaSectionsDataToHdf5MenuItem.Visible = false; // Keep the menu item hidden until HDF5 export is fixed.
			_exportStlModelMenuItem.Visible = lm.GetFeatureBool(LicensedFeature.FeaTool);
			_exportVtkModelMenuItem.Visible = lm.GetFeatureBool(LicensedFeature.FeaTool);
			
			//Tools
			_toolsMainMenuItem.Visible = !isUiAccessRestricted || !rap.HideToolsMenu;
			_vibrographyMenuItem.Visible = lm.GetFeatureBool(LicensedFeature.VibrographyTool);
			_cadFeaMenuItem.Visible = lm.GetFeatureBool(LicensedFeature.FeaTool);
			_flcFldMenuItem.Visible = lm.GetFeatureBool(LicensedFeature.FldTool);

			// Shown only when at least one tool item and the LiteView item are both present, so it
			// separates two visible parts.
			_toolsToolStripSeparator.Visible = toolsMenuAvailable && isNewRealtimeAvailable;
			_createLiteViewMenuItem.Visible = isNewRealtimeAvailable;

			// Settings
			_systemSettingsMenuItem.Visible = !isUiAccessRestricted || !rap.HideSettingsSystemMenu;
			_presentationSettingsMenuItem.Visible = !isUiAccessRestricted || !rap.HideSettingsPresentationMenu;
			_computationSettingsMenuItem.Visible = !isUiAccessRestricted || !rap.HideSettingsComputationMenu;
			// Hidden only when access is restricted and all three settings items are hidden as
			// well; any one visible settings entry keeps the separator.
			_settingsToolStripSeparator.Visible = (!isUiAccessRestricted || !rap.HideSettingsSystemMenu ||
			                                       !rap.HideSettingsPresentationMenu ||
			                                       !rap.HideSettingsComputationMenu);
			
			// Changing the password is offered only while access is unrestricted.
			_changePasswordMenuItem.Visible = !isUiAccessRestricted;

			// The check mark mirrors the current restricted state that the click handler toggles.
			_restrictUiAccessMenuItem.Checked = isUiAccessRestricted;

			//
			// Group boxes
			//
			_testingMachineGroup.Visible = testingMachineAvailable &&
			                               (!isUiAccessRestricted || !rap.HideTestingMachineGroup);

			_ioServicesGroup.Visible = isNewCalibrationAvailable &&
			                           (!isUiAccessRestricted || !rap.HideIOServiceGroup);

			_cameraSyncGroup.Visible = !isUiAccessRestricted || !rap.HideCameraSync;

			_digitalSyncGroup.Visible = isNewRealtimeAvailable &&
			                            (!isUiAccessRestricted || !rap.HideDigitalSync);

			_pointFilteringGroup.Visible = !isUiAccessRestricted || !rap.HidePointFiltering;

			_valueFilteringGroup.Visible = !isUiAccessRestricted || !rap.HideValueFiltering;

			_extensometerCalibrationGroup.Visible = isVirtualextensometerAvailable &&
			                                        (!isUiAccessRestricted || !rap.HideExtensometerCalibration);

			_thermalCalibrationGroup.Visible =
				isMultipleCamerasAvailable && isDicsoAvailable &&
				(!isUiAccessRestricted || !rap.HideThermalCalibration);

			_projectNotesGroup.Visible = !isUiAccessRestricted || !rap.HideProjectNotes;

			// Hooks every group's header checkbox to groupClicked.
			InitGroupMenu();

			_viewHelpMenuItem.Visible = lm.HelpAvailable;
			_examplesMenuItem.Visible = lm.ExamplesAvailable;
			// The update check and its separator share one value: both show only when the license
			// mapper supplies a non-blank product version page.
			_checkForUpdatesSeparator.Visible =
				_checkForUpdatesMenuItem.Visible = !string.IsNullOrWhiteSpace(lm.ProductVersionPage);

			this.ResumeLayout();
		}

		/// <summary>
		/// All ten side-panel groups send their header checkbox clicks to groupClicked.
		/// </summary>
		private void InitGroupMenu()
		{
			_projectManagementGroup.MainCheckBox.Click += groupClicked;
			_testingMachineGroup.MainCheckBox.Click += groupClicked;
			_ioServicesGroup.MainCheckBox.Click += groupClicked;
			_cameraSyncGroup.MainCheckBox.Click += groupClicked;
			_digitalSyncGroup.MainCheckBox.Click += groupClicked;
			_pointFilteringGroup.MainCheckBox.Click += groupClicked;
			_valueFilteringGroup.MainCheckBox.Click += groupClicked;
			_extensometerCalibrationGroup.MainCheckBox.Click += groupClicked;
			_thermalCalibrationGroup.MainCheckBox.Click += groupClicked;
			_projectNotesGroup.MainCheckBox.Click += groupClicked;
		}

		/// <summary>
		/// Collapses every expanded side-panel group except the one passed in, comparing controls
		/// by their Name property. Groups with the same Name as the argument are left alone.
		/// </summary>
		private void HideGroupMenu(UserControl groupmenu)
		{
			if (!_projectManagementGroup.Collapsed && _projectManagementGroup.Name != groupmenu.Name)
			{
				_projectManagementGroup.Collapsed = true;
			}
			if (!_testingMachineGroup.Collapsed && _testingMachineGroup.Name != groupmenu.Name)
			{
				_testingMachineGroup.Collapsed = true;
			}
			if (!_ioServicesGroup.Collapsed && _ioServicesGroup.Name != groupmenu.Name)
			{
				_ioServicesGroup.Collapsed = true;
			}
			if (!_cameraSyncGroup.Collapsed && _cameraSyncGroup.Name != groupmenu.Name)
			{
				_cameraSyncGroup.Collapsed = true;
			}
			if (!_digitalSyncGroup.Collapsed && _digitalSyncGroup.Name != groupmenu.Name)
			{
				_digitalSyncGroup.Collapsed = true;
			}
			if (!_pointFilteringGroup.Collapsed && _pointFilteringGroup.Name != groupmenu.Name)
			{
				_pointFilteringGroup.Collapsed = true;
			}
			if (!_valueFilteringGroup.Collapsed && _valueFilteringGroup.Name != groupmenu.Name)
			{
				_valueFilteringGroup.Collapsed = true;
			}
			if (!_extensometerCalibrationGroup.Collapsed && _extensometerCalibrationGroup.Name != groupmenu.Name)
			{
				_extensometerCalibrationGroup.Collapsed = true;
			}
			if (!_thermalCalibrationGroup.Collapsed && _thermalCalibrationGroup.Name != groupmenu.Name)
			{
				_thermalCalibrationGroup.Collapsed = true;
			}
			if (!_projectNotesGroup.Collapsed && _projectNotesGroup.Name != groupmenu.Name)
			{
				_projectNotesGroup.Collapsed = true;
			}
		}

		/// <summary>
		/// If the clicked group is currently expanded, it stays expanded and all other groups are
		/// collapsed through HideGroupMenu. If it is collapsed, it stays collapsed.
		/// </summary>
		private void ShowGroupMenu(UserControl groupmenu)
		{
			if (!((CollapsibleGroupControl) groupmenu).Collapsed)
			{
				((CollapsibleGroupControl) groupmenu).Collapsed = false;
				HideGroupMenu(groupmenu);
			}
			else
			{
				((CollapsibleGroupControl) groupmenu).Collapsed = true;
			}


		}

		/// <summary>
		/// The sender is the group's header checkbox. Its Parent is taken to be the group control,
		/// so a checkbox placed any deeper would fail the cast in ShowGroupMenu.
		/// </summary>
		private void groupClicked(object sender, EventArgs e)
		{
			ShowGroupMenu((UserControl) ((CheckBox) sender).Parent);
		}

		/// <summary>
		/// Raised by RegistrationManager when restricted access is switched on or off, for example
		/// by the Restrict UI Access item.
		/// </summary>
		private void RegistrationManager_UiAccessChanged(object sender, EventArgs e)
		{
			SetGuiBasedOnLicense();
		}
		
		/// <summary>
		/// Keeps the load and new-project dialogs opening in the same folder and records it in the
		/// in-memory settings. Nothing here saves the settings to disk.
		/// </summary>
		private void SetInitialDirectoryForDialogs(string directory)
		{
			_loadProjectDialog.InitialDirectory = directory;
			_newProjectDialog.InitialDirectory = directory;
			Settings.LastProjectDirectory = directory;
		}

		#region Settings event handlers

		/// <summary>
		/// Returns whatever Clone gives for the stored default presentation parameters, cast to
		/// PresentationSettings. The cast throws InvalidCastException if Clone returns another
		/// type.
		/// </summary>
		internal static PresentationSettings GetDefaultPresentationSettings()
		{
			return (PresentationSettings) Settings.DefaultPresentationParameters.Clone();
		}

		/// <summary>
		/// Same as GetDefaultPresentationSettings, for the default computation parameters.
		/// </summary>
		internal static ComputationSettings GetDefaultComputationSettings()
		{
			return (ComputationSettings) Settings.DefaultComputationParameters.Clone();
		}
		#endregion // Settings event handlers

		#endregion // constructors and destructors

		/// <summary>
		/// Wires every menu item, panel event and form event exactly once, from the constructor.
		/// Handlers that go through Link.RunEventHandler hand their work to the UI link; the load,
		/// save, export and tool handlers call their methods directly.
		/// </summary>
		private void RegisterUiEvents()
		{
			#region File menu

			// Each New Project sub-item maps to one NewProjectType value. All of them go through
			// the same license and access checks in CreateNewProject.
			_newRealtimeProjectMenuItem.Click +=
				(s, e) => Link.RunEventHandler(() => CreateNewProject(NewProjectType.RealtimeMeasurement));
			_newExtensometerCalibMenuItem.Click +=
				(s, e) => Link.RunEventHandler(() => CreateNewProject(NewProjectType.RealtimeExtensometerCalibration));
			_newThermalCalibMenuItem.Click +=
				(s, e) => Link.RunEventHandler(() => CreateNewProject(NewProjectType.RealtimeThermalCalibration));
			_newFromExistingImagesMenuItem.Click +=
				(s, e) => Link.RunEventHandler(() => CreateNewProject(NewProjectType.FromExistingImages));
			_newFromVideoMenuItem.Click +=
				(s, e) => Link.RunEventHandler(() => CreateNewProject(NewProjectType.FromExistingVideos));
			_newFromExistingProjectMenuItem.Click +=
				(s, e) => Link.RunEventHandler(() => CreateNewProject(NewProjectType.FromExistingProject));
			_newTestingMachineMenuItem.Click +=
				(s, e) => Link.RunEventHandler(() => CreateNewProject(NewProjectType.TestingMachineController));

			_loadProjectMenuItem.Click += (s, e) => LoadExistingProject();
			
			_saveMenuItem.Click += (s, e) => SaveCurrentTest();
			_saveAsMenuItem.Click += (s, e) => SaveCurrentTestAs();

			_createLiteViewMenuItem.Click += (s, e) => Link.RunEventHandler(CreateLiteViewShortcut);
			
			// The method group is taken from _presenter.Value inside the lambda, so the presenter
			// is looked up at click time, not at registration.
			_closeMenuItem.Click += (s, e) => Link.RunEventHandler(_presenter.Value.CloseProjectIfAny);
			_reinitCamerasMenuItem.Click += (s, e) => Link.RunEventHandler(_presenter.Value.ReinitializeCameras);

			_importMeasuredDataMenuItem.Click += (s, e) => Link.RunEventHandler(ImportData);
			_importProbesMenuItem.Click += (s, e) => Link.RunEventHandler(ImportProbes);
            _importProjectSettingsMenuItem.Click += (s, e) => Link.RunEventHandler(ImportProjectSettings);
			
			_exportGraphDataToCsvMenuItem.Click += (s, e) => ExportGraphDataToCsv();
			_exportGraphDataToHdf5MenuItem.Click += (s, e) => ExportGraphDataToHdf5();

			_exportAreaDataToCsvMenuItem.Click += (s, e) => ExportAreaToCsv();
			_exportAreaDataToHdf5MenuItem.Click += (s, e) => ExportAreaToHdf5();

			_exportAreaSectionsDataToCsvMenuItem.Click += (s, e) => ExportAreaSectionsDataToCsv();
			_exportAreaSectionsDataToHdf5MenuItem.Click += (s, e) => ExportAreaSectionsDataToHdf5();

			_exportStlModelMenuItem.Click += (s, e) => ExportAreaToStl();

			_exportVtkModelMenuItem.Click += (s, e) => ExportAreaToVtk();
			
			_exportExampleMenuItem.Click += (s, e) => ExportProjectData();
			_generateReportMenuItem.Click += (s, e) => GenerateReport();
			
			#endregion // File menu

			#region Tools menu

			_vibrographyMenuItem.Click += Vibrography_Click;
			_cadFeaMenuItem.Click += FeaAnalysis_Click;
			_flcFldMenuItem.Click += FlcFldMenuItem_Click;

			#endregion // Tools menu

			#region Settings
       
			// Settings in MainMenu
			_systemSettingsMenuItem.Click += (s, e) =>
			{
				// The dialog edits the presenter's system settings object directly. The changes
				// are committed whatever result the dialog returns.
				using (var form = new SettingsDialog(_presenter.Value.SystemSettings))
				{
					form.ShowDialog(this);
					_presenter.Value.CommitChangesInSettings();
				}
			};
			_presentationSettingsMenuItem.Click += (s, e) =>
			{
				// Not sure if this ever happens.
				var settings = _presenter.Value.PresentationSettings;
				// A null PresentationSettings shows a warning instead of opening an empty dialog.
				if (settings == null)
				{
					MessageReporter.ReportWarning(UiStrings.presentationSettingsWarning, null);
					return;
				}

				using (var form = new SettingsDialog(settings))
				{
					form.ShowDialog(this);
					_presenter.Value.CommitChangesInSettings();
				}
			};
			_computationSettingsMenuItem.Click += (s, e) =>
			{
				// Not sure if this ever happens, but it was checking for this previously.
				if (_presenter.Value.ComputationSettings == null)
				{
					MessageReporter.ReportWarning(UiStrings.computationSettingsWarning, null);
					return;
				}

				// As for the other settings dialogs, the changes are committed after the dialog
				// closes, whatever its result.
				using (var form = new SettingsDialog(_presenter.Value.ComputationSettings))
				{
					form.ShowDialog(this);
					_presenter.Value.CommitChangesInSettings();
				}
			};
			_changePasswordMenuItem.Click += (s, e) => Link.RunEventHandler(_presenter.Value.ChangePassword);

			// Toggles restricted UI access. Lifting the restriction asks for a password when
			// RequestPassword is set, and a wrong password leaves everything unchanged. Every
			// other case flips the flag without asking, including turning restriction on.
			_restrictUiAccessMenuItem.Click += (s, e) =>
			{
				Link.RunEventHandler(() =>
				{
					// Read once, before any change, so the toggle in the else branch is based on
					// the state at click time.
					bool isUiAccessRestricted = RegistrationManager.Instance.IsUiAccessRestricted;
					var sysSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

					if (isUiAccessRestricted && sysSettings.ApplicationParameters.RequestPassword)
					{
						using (var form = new LoginForm())
						{
							form.ShowDialog();
							if (!form.PasswordValid)
							{
								// Access denied.
								return;
							}

							// Setting this property is expected to raise UiAccessChanged, which
							// re-runs SetGuiBasedOnLicense.
							RegistrationManager.Instance.IsUiAccessRestricted = false;
						}
					}
					// User is not asked to enter password.
					else
					{
						RegistrationManager.Instance.IsUiAccessRestricted = !isUiAccessRestricted;
					}

					// Implies also an update of the UI.
					SystemSettings.InitializeBrowsableAttributes(false);
					PresentationSettings.InitializeBrowsableAttributes(false);
					ComputationSettings.InitializeBrowsableAttributes(false);
				});
			};
			#region Color
			_examplesMenuItem.Click += Examples_Click;
			_aboutMenuItem.Click += (s, e) =>
			{
				using (var form = new AboutDialog(RegistrationManager.Instance))
				{
					form.ShowDialog(this);
				}
			};

			// The true argument is passed through to the presenter's version check; the automatic
			// check path is not part of this form.
			_checkForUpdatesMenuItem.Click += (s, e) =>
				Link.RunEventHandler(() => _presenter.Value.PreformAppVersionCheck(true));

			_viewHelpMenuItem.Click += (s, e) =>
			{
				Link.RunEventHandler(() =>
				{
					try
					{
						// Any failure to start the program associated with the manual path,
						// including a missing file, is shown as a warning box instead of being
						// passed on.
						Process.Start(_presenter.Value.AppFilePaths.PdfManualFilePath);
					}
					catch (Exception)
					{
						MessageBox.Show(UiStrings.helpFileOpenError,
							UIBaseResources.warningStr, MessageBoxButtons.OK, MessageBoxIcon.Warning);
					}
				});
			};

			_upgradeLicenseMenuItem.Click += (s, e) =>
			{
				Link.RunEventHandler(() =>
				{
					// The license is imported only after the file dialog returns OK; a cancel does
					// nothing.
					if (_openLicenseFileDialog.ShowDialog() == DialogResult.OK)
					{
						_presenter.Value.ImportLicense(_openLicenseFileDialog.FileName);
					}
				});
			};
			
			_requestLicenseMenuItem.Click += (s, e) => Link.RunEventHandler(() =>
			{
				using (var licenseRequestDialog =
					new LicenseRequestDialog(RegistrationManager.Instance))
				{
					licenseRequestDialog.ShowDialog();
				}
			});
			#endregion //Color

			#endregion // Settings
			

			// Toggles the side panel and flips the caret icon: CaretLeft while the panel is
			// collapsed, CaretRight while it is shown. The minimum width is recomputed on
			// reopening, because group text or fonts may have changed while it was hidden.
			_showSidePanel.Click += (s, e) => Link.RunEventHandler(() =>
			{
				// Hide / show Side Panel.
				var sc = _splitContainerMain;
				sc.Panel2Collapsed = !sc.Panel2Collapsed;
				_showSidePanel.IconChar = sc.Panel2Collapsed
					? FontMercury.Sharp.IconChar.CaretLeft
					: FontMercury.Sharp.IconChar.CaretRight;
                if (!_splitContainerMain.Panel2Collapsed)
                {
                    SetMinimumSizeForMenuPanel();
                }
			});

			// Keeps the side-panel toggle button pinned to the top-right corner of the graphs area
			// whenever that area changes size.
			_splitContainer2.Panel2.SizeChanged +=
				(o, e) => { SetShowSidePanelPosition(); };

			// Control panel events.
			_measurementPanel.RunRequested += (s, e) => RunTest();
			_measurementPanel.ReadyTestRequested += (s, e) => ResumeInitializedTest();
			_measurementPanel.StopRequested += (s, e) => StopTest();
			
			// Miscellaneous.
            _exitMenuItem.Click += (s, e) => ExitProgram();

            // Scrolling, resizing the side panel and resizing the form all repaint the groups
            // through RefreshPanels.
            _menuPanel.MouseWheel += _menuPanel_MouseWheel;
            _splitContainerMain.Panel2.SizeChanged += _splitContainerMain_Panel2_SizeChanged;
            this.Resize += mainForm_Resize;

            _colorSetupToolStripMenuItem.Click += _colorSetupToolStripMenuItem_Click;
            this.KeyDown += MainForm_KeyDown;

			// Colors and the minimum side-panel width are applied once the form is first shown,
			// when the group controls have their final fonts and sizes.
			Shown += (o, e) =>
			{	
				ColorSetupFactory.SetFormColorSettings(this);
				SetMinimumSizeForMenuPanel();
			};
		}

		/// <summary>
		/// Right-aligns the toggle button at the top of the graphs panel. For example, a panel 800
		/// px wide and a button 24 px wide put the button at x = 776, y = 0.
		/// </summary>
		private void SetShowSidePanelPosition()
		{
			int x = _splitContainer2.Panel2.Width - _showSidePanel.Size.Width;
			_showSidePanel.Location = new Point(x, 0);
		}

		/// <summary>
		/// Returns the chosen project path, or null when the dialog is cancelled. On OK the chosen
		/// folder also becomes the start folder for both project dialogs.
		/// </summary>
		private string GetNewProjectFilePath()
		{
			string filePath = null;
			InitNewProjectDialog();

			if (_newProjectDialog.ShowDialog() == DialogResult.OK)
			{
				filePath = _newProjectDialog.FileName;
				SetInitialDirectoryForDialogs(Path.GetDirectoryName(filePath));
			}

			return filePath;
		}

		private void RunTest()
		{
			var autoStartTestingMachine = _testingMachineControlPanel.TestingMachineAutoStart;
			// When the presenter refuses to start, the run toggle on the measurement panel is
			// unchecked again, so the button does not show a test that is not running.
			if(!_presenter.Value.StartLiveTest(autoStartTestingMachine))
            { 
                _measurementPanel.UncheckRunTest();
            }
		}

		private void ResumeInitializedTest()
		{
			var autoStartTestingMachine = _testingMachineControlPanel.TestingMachineAutoStart;
			_presenter.Value.ResumeInitializedLiveTest(autoStartTestingMachine);
		}

		private void StopTest()
		{
			// Stopping passes the same TestingMachineAutoStart flag that starting uses, so one
			// checkbox controls both automatic start and automatic stop.
			var autoStopTestingMachine = _testingMachineControlPanel.TestingMachineAutoStart;
			_presenter.Value.StopLiveTest(autoStopTestingMachine);
		}

		#region MainPresenter passthrough methods


		/// <summary>
		/// Unpacks the import parameters into the CSV column, measured type and field separator
		/// that the presenter's import tool takes.
		/// </summary>
		private void ImportExternallyMeasuredData(string inputCsvFile,
			MeasuredDataImportParameters parameters)
		{
			_presenter.Value.RunMeasuredDataImportTool(
				inputCsvFile, parameters.CsvMeasuredValuesColumn, parameters.SelectedMeasuredType,
				parameters.CsvFieldSeparator);
		}
		#endregion // MainPresenter passthrough methods

		#region IView Members

		/// <summary>
		/// The cursor manager is created on first access and bound to this form.
		/// </summary>
		public ICursorManager CursorManager =>
			_cursorManager ?? (_cursorManager = new CursorManager(this));

		public WindowId Id { get; set; }

		public IUserInterfaceLink Link { get; set; }

		/// <summary>
		/// Set from the presenter's UiState in UpdateUiState. While true, ExitProgram (menu and
		/// Alt+F4) does not close the form.
		/// </summary>
		public bool VetoWindowClose { get; set; }

		/// <summary>
		/// Depends on _presenter, so it is usable only after Reinitialize.
		/// </summary>
		private IMessageReporter MessageReporter => _presenter.Value.MessageReporter;

		/// <summary>
		/// Creates a fresh presenter; the Lazy wrapper delays building it until first use.
		/// </summary>
		public void Reinitialize(IPresenterFactory factory)
		{
			_presenter = factory.CreatePresenter<MainPresenter>();
		}

		/// <summary>
		/// Undoes the constructor's subscription, disposes the resources dialog if it was created
		/// and releases any FLC analysis process.
		/// </summary>
		public void ReleaseResources()
		{
			RegistrationManager.Instance.UiAccessChanged -= RegistrationManager_UiAccessChanged;
			_systemResourcesDialog?.Dispose();
            ReleaseFlcProcess();
        }
		#endregion // IView Members

		#region ICommonApplicationMainView Members

		public override string Text
		{
			get { return base.Text; }
			set
			{
				// Title changes may come from non-UI threads, so the setter marshals onto the
				// control's thread when needed.
				this.InvokeIfRequired(() => { base.Text = value; });
			}
		}

		public void SetDiskSpaceInfo(DiskSpaceInfo spaceInfo)
		{
            // Layout of the viewer is suspended while its data is swapped, so it redraws once with
            // the new values.
            DiskSpaceStatusViewer viewer = _diskSpaceStatusViewer.DiskSpaceStatusViewerControl;
            viewer.SuspendLayout();
            viewer.DiskInfo = spaceInfo;
            viewer.ResumeLayout();
		}

		public void SetRecentProjects(ICollection<string> recentProjects)
		{
			// Copying to an array first lets the loop dispose items safely; disposing a
			// ToolStripItem removes it from its owner's collection, which would otherwise change
			// during enumeration.
			foreach (var item in _recentProjectsMenuItem.DropDownItems.Cast<ToolStripItem>().ToArray())
			{
				item.Dispose();
			}

			foreach (var item in recentProjects)
			{
				var recentProjectMenu = new ToolStripMenuItem {Text = item};
				// The click handler uses the menu item's text as the project path, so the text
				// must stay the full path.
				recentProjectMenu.Click += (s, e) =>
				{
					Link.RunEventHandler(
						() => { _presenter.Value.LoadRecentProject(((ToolStripMenuItem) s).Text); });
				};

				_recentProjectsMenuItem.DropDownItems.Add(recentProjectMenu);
			}

            // An empty list disables the Recent Projects menu instead of showing an empty
            // drop-down.
            _recentProjectsMenuItem.Enabled = recentProjects.Any();
		}

		/// <summary>
		/// Enables or disables the project management and notes groups together and always
		/// collapses both.
		/// </summary>
		public void SetProjectGroupsAvailable(bool available, bool notesRolledUp)
		{
			Link?.RunBlocking(() =>
			{
				_projectManagementGroup.Enabled = available;
				_projectNotesGroup.Enabled = available;
				_projectManagementGroup.Collapsed = true;
				_projectNotesGroup.Collapsed = true;
			});
		}

		/// <summary>
		/// Collapses the testing machine group first, then applies the requested enabled state.
		/// </summary>
		public void SetTestingMachineGroupAvailable(bool available)
		{
			Link?.RunBlocking(() =>
			{
				_testingMachineGroup.Collapsed = true;
				_testingMachineGroup.Enabled = available;
			});
		}

		/// <summary>
		/// Disabling also collapses the group, so no disabled group stays expanded. Enabling leaves
		/// the collapsed state as it is.
		/// </summary>
		public void SetCameraSyncPanelEnabled(bool enabled)
		{
			Link?.RunBlocking(() =>
			{
				_cameraSyncGroup.Enabled = enabled;
				if(!enabled) _cameraSyncGroup.Collapsed = true;
			});
		}

		public void SetDigitalBoxPanelEnabled(bool enabled)
		{
			Link?.RunBlocking(() =>
			{
				_digitalSyncGroup.Enabled = enabled;
				if(!enabled) _digitalSyncGroup.Collapsed = true;
			});
		}

		/// <summary>
		/// Both filtering groups share one enabled state. When disabled, both are collapsed through
		/// a chained assignment.
		/// </summary>
		public void SetFilteringGroupsEnabled(bool enabled)
		{
			Link?.RunBlocking(() =>
			{
				_pointFilteringGroup.Enabled =
					_valueFilteringGroup.Enabled = enabled;
				if (!enabled) _pointFilteringGroup.Collapsed = _valueFilteringGroup.Collapsed = true;
			});
		}

		public void SetExtensometerCalibrationGroupEnabled(bool enabled)
		{
			Link?.RunBlocking(() =>
			{
				_extensometerCalibrationGroup.Enabled = enabled;
				if(!enabled) _extensometerCalibrationGroup.Collapsed = true;
			});
		}

		public void SetThermalCalibrationGroupEnabled(bool enabled)
		{
			Link?.RunBlocking(() =>
			{
				_thermalCalibrationGroup.Enabled = enabled;
				if (!enabled) _thermalCalibrationGroup.Collapsed = true;
			});
		}

		/// <summary>
		/// Expands the extensometer calibration group and scrolls the side panel until it is in
		/// view.
		/// </summary>
		public void ShowExtensometerCalibrationPanel()
		{
			Link?.RunBlocking(() =>
			{
				_extensometerCalibrationGroup.Collapsed = false;
				_splitContainerMain.Panel2.ScrollControlIntoView(_extensometerCalibrationGroup);
			});
		}

		/// <summary>
		/// Expands the thermal calibration group and scrolls the side panel until it is in view.
		/// </summary>
		public void ShowThermalCalibrationPanel()
		{
			Link?.RunBlocking(() =>
			{
				_thermalCalibrationGroup.Collapsed = false;
				_splitContainerMain.Panel2.ScrollControlIntoView(_thermalCalibrationGroup);
			});
		}

		/// <summary>
		/// Puts back the states saved by CollapseAllMinorGroups, but a disabled group is always
		/// collapsed. For example, a camera sync group saved as expanded but now disabled stays
		/// collapsed.
		/// </summary>
		public void RestoreCollapsedMinorGroups()
		{
			Link?.RunBlocking(() =>
			{
				_cameraSyncGroup.Collapsed = _cameraSyncGroupCollapsed || !_cameraSyncGroup.Enabled;
				_digitalSyncGroup.Collapsed = _digitalSyncBoxGroupCollapsed || !_digitalSyncGroup.Enabled;
				_pointFilteringGroup.Collapsed = _pointFilteringGroupCollapsed || !_pointFilteringGroup.Enabled;
				_valueFilteringGroup.Collapsed = _valueFilteringGroupCollapsed || !_valueFilteringGroup.Enabled;
				_extensometerCalibrationGroup.Collapsed =
					_extensometerCalibrationGroupCollapsed || !_extensometerCalibrationGroup.Enabled;
				_thermalCalibrationGroup.Collapsed = _thermalCalibrationGroupCollapsed || !_thermalCalibrationGroup.Enabled;
			});
		}

		/// <summary>
		/// Saves the current collapsed state of the six minor groups, then collapses them. Project
		/// management, testing machine, I/O services and notes groups are neither saved nor
		/// changed.
		/// </summary>
		public void CollapseAllMinorGroups()
		{
			Link?.RunBlocking(() =>
			{
				_cameraSyncGroupCollapsed = _cameraSyncGroup.Collapsed;
				_digitalSyncBoxGroupCollapsed = _digitalSyncGroup.Collapsed;
				_pointFilteringGroupCollapsed = _pointFilteringGroup.Collapsed;
				_valueFilteringGroupCollapsed = _valueFilteringGroup.Collapsed;
				_extensometerCalibrationGroupCollapsed = _extensometerCalibrationGroup.Collapsed;
				_thermalCalibrationGroupCollapsed = _thermalCalibrationGroup.Collapsed;

				_thermalCalibrationGroup.Collapsed =
					_extensometerCalibrationGroup.Collapsed =
					_digitalSyncGroup.Collapsed =
					_cameraSyncGroup.Collapsed =
					_valueFilteringGroup.Collapsed =
					_pointFilteringGroup.Collapsed = true;
			});
		}

		/// <summary>
		/// In calibration mode the Import and Export menus and the vibrography and FEA tools are
		/// disabled; turning the mode off enables them again.
		/// </summary>
		public void SetUiToCalibrationMode(bool calibrationModeOn)
		{
			Link?.RunBlocking(() =>
			{
				_importMainMenuItem.Enabled =
					_exportMainMenuItem.Enabled = _vibrographyMenuItem.Enabled = _cadFeaMenuItem.Enabled =
						!calibrationModeOn;
			});
		}

		/// <summary>
		/// Applies the presenter's current UiState to menus and panels. The state object is read
		/// once, before marshalling, so every assignment below uses the same snapshot.
		/// </summary>
		public void UpdateUiState()
		{
			var uiState = _presenter.Value.UiState;

			// Resetting the scene window counter happens outside RunBlocking, on the calling
			// thread.
			if (uiState is ProjectClosedState)
			{
				// Start a new counter judging by the number of scene windows available.
				WindowLayoutEngine.ResetSceneWindowCounter();
			}

			Link?.RunBlocking(() =>
			{
				// Set some possible updated settings.
				VetoWindowClose = uiState.VetoWindowClose;
				_settingsMainMenuItem.Enabled = uiState.IsSettingsEnabled;
				_menuStrip.Enabled = uiState.IsMainMenuEnabled;
				_seekPanel.Enabled = uiState.IsSeekEnabled;

				// Enable or disable menus according to current state.
				_newProjectMenuItem.Enabled = uiState.MainMenuState.CreateNewProjectEnabled;
				_loadProjectMenuItem.Enabled = uiState.MainMenuState.LoadProjectEnabled;
				_closeMenuItem.Enabled = uiState.MainMenuState.CloseProjectEnabled;
				_saveMenuItem.Enabled = _saveAsMenuItem.Enabled = uiState.MainMenuState.SaveProjectEnabled;

				_importMeasuredDataMenuItem.Enabled =
					_importProbesMenuItem.Enabled = _importProjectSettingsMenuItem.Enabled = uiState.MainMenuState.ImportEnabled;

				// One ExportEnabled flag drives every export item and report generation through a
				// chained assignment.
				_exportGraphDataToCsvMenuItem.Enabled =
					_exportGraphDataToHdf5MenuItem.Enabled =
						_exportAreaDataToCsvMenuItem.Enabled =
							_exportAreaDataToHdf5MenuItem.Enabled =
								_exportAreaSectionsDataToCsvMenuItem.Enabled =
									_exportAreaSectionsDataToHdf5MenuItem.Enabled =
										_exportStlModelMenuItem.Enabled = _exportVtkModelMenuItem.Enabled =
											_exportExampleMenuItem.Enabled = _generateReportMenuItem.Enabled =
												uiState.MainMenuState.ExportEnabled;

				_computationSettingsMenuItem.Enabled = uiState.MainMenuState.CommputationSettingsEnabled;
				_presentationSettingsMenuItem.Enabled = uiState.MainMenuState.PresentationSettingsEnabled;

				_vibrographyMenuItem.Enabled = _flcFldMenuItem.Enabled = _cadFeaMenuItem.Enabled =
					_createLiteViewMenuItem.Enabled = uiState.MainMenuState.ToolsEnabled;

				// The results display panel is collapsed whenever the state says results are not
				// visible.
				_splitContainer2.Panel1Collapsed = !uiState.IsResultsDisplayVisible;
			});
		}

		/// <summary>
		/// Displays progress in the taskbar.
		/// </summary>
		public void ShowTestRunning(bool testRunning)
		{
			Link?.RunBlocking(() =>
			{
				// An indeterminate taskbar progress shows a running test; NoProgress clears it.
				TaskbarManager.Instance.SetProgressState(testRunning ? TaskbarProgressBarState.Indeterminate : TaskbarProgressBarState.NoProgress);
			});
		}
		
		#endregion // ICommonApplicationMainView Members

		#region ColorSetupForm
		private void UpdateColorSettings(ColorSettingsParameters colsettings)
		{
			ColorSetupFactory.CurrentColorSettings = colsettings;
		}
		/// <summary>
		/// Collects the controls of every view held by the window manager into
		/// ColorSetupFactory.ControlList, removes duplicates, then re-applies colors to this form.
		/// It casts ViewFactory to WindowManager, which throws InvalidCastException for any other
		/// factory.
		/// </summary>
		private void SetColorSettingsParameters()
		{
			foreach (var link in ((WindowManager) _presenter.Value.ViewFactory).Links)
			{
				foreach (var viewElement in link.Views)
				{
					ColorSetupFactory.ControlList = ColorSetupFactory
						.GetAllControls((Control)viewElement, ColorSetupFactory.ControlList);
				}
			}
			// ControlList keeps growing across calls because each pass adds to the previous list.
			// Distinct keeps each control once.
			ColorSetupFactory.ControlList = ColorSetupFactory.ControlList.Distinct().ToList();

			Link?.RunBlocking(() =>
			{
				ColorSetupFactory.UpdateFormColorSettingParameters(this);
			});
		}
		#endregion

		#region Project handling methods

		/// <summary>
		/// Checks run in order: the restricted-access hide flag, then the presenter's own check for
		/// this project type, then the file dialog. The first check matters because Ctrl+N reaches
		/// this method while checking only whether the menu item is enabled, not whether it is
		/// visible.
		/// </summary>
		private void CreateNewProject(NewProjectType projectType)
		{
			if (RegistrationManager.Instance.IsUiAccessRestricted &&
			    Settings.SystemParameters.RestrictedAccessParameters.HideNewProjectMenu)
			{
				return;
			}

			if (!_presenter.Value.CanCreateNewProject(projectType))
			{
				return;
			}

			var filePath = GetNewProjectFilePath();
			if (!string.IsNullOrEmpty(filePath))
			{
				CreateNewProject(filePath, projectType);
			}
		}

		/// <summary>
		/// Asks the presenter for creation arguments. A null result, such as a cancelled setup,
		/// creates nothing.
		/// </summary>
		private void CreateNewProject(string filePath, NewProjectType projectType)
		{
			// Get args from presenter, residing in the presenter layer...
			var args = _presenter.Value.GetNewProjectArgs(projectType);

			// ...and use them for subsequent project creation requests.
			if (args != null)
			{
				// Without the multiple-cameras license, more than one camera group config is
				// refused with a warning. For example, two group configs fail the check, while one
				// passes.
				if (!RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.MultipleCameras) &&
				    args.SelectedCameraConfigs.GroupConfigs.Length > 1)
				{
					MessageReporter.ReportWarning(EvraRen.UI.Properties.UiStrings.licenseCameraWarning, null);
					return;
				}

				// Live projects are created empty; otherwise the images or videos are imported
				// into a new project at the chosen path.
				if (args.IsLiveProject)
				{
					// New project.
					_presenter.Value.CreateNewProject(filePath, GetDefaultPresentationSettings(),
						GetDefaultComputationSettings(), args.SelectedCameraConfigs, args.ProjectType);
				}
				else
				{
					// New measurement.
					_presenter.Value.ImportFilesOrVideo(filePath, GetDefaultPresentationSettings(), GetDefaultComputationSettings(),
						args.SelectedCameraConfigs, args.TimestampSource, args.CopyImportedImages, args.ImportSensorDataIfAvailable);
				}
			}
		}

		/// <summary>
		/// A cancelled dialog changes nothing; on OK the folder is remembered before the project
		/// loads.
		/// </summary>
		private void LoadExistingProject()
		{
			if (_loadProjectDialog.ShowDialog(this) == DialogResult.OK)
			{
				// Save current path.
				var filePath = Path.GetDirectoryName(_loadProjectDialog.FileName);
				SetInitialDirectoryForDialogs(filePath);

				// Load file in MainPresenter.
				_presenter.Value.LoadExistingProject(_loadProjectDialog.FileName, false);
			}
		}

		/// <summary>
		/// Saving requires a non-trial license. Save As only requires an open project.
		/// </summary>
		private void SaveCurrentTest()
		{
			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}
			_presenter.Value.SaveCurrentTestIfOpen();
		}

		private void SaveCurrentTestAs()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			_presenter.Value.SaveCurrentTestAs();
		}

		#endregion // Project handling methods

		#region Import methods

		/// <summary>
		/// Import needs recorded data in the project. The same parameters object is handed to the
		/// wizard and then to the import, so the import uses the parameters as they stand when the
		/// wizard closes.
		/// </summary>
		private void ImportData()
		{
			if (!_presenter.Value.CheckPresenceOfRecordedData())
			{
				return;
			}

			var settings = SettingsLocator.Instance.GetSettings<HiddenSettings>();
			var importParameters = settings.MeasuredDataImportParameters;
			using (var wizard = new ImportWizard(importParameters))
			{
				if (wizard.ShowDialog(this) == DialogResult.OK)
				{
					// The wizard is hidden before the import runs, while it is still inside the
					// using block.
					wizard.Hide();
					ImportExternallyMeasuredData(wizard.MeasuredDataCsvFile, importParameters);
				}
			}
		}

		/// <summary>
		/// Reuses the project load dialog to pick the source project for probes; the presenter does
		/// the rest.
		/// </summary>
		private void ImportProbes()
		{
			if (_loadProjectDialog.ShowDialog(this) == DialogResult.OK)
			{
				_presenter.Value.ImportProbes(_loadProjectDialog.FileName);
			}
		}

		private void ImportProjectSettings()
		{
			if (_loadProjectDialog.ShowDialog(this) == DialogResult.OK)
			{
				_presenter.Value.ImportProjectSettings(_loadProjectDialog.FileName);
			}
		}

		#endregion // Import methods

		#region Export methods

		/// <summary>
		/// Every export method follows one order: an open project, a non-trial license, at least
		/// one thing to export, then a wizard. The parameters object from HiddenSettings is passed
		/// to both the wizard and the presenter.
		/// </summary>
		private void ExportGraphDataToCsv()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}

			var seriesNames = _presenter.Value.GetAvailableGraphSeries();
			// An empty series list warns and returns before any wizard opens.
			if (seriesNames.Count == 0)
			{
				MessageReporter.ReportWarning(UiStrings.noRecordedDataToExport, null);
				return;
			}

			var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().GraphDataCsvExportParameters;
			using (var wizard = new ExportWizard(MessageReporter, seriesNames, parameters))
			{
				if (wizard.ShowDialog() == DialogResult.OK)
				{
					_presenter.Value.ExportGraphDataToCsv(wizard.OutputFileName, wizard.GetSelectedValues(),
						parameters);
				}
			}
		}

		private void ExportGraphDataToHdf5()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}

			var seriesNames = _presenter.Value.GetAvailableGraphSeries();
			if (seriesNames.Count == 0)
			{
				MessageReporter.ReportWarning(UiStrings.noRecordedDataToExport, null);
				return;
			}

			var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().Hdf5ExportParameters;
			using (var wizard = new ExportWizard(MessageReporter, seriesNames, parameters, false))
			{
				if (wizard.ShowDialog() == DialogResult.OK)
				{
					_presenter.Value.ExportGraphDataToHdf5(wizard.OutputFileName, wizard.GetSelectedValues(),
						parameters);
				}
			}
		}

		private void ExportAreaSectionsDataToCsv()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}

			var namesList = _presenter.Value.GetAvailableAreaSectionNames();
			if (namesList.Count == 0)
			{
				MessageReporter.ReportWarning(UiStrings.noAreaSectionsDataToExport, null);
				return;
			}

			var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().AreaSectionsCsvExportParameters;
			using (var wizard = new ExportWizard(MessageReporter, namesList, parameters))
			{
				if (wizard.ShowDialog() == DialogResult.OK)
				{
					// Checked after the wizard closes, so it sees the SourceType chosen in the
					// wizard. Exporting a marked slice with no time slice mark warns and exports
					// nothing.
					if (parameters.SourceType == AreaExportSourceType.MarkedSlice &&
					    !_presenter.Value.TimeSliceMarkSet)
					{
						MessageReporter.ReportWarning(UiStrings.noTimeSliceMarkSet, null);
						return;
					}

					_presenter.Value.ExportAreaSectionsDataToCsv(wizard.OutputFileName, wizard.GetSelectedValues(),
						parameters);
				}
			}
		}

		private void ExportAreaSectionsDataToHdf5()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}

			var namesList = _presenter.Value.GetAvailableAreaSectionNames();
			if (namesList.Count == 0)
			{
				MessageReporter.ReportWarning(UiStrings.noAreaSectionsDataToExport, null);
				return;
			}

			var parameters =
				SettingsLocator.Instance.GetSettings<HiddenSettings>().AreaSectionsHdf5ExportParameters;
			using (var wizard = new ExportWizard(MessageReporter, namesList, parameters))
			{
				if (wizard.ShowDialog() == DialogResult.OK)
				{
					if (parameters.SourceType == AreaExportSourceType.MarkedSlice &&
					    !_presenter.Value.TimeSliceMarkSet)
					{
						MessageReporter.ReportWarning(UiStrings.noTimeSliceMarkSet, null);
						return;
					}

					_presenter.Value.ExportAreaSectionsDataToHdf5(wizard.OutputFileName, wizard.GetSelectedValues(),
						parameters);
				}
			}
		}

		private void ExportAreaToCsv()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}

			var namesList = _presenter.Value.GetAvailableComputedAreaNames();
			if (namesList.Count == 0)
			{
				MessageReporter.ReportWarning(UiStrings.noFullfieldDataToExport, null);
				return;
			}

			var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().AreaDataCsvExportParameters;
			using (var wizard = new ExportWizard(MessageReporter, namesList, parameters))
			{
				if (wizard.ShowDialog() == DialogResult.OK)
				{
					if (parameters.SourceType == AreaExportSourceType.MarkedSlice &&
					    !_presenter.Value.TimeSliceMarkSet)
					{
						MessageReporter.ReportWarning(UiStrings.noTimeSliceMarkSet, null);
						return;
					}

					// Single throws InvalidOperationException unless the wizard returned exactly
					// one selected area.
					_presenter.Value.ExportAreaToCsv(wizard.OutputFileName, wizard.GetSelectedValues().Single(),
						parameters);
				}
			}
		}

		private void ExportAreaToHdf5()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}

			var namesList = _presenter.Value.GetAvailableComputedAreaNames();
			if (namesList.Count == 0)
			{
				MessageReporter.ReportWarning(UiStrings.noFullfieldDataToExport, null);
				return;
			}

			var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().Hdf5ExportParameters;
			using (var wizard = new ExportWizard(MessageReporter, namesList, parameters, true))
			{
				if (wizard.ShowDialog() == DialogResult.OK)
				{
					// As with CSV area export, exactly one area must be selected for Single to
					// succeed.
					_presenter.Value.ExportAreaToHdf5(wizard.OutputFileName, wizard.GetSelectedValues().Single(),
						parameters);
				}
			}
		}

		private void ExportAreaToStl()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}

			// STL export always needs a time slice mark, checked before the wizard opens, whatever
			// the source type.
			if (!_presenter.Value.TimeSliceMarkSet)
			{
				MessageReporter.ReportWarning(UiStrings.noTimeSliceMarkSet, null);
				return;
			}

			var areaNames = _presenter.Value.GetAvailableComputedAreaNames();
			if (areaNames.Count == 0)
			{
				MessageReporter.ReportWarning(UiStrings.noFullfieldDataToExport, null);
				return;
			}

			var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().AreaDataStlExportParameters;
			using (var wizard = new ExportWizard(MessageReporter, areaNames, parameters))
			{
				if (wizard.ShowDialog() == DialogResult.OK)
				{
					_presenter.Value.ExportAreaToStl(wizard.OutputFileName,
						wizard.GetSelectedValues().Single(), parameters);
				}
			}
		}

		private void ExportAreaToVtk()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}

			var areaNames = _presenter.Value.GetAvailableComputedAreaNames();
			if (areaNames.Count == 0)
			{
				MessageReporter.ReportWarning(UiStrings.noFullfieldDataToExport, null);
				return;
			}

			var parameters = SettingsLocator.Instance.GetSettings<HiddenSettings>().AreaDataVtkExportParameters;
			using (var wizard = new ExportWizard(MessageReporter, areaNames, parameters))
			{
				if (wizard.ShowDialog() == DialogResult.OK)
				{
					// Unlike STL, VTK export needs the mark only when the chosen source is the
					// marked slice.
					if (parameters.SourceType == AreaExportSourceType.MarkedSlice &&
					    !_presenter.Value.TimeSliceMarkSet)
					{
						MessageReporter.ReportWarning(UiStrings.noTimeSliceMarkSet, null);
						return;
					}

					_presenter.Value.ExportAreaToVtk(wizard.OutputFileName,
						wizard.GetSelectedValues().Single(), parameters);
				}
			}
		}

		private void ExportProjectData()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}

			var pf = _presenter.Value.FilePaths;
			var referenceFilePaths = _presenter.Value.ReferenceFrameFilePaths;

			var referenceFrameCount = _presenter.Value.FrameCount;
			var isProjectOffline = _presenter.Value.IsProjectOffline;
			// The wizard receives the project file name, reference frame paths, frame count and
			// offline flag. On OK the presenter gets the output path, whether to copy frames and
			// the chosen conversion extension.
			using (var wizard = new ExportWizard(MessageReporter, pf.ProjectFileName,
				referenceFilePaths, referenceFrameCount, isProjectOffline))
			{
				if (wizard.ShowDialog() == DialogResult.OK)
				{
					_presenter.Value.ExportProjectData(wizard.OutputFileName, wizard.CopyProjectFrames, 
						wizard.SelectedConversionExtension);
				}
			}
		}

		private void GenerateReport()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (!_presenter.Value.CheckNonTrialLicense())
			{
				return;
			}

			// A report needs at least one graph series, the same rule that graph export uses.
			if (_presenter.Value.GetAvailableGraphSeries().Count == 0)
			{
				MessageReporter.ReportWarning(UiStrings.noRecordedDataToExport, null);
				return;
			}

			var settings = SettingsLocator.Instance.GetSettings<SystemSettings>();
			var parameters = settings.HiddenSystemInfo.ReportGenerationParameters;
			using (var wizard = new ExportWizard(MessageReporter, parameters))
			{
				if (wizard.ShowDialog() != DialogResult.OK)
				{
					return;
				}

				// Get charts to mix their images within report.
				var images = _graphsPanel.GetImageProviders();

				_presenter.Value.GenerateReport(images, wizard.OutputFileName, parameters);
			}
		}

		/// <summary>
		/// Writes a Windows shortcut that restarts this executable in LiteView mode for the open
		/// project. For example, a project folder D:\data\run1 gives the arguments /A:LiteView
		/// /I:"D:\data\run1".
		/// </summary>
		private void CreateLiteViewShortcut()
		{
			if (!_presenter.Value.CheckProjectOpen())
			{
				return;
			}

			if (_saveLiteViewShortcut.ShowDialog() == DialogResult.OK)
			{
				var filePath = _saveLiteViewShortcut.FileName;
				if (string.IsNullOrEmpty(filePath))
				{
					MessageReporter.ReportWarning(UiStrings.noOutputFile, null);
					return;
				}

				var pf = _presenter.Value.FilePaths;
				var afp = _presenter.Value.AppFilePaths;
				var sourceFileName = Assembly.GetEntryAssembly()?.Location;
				// The icon file is looked up next to the running executable.
				var appDir = Path.GetDirectoryName(sourceFileName);
				var args = "/A:LiteView" + " /I:\"" + pf.ProjectDirPath + "\"";
				var iconPath = Path.Combine(appDir, afp.AppIconFileName);

				// Shortcut creation failures are shown as a warning and logged with the exception;
				// they do not propagate.
				try
				{
					FileManager.CreateShortcut(sourceFileName, filePath, iconPath, args);
					_presenter.Value.MessageReporter.ReportInfo(UiStrings.liteViewShortcutCreated, null);
				}
				catch (Exception ex)
				{
					MessageReporter.ReportWarning(UiStrings.liteViewShortcutCreationFailed, null);
					Log.Warn("Failed to create LiteView shortcut!\n" + ex);
				}
			}
		}

		#endregion // Export methods

		#region Tools methods

		private void Vibrography_Click(object sender, EventArgs e)
		{
			// The short-circuit means the gap check runs only when recorded data exists; either
			// check failing stops the tool.
			if (!(_presenter.Value.CheckPresenceOfRecordedData() &&
				  _presenter.Value.CheckGapsInRecordedData()))
			{
				return;
			}

			_presenter.Value.RunVibrographyTool();
		}

		private void FeaAnalysis_Click(object sender, EventArgs e)
		{
			if (!_presenter.Value.CheckPresenceOfDataForFeaAnalysis())
			{
				return;
			}

			_presenter.Value.RunFeaAnalysisTool();
		}

		/// <summary>
		/// Starts a second instance of this executable in FLC analysis mode for the current project
		/// folder, after releasing any earlier instance. With no open project the folder argument
		/// is empty, as in /I:"".
		/// </summary>
		private void FlcFldMenuItem_Click(object sender, EventArgs e)
		{
			ReleaseFlcProcess();

			var projectDirPath = _presenter.Value.FilePaths?.ProjectDirPath ?? string.Empty;
			try
			{
				// Open a process with the FLC/FLD analysis executable.
				_flcAnalysisProcess = new Process();
				_flcAnalysisProcessJob = new Job();

				var sourceFileName = Assembly.GetEntryAssembly()?.Location;
				_flcAnalysisProcess.StartInfo.FileName = sourceFileName;
				_flcAnalysisProcess.StartInfo.Arguments = "/A:FlcAnalysis" + " /I:\"" + projectDirPath + "\"";
				// The process must be started before its Handle exists, so AddProcess comes after
				// Start.
				_flcAnalysisProcess.Start();
				_flcAnalysisProcessJob.AddProcess(_flcAnalysisProcess.Handle);
			}
			catch (Exception ex)
			{
				// Any start failure is reported with the exception message and full details.
				MessageReporter.ReportWarning(ex.Message, ex.ToString());
			}
		}

		/// <summary>
		/// Safe to call repeatedly and when nothing was started, since both fields are checked for
		/// null. The fields keep their disposed objects until the next launch replaces them.
		/// </summary>
		private void ReleaseFlcProcess()
		{
			// Closing the form or the application will also ask the process for closing.
			_flcAnalysisProcessJob?.Dispose();
			_flcAnalysisProcess?.Dispose();
		}

		#endregion // Tools methods

		/// <summary>
		/// Opens the examples browser; on OK with a selected local path, that example is loaded
		/// with the flag set to true, unlike every other load path in this form.
		/// </summary>
		private void Examples_Click(object sender, EventArgs e)
		{
			var lm = RegistrationManager.Instance.CurrentMapper;
			var areaSettings = _presenter.Value.SystemSettings.ExamplesSettings;
			var messageReporter = _presenter.Value.MessageReporter;
			var afp = _presenter.Value.AppFilePaths;
			using (var examplesBrowser =
				new ExamplesBrowser(areaSettings, lm, messageReporter, afp))
			{
				if (examplesBrowser.ShowDialog() == DialogResult.OK)
				{
					var selectedExample = examplesBrowser.SelectedExampleLocalPath;
					if (selectedExample != null)
					{
						_presenter.Value.LoadExistingProject(selectedExample, true);
					}
				}
			}
		}

		/// <summary>
		/// Only file drops are accepted, and then only as Copy; any other data shows the no-drop
		/// cursor.
		/// </summary>
		protected override void OnDragEnter(DragEventArgs drgevent)
		{
			base.OnDragEnter(drgevent);

			drgevent.Effect = drgevent.Data.GetDataPresent(DataFormats.FileDrop)
				? DragDropEffects.Copy
				: DragDropEffects.None;
		}

		/// <summary>
		/// Only the first dropped file is loaded; the rest are ignored. An empty array does
		/// nothing.
		/// </summary>
		protected override void OnDragDrop(DragEventArgs drgevent)
		{
			base.OnDragDrop(drgevent);

			var dropped = (string[]) drgevent.Data.GetData(DataFormats.FileDrop, false);
			if (dropped.Length == 0)
				return;

			_presenter.Value.LoadExistingProject(dropped[0], false);
		}

		/// <summary>
		/// Shared by the Exit menu item and Alt+F4. While VetoWindowClose is set, both are ignored.
		/// </summary>
		private void ExitProgram()
		{
			if (!VetoWindowClose)
			{
				Close();
			}
		}

		/// <summary>
		/// KeyPreview is enabled in the designer, so this sees keys before the focused control. The
		/// shortcuts check each menu item's Enabled state, mirroring UpdateUiState.
		/// </summary>
		private void MainForm_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.Control)
			{
				switch (e.KeyCode)
				{
					case Keys.R:
						if (e.Shift)
						{
							// Ctrl+Shift+R shows the system resources dialog, if it was created.
							_systemResourcesDialog?.Show();
						}
						break;
					case Keys.N:
						if (_newProjectMenuItem.Enabled)
						{
							// Ctrl+N always starts a realtime measurement project, whichever New
							// Project sub-items are visible.
							CreateNewProject(NewProjectType.RealtimeMeasurement);
						}
						break;
					case Keys.O:
						if (_loadProjectMenuItem.Enabled)
						{
							LoadExistingProject();
						}
						break;
					case Keys.S:
						// Ctrl+Shift+S is Save As and plain Ctrl+S is Save, each only while its
						// menu item is enabled.
						if (e.Shift)
						{
							if (_saveAsMenuItem.Enabled)
							{
								SaveCurrentTestAs();
							}
						}
						else if (_saveMenuItem.Enabled)
						{
							SaveCurrentTest();
						}
						break;
				}
			}
			else if (e.Alt && e.KeyCode == Keys.F4)
			{
				ExitProgram();
			}

			// Every key, including the shortcuts above, is also forwarded to the presenter, cast
			// to its own key code type.
			_presenter.Value.ImageRetrievalButtonPossiblyClicked((PresenterKeyCode)e.KeyCode);
		}

		#region Events

		/// <summary>
		/// Opens the color setup form. Its apply and save events preview and persist color lists
		/// while it is open. OK applies and saves the final list, filled through the ref argument;
		/// Cancel re-applies the unchanged settings, undoing any previews.
		/// </summary>
		private void _colorSetupToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Link.RunEventHandler(() =>
			{
				List<ColorSettingsParameters> settingsList = new List<ColorSettingsParameters>();
				ColorSetupForm form = new ColorSetupForm();
				// Removing before adding means each handler is attached to this form once.
				form.OnColorSettingsApply -= ApplyColorSettings;
				form.OnColorSettingsApply += ApplyColorSettings;
				form.OnColorSettingsSave -= SaveColorSettings;
				form.OnColorSettingsSave += SaveColorSettings;
				var result = form.Show(ColorSetupFactory.CurrentColorSettingsList, ref settingsList);

				//Apply changes if saved
				if (result == DialogResult.OK)
				{
					ApplyColorSettings(settingsList, null);
					SaveCurrentColorSettings();
				}
				//Discard changes if closed without applying
				if (result == DialogResult.Cancel)
				{
					ApplyColorSettings(form.UnchangedColorSettings, null);
				}
			});
		}

		/// <summary>
		/// The sender is either a single ColorSettingsParameters, which becomes current, or a list.
		/// For a list, the one entry marked as default theme becomes current, or the first entry if
		/// none is marked. SingleOrDefault throws when two entries are marked default, and First
		/// throws on an empty list.
		/// </summary>
		private void ApplyColorSettings(object sender, EventArgs e)
		{
			Link.RunBlocking(() =>
			{
				if (sender is ColorSettingsParameters)
				{
					ColorSetupFactory.CurrentColorSettings = (ColorSettingsParameters)sender;
				}
				else
				{
					ColorSetupFactory.CurrentColorSettingsList = (List<ColorSettingsParameters>)sender;
					ColorSetupFactory.CurrentColorSettings = ColorSetupFactory.CurrentColorSettingsList
						.Where(c => c.IsDefaultTheme).SingleOrDefault();
					if (ColorSetupFactory.CurrentColorSettings == null)
					{ ColorSetupFactory.CurrentColorSettings = ColorSetupFactory.CurrentColorSettingsList.First(); }
				}
				// After the current settings change, colors are pushed to every known view and to
				// this form.
				SetColorSettingsParameters();
			});
		}

		/// <summary>
		/// The color form's save event passes the list as the sender; the cast fails for any other
		/// type.
		/// </summary>
		private void SaveColorSettings(object sender, EventArgs e)
		{
			SaveColorSettings((List<ColorSettingsParameters>)sender);
		}

		/// <summary>
		/// Stores the current list both in the presenter's system settings and in the application
		/// settings, then saves the application settings.
		/// </summary>
		private void SaveCurrentColorSettings()
		{
			_presenter.Value.SystemSettings.ColorSettingsParametersList = ColorSetupFactory.CurrentColorSettingsList;
			Settings.SystemParameters.ColorSettingsParametersList =
				ColorSetupFactory.CurrentColorSettingsList;
			Settings.Save();
		}

		/// <summary>
		/// Persists only the given list in the application settings; the presenter's settings and
		/// the current colors are not changed.
		/// </summary>
		private void SaveColorSettings(List<ColorSettingsParameters> settingslist)
		{
			Settings.SystemParameters.ColorSettingsParametersList = settingslist;
			Settings.Save();
		}
		#endregion Events
        
        /// <summary>
        /// Makes the side panel at least as wide as the widest group header. Each width is the
        /// measured header text plus 2.5 times the group's icon size; for example, text 120 px wide
        /// with ImageSize 24 needs 120 + 60 = 180 px.
        /// </summary>
        private void SetMinimumSizeForMenuPanel()
        {
            Size largestSize = new Size(0, 0);
            SizeF mesg = new SizeF();
            foreach (var item in _menuPanel.Controls)
            {
                // Every control in _menuPanel is cast to CollapsibleGroupControl, so adding any
                // other control type to that panel makes this throw.
                CollapsibleGroupControl current = (CollapsibleGroupControl)item;
                var currentCB = current.MainCheckBox;
                mesg = TextRenderer.MeasureText(currentCB.RealText, currentCB.Font);
                mesg.Width += 2.5f * current.ImageSize;
                if (mesg.Width > largestSize.Width)
                {
                    largestSize = new Size((int)mesg.Width, current.Size.Height);
                }
            }
            // Changing Panel2MinSize can move the splitter, so the distance from before the change
            // is put back afterwards.
            var oldSplitterDistance = _splitContainerMain.SplitterDistance;
            _splitContainerMain.Panel2MinSize = largestSize.Width;
            _splitContainerMain.SplitterDistance = oldSplitterDistance; //restore
        }

        /// <summary>
        /// Repaints all ten group controls, called after scrolling or resizing.
        /// </summary>
        private void RefreshPanels()
        {
            _projectManagementGroup.Refresh();
            _testingMachineGroup.Refresh();
            _ioServicesGroup.Refresh();
            _projectNotesGroup.Refresh();
            _cameraSyncGroup.Refresh();
            _digitalSyncGroup.Refresh();
            _pointFilteringGroup.Refresh();
            _extensometerCalibrationGroup.Refresh();
            _valueFilteringGroup.Refresh();
            _thermalCalibrationGroup.Refresh();
        }

        private void _splitContainerMain_Panel2_SizeChanged(object sender, EventArgs e)
        {
            RefreshPanels();
        }

        private void _menuPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            RefreshPanels();
        }

        private void mainForm_Resize(object sender, EventArgs e)
        {
            RefreshPanels();
        }

        private void _splitContainerMain_Panel2_Scroll(object sender, ScrollEventArgs e)
        {
            RefreshPanels();
        }

        /// <summary>
        /// Builds the default new-project file name from the executing assembly version. For
        /// example, Major 3 and Minor 1 give project_v3.1.mpr.
        /// </summary>
        private void InitNewProjectDialog()
        {
            var asmVer = Assembly.GetExecutingAssembly().GetName().Version;
            _newProjectDialog.DefaultExt = "mpr";
            _newProjectDialog.FileName = "project_v" + asmVer.Major + "." + asmVer.Minor + ".mpr";
            _newProjectDialog.RestoreDirectory = true;
        }

        /// <summary>
        /// Disposes only the designer components container. The presenter subscription, the
        /// resources dialog and the FLC process are released in ReleaseResources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            EvraRen.Domain.Cameras.CameraTypes.CameraSyncParameters cameraSyncParameters1 =
                new EvraRen.Domain.Cameras.CameraTypes.CameraSyncParameters();
            System.Windows.Forms.StatusStrip _statusStrip = new System.Windows.Forms.StatusStrip();
            this.ProgressBar = new ToolStripProgressBar();
            this._splitContainerMain = new System.Windows.Forms.SplitContainer();
            this._splitContainer2 = new System.Windows.Forms.SplitContainer();
            this.scrollableResultsDisplay1 =
                new EvraRen.UI.Panels.ScrollableResultsDisplay();
            this._showSidePanel = new FontMercury.Sharp.IconButton();
            this._graphsPanel = new EvraRen.UI.Panels.GraphsPanel();
            this._menuPanel = new TableLayoutPanel();
            this._projectManagementGroup =
                new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._projectManagementPanel =
                new EvraRen.UI.Panels.ProjectManagementPanel();
            this._testingMachineGroup =
                new EvraRen.UI.Controls.CollapsibleGroupControl();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this._testingMachineControlPanel =
                new EvraRen.UI.Panels.TestControl.TestingMachineControlPanel();
            this._testingMachinePanel =
                new EvraRen.UI.Panels.TestControl.TestingMachinePanel();
            this._ioServicesGroup =
                new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._ioServicesPanel =
                new EvraRen.UI.Base.Panels.IoServicesPanel();
            this._projectNotesGroup =
                new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._projectNotesPanel =
                new EvraRen.UI.Panels.ProjectNotesPanel();
            this._cameraSyncGroup =
                new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._cameraSyncPanel =
                new EvraRen.UI.Panels.CameraSynchronizationPanel();
            this._digitalSyncGroup =
                new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._synchronizationBoxPanel =
                new EvraRen.UI.Panels.SynchronizationBoxPanel();
            this._pointFilteringGroup =
                new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._pointFilteringPanel =
                new EvraRen.UI.Panels.PointFilteringPanel();
            this._extensometerCalibrationGroup =
                new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._extensometerCalibrationPanel =
                new EvraRen.UI.Panels.ExtensometerCalibrationPanel();
            this._valueFilteringGroup =
                new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._valueFilteringPanel =
                new EvraRen.UI.Panels.ValueFilteringPanel();
            this._thermalCalibrationGroup =
                new EvraRen.UI.Controls.CollapsibleGroupControl();
            this._thermalCalibrationPanel =
                new EvraRen.UI.Panels.ThermalCalibrationPanel();
            this.StatusLabel = new ToolStripStatusLabel();
            this._loadProjectDialog = new System.Windows.Forms.OpenFileDialog();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._seekPanel = new EvraRen.UI.Panels.SeekPanel();
            this._measurementPanel = new EvraRen.UI.Panels.MeasurementPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this._diskSpaceStatusViewer = new EvraRen.UI.Controls.ToolStripDiskSpaceStatusViewer();
            this._menuStrip = new MenuStrip();
            this.fileToolStripMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._newProjectMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._newRealtimeProjectMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._newExtensometerCalibMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._newThermalCalibMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._newRealTimeSeparator = new ToolStripSeparator();
            this._newFromExistingImagesMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._newFromVideoMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._newFromExistingProjectMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._newControllerSeparator = new ToolStripSeparator();
            this._newTestingMachineMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._loadProjectMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._saveMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._saveAsMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._closeMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this.toolStripSeparator1 = new ToolStripSeparator();
            this._recentProjectsMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._reinitCamerasMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this.toolStripSeparator3 = new ToolStripSeparator();
            this._exitMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._importMainMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._importMeasuredDataMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._importProbesMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._importProjectSettingsMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._exportMainMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._exportGraphDataToCsvMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._exportGraphDataToHdf5MenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._exportAreaDataToCsvMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._exportAreaDataToHdf5MenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._exportAreaSectionsDataToCsvMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._exportAreaSectionsDataToHdf5MenuItem =
                new FontMercury.Sharp.IconToolStripButton();
            this._exportStlModelMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._exportVtkModelMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._exportExampleMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._generateReportMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._toolsMainMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._vibrographyMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._cadFeaMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._flcFldMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._toolsToolStripSeparator = new ToolStripSeparator();
            this._createLiteViewMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._settingsMainMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._systemSettingsMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._presentationSettingsMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._computationSettingsMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this.toolStripSeparator4 = new ToolStripSeparator();
            this._changePasswordMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._restrictUiAccessMenuItem =
                new FontMercury.Sharp.IconToolStripButton();
            this._settingsToolStripSeparator = new ToolStripSeparator();
            this._colorSetupToolStripMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this.helpToolStripMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._examplesMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._checkForUpdatesSeparator = new ToolStripSeparator();
            this._checkForUpdatesMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this.toolStripSeparator2 = new ToolStripSeparator();
            this._requestLicenseMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._upgradeLicenseMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this.toolStripSeparator5 = new ToolStripSeparator();
            this._viewHelpMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._aboutMenuItem = new FontMercury.Sharp.IconToolStripButton();
            this._saveLiteViewShortcut = new System.Windows.Forms.SaveFileDialog();
            this._openLicenseFileDialog = new System.Windows.Forms.OpenFileDialog();
            this._newProjectDialog = new System.Windows.Forms.SaveFileDialog();
            
            _statusStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this._splitContainerMain)).BeginInit();
            this._splitContainerMain.Panel1.SuspendLayout();
            this._splitContainerMain.Panel2.SuspendLayout();
            this._splitContainerMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize) (this._splitContainer2)).BeginInit();
            this._splitContainer2.Panel1.SuspendLayout();
            this._splitContainer2.Panel2.SuspendLayout();
            this._splitContainer2.SuspendLayout();
            this._menuPanel.SuspendLayout();
            this._projectManagementGroup.WorkingArea.SuspendLayout();
            this._testingMachineGroup.WorkingArea.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this._ioServicesGroup.WorkingArea.SuspendLayout();
            this._projectNotesGroup.WorkingArea.SuspendLayout();
            this._cameraSyncGroup.WorkingArea.SuspendLayout();
            this._digitalSyncGroup.WorkingArea.SuspendLayout();
            this._pointFilteringGroup.WorkingArea.SuspendLayout();
            this._extensometerCalibrationGroup.WorkingArea.SuspendLayout();
            this._valueFilteringGroup.WorkingArea.SuspendLayout();
            this._thermalCalibrationGroup.WorkingArea.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.menuStrip1.SuspendLayout();
            this._menuStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // _statusStrip
            // 
            _statusStrip.Items.AddRange(new ToolStripItem[]
            {
                this.ProgressBar,
                this.StatusLabel
            });
            resources.ApplyResources(_statusStrip, "_statusStrip");
            _statusStrip.Name = "_statusStrip";
            // 
            // ProgressBar
            // 
            this.ProgressBar.Name = "ProgressBar";
            resources.ApplyResources(this.ProgressBar, "ProgressBar");
            this.ProgressBar.Step = 5;
            // 
            // _splitContainerMain
            // 
            resources.ApplyResources(this._splitContainerMain, "_splitContainerMain");
            this._splitContainerMain.FixedPanel = FixedPanel.Panel2;
            this._splitContainerMain.Name = "_splitContainerMain";
            // 
            // _splitContainerMain.Panel1
            // 
            this._splitContainerMain.Panel1.Controls.Add(this._splitContainer2);
            // 
            // _splitContainerMain.Panel2
            // 
            resources.ApplyResources(this._splitContainerMain.Panel2, "_splitContainerMain.Panel2");
            this._splitContainerMain.Panel2.BackColor = SystemColors.Control;
            this._splitContainerMain.Panel2.Controls.Add(this._menuPanel);
            this._splitContainerMain.Panel2.Scroll +=
                new ScrollEventHandler(this._splitContainerMain_Panel2_Scroll);
            this._splitContainerMain.Panel2.SizeChanged +=
                new System.EventHandler(this._splitContainerMain_Panel2_SizeChanged);
            // 
            // _splitContainer2
            // 
            resources.ApplyResources(this._splitContainer2, "_splitContainer2");
            this._splitContainer2.FixedPanel = FixedPanel.Panel1;
            this._splitContainer2.Name = "_splitContainer2";
            // 
            // _splitContainer2.Panel1
            // 
            this._splitContainer2.Panel1.Controls.Add(this.scrollableResultsDisplay1);
            // 
            // _splitContainer2.Panel2
            // 
            this._splitContainer2.Panel2.Controls.Add(this._showSidePanel);
            this._splitContainer2.Panel2.Controls.Add(this._graphsPanel);
            // 
            // scrollableResultsDisplay1
            // 
            this.scrollableResultsDisplay1.BackColor = SystemColors.ButtonHighlight;
            this.scrollableResultsDisplay1.BorderStyle = BorderStyle.FixedSingle;
            resources.ApplyResources(this.scrollableResultsDisplay1, "scrollableResultsDisplay1");
            this.scrollableResultsDisplay1.Id = null;
            this.scrollableResultsDisplay1.Link = null;
            this.scrollableResultsDisplay1.Name = "scrollableResultsDisplay1";
            this.scrollableResultsDisplay1.VetoWindowClose = false;
			// 
			// _showSidePanel
			// 
			resources.ApplyResources(this._showSidePanel, "_showSidePanel");
			this._showSidePanel.IconChar = FontMercury.Sharp.IconChar.CaretRight;
			this._showSidePanel.IconColor = Color.Black;
			this._showSidePanel.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._showSidePanel.IconSize = 18;
			this._showSidePanel.Name = "_showSidePanel";
			this._showSidePanel.RealText = "";
			this._showSidePanel.Tag = "ShowSidePanel";
			this._showSidePanel.UseVisualStyleBackColor = true;
			// 
			// _graphsPanel
			// 
			resources.ApplyResources(this._graphsPanel, "_graphsPanel");
			this._graphsPanel.Id = null;
			this._graphsPanel.InteractivityEnabled = false;
			this._graphsPanel.Link = null;
			this._graphsPanel.Name = "_graphsPanel";
			this._graphsPanel.VetoWindowClose = false;
			// 
			// _menuPanel
			// 
			resources.ApplyResources(this._menuPanel, "_menuPanel");
			this._menuPanel.Controls.Add(this._projectManagementGroup, 0, 0);
			this._menuPanel.Controls.Add(this._testingMachineGroup, 0, 1);
			this._menuPanel.Controls.Add(this._ioServicesGroup, 0, 2);
			this._menuPanel.Controls.Add(this._projectNotesGroup, 0, 9);
			this._menuPanel.Controls.Add(this._cameraSyncGroup, 0, 3);
			this._menuPanel.Controls.Add(this._digitalSyncGroup, 0, 4);
			this._menuPanel.Controls.Add(this._pointFilteringGroup, 0, 5);
			this._menuPanel.Controls.Add(this._extensometerCalibrationGroup, 0, 7);
			this._menuPanel.Controls.Add(this._valueFilteringGroup, 0, 6);
			this._menuPanel.Controls.Add(this._thermalCalibrationGroup, 0, 8);
			this._menuPanel.Name = "_menuPanel";
			// 
			// _projectManagementGroup
			// 
			resources.ApplyResources(this._projectManagementGroup, "_projectManagementGroup");
			this._projectManagementGroup.Collapsed = true;
			this._projectManagementGroup.Image = FontMercury.Sharp.IconChar.ProjectManagement;
			this._projectManagementGroup.ImageAlign = ContentAlignment.MiddleLeft;
			this._projectManagementGroup.ImageColor = Color.Black;
			this._projectManagementGroup.ImageSize = 24;
			this._projectManagementGroup.Name = "_projectManagementGroup";
			this._projectManagementGroup.TextAlign = ContentAlignment.MiddleRight;
			// 
			// _projectManagementGroup.WorkingArea
			// 
			this._projectManagementGroup.WorkingArea.BackColor = Color.Transparent;
			this._projectManagementGroup.WorkingArea.Controls.Add(this._projectManagementPanel);
			resources.ApplyResources(this._projectManagementGroup.WorkingArea, "_projectManagementGroup.WorkingArea");
			this._projectManagementGroup.WorkingArea.Name = "WorkingArea";
			// 
			// _projectManagementPanel
			// 
			resources.ApplyResources(this._projectManagementPanel, "_projectManagementPanel");
			this._projectManagementPanel.Id = null;
			this._projectManagementPanel.Link = null;
			this._projectManagementPanel.Name = "_projectManagementPanel";
			this._projectManagementPanel.VetoWindowClose = false;
			// 
			// _testingMachineGroup
			// 
			resources.ApplyResources(this._testingMachineGroup, "_testingMachineGroup");
			this._testingMachineGroup.Collapsed = true;
			this._testingMachineGroup.Image = FontMercury.Sharp.IconChar.TestingMachine;
			this._testingMachineGroup.ImageAlign = ContentAlignment.TopLeft;
			this._testingMachineGroup.ImageColor = Color.Black;
			this._testingMachineGroup.ImageSize = 24;
			this._testingMachineGroup.Name = "_testingMachineGroup";
			this._testingMachineGroup.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// _testingMachineGroup.WorkingArea
			// 
			this._testingMachineGroup.WorkingArea.BackColor = Color.Transparent;
			this._testingMachineGroup.WorkingArea.Controls.Add(this.tableLayoutPanel4);
			resources.ApplyResources(this._testingMachineGroup.WorkingArea, "_testingMachineGroup.WorkingArea");
			this._testingMachineGroup.WorkingArea.Name = "WorkingArea";
			// 
			// tableLayoutPanel4
			// 
			resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
			this.tableLayoutPanel4.Controls.Add(this._testingMachineControlPanel, 0, 1);
			this.tableLayoutPanel4.Controls.Add(this._testingMachinePanel, 0, 0);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			// 
			// _testingMachineControlPanel
			// 
			resources.ApplyResources(this._testingMachineControlPanel, "_testingMachineControlPanel");
			this._testingMachineControlPanel.Id = null;
			this._testingMachineControlPanel.Link = null;
			this._testingMachineControlPanel.Name = "_testingMachineControlPanel";
			this._testingMachineControlPanel.VetoWindowClose = false;
			// 
			// _testingMachinePanel
			// 
            resources.ApplyResources(this._testingMachinePanel, "_testingMachinePanel");
            this._testingMachinePanel.Id = null;
            this._testingMachinePanel.Link = null;
			this._testingMachinePanel.Name = "_testingMachinePanel";
			this._testingMachinePanel.VetoWindowClose = false;
			// 
			// _ioServicesGroup
			// 
			resources.ApplyResources(this._ioServicesGroup, "_ioServicesGroup");
			this._ioServicesGroup.Collapsed = true;
			this._ioServicesGroup.Image = FontMercury.Sharp.IconChar.IoServices;
			this._ioServicesGroup.ImageAlign = ContentAlignment.TopLeft;
			this._ioServicesGroup.ImageColor = Color.Black;
			this._ioServicesGroup.ImageSize = 24;
			this._ioServicesGroup.Name = "_ioServicesGroup";
			this._ioServicesGroup.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// _ioServicesGroup.WorkingArea
			// 
			this._ioServicesGroup.WorkingArea.BackColor = Color.Transparent;
			this._ioServicesGroup.WorkingArea.Controls.Add(this._ioServicesPanel);
			resources.ApplyResources(this._ioServicesGroup.WorkingArea, "_ioServicesGroup.WorkingArea");
			this._ioServicesGroup.WorkingArea.Name = "WorkingArea";
			// 
			// _ioServicesPanel
			// 
			resources.ApplyResources(this._ioServicesPanel, "_ioServicesPanel");
			this._ioServicesPanel.Id = null;
			this._ioServicesPanel.Link = null;
			this._ioServicesPanel.Name = "_ioServicesPanel";
			this._ioServicesPanel.VetoWindowClose = false;
			// 
			// _projectNotesGroup
			// 
			resources.ApplyResources(this._projectNotesGroup, "_projectNotesGroup");
			this._projectNotesGroup.Collapsed = true;
			this._projectNotesGroup.Image = FontMercury.Sharp.IconChar.Notes;
			this._projectNotesGroup.ImageAlign = ContentAlignment.TopLeft;
			this._projectNotesGroup.ImageColor = Color.Black;
			this._projectNotesGroup.ImageSize = 24;
			this._projectNotesGroup.Name = "_projectNotesGroup";
			this._projectNotesGroup.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// _projectNotesGroup.WorkingArea
			// 
			this._projectNotesGroup.WorkingArea.BackColor = Color.Transparent;
			this._projectNotesGroup.WorkingArea.Controls.Add(this._projectNotesPanel);
			resources.ApplyResources(this._projectNotesGroup.WorkingArea, "_projectNotesGroup.WorkingArea");
			this._projectNotesGroup.WorkingArea.Name = "WorkingArea";
			// 
			// _projectNotesPanel
			// 
			resources.ApplyResources(this._projectNotesPanel, "_projectNotesPanel");
			this._projectNotesPanel.Id = null;
			this._projectNotesPanel.Link = null;
			this._projectNotesPanel.Name = "_projectNotesPanel";
			this._projectNotesPanel.VetoWindowClose = false;
			// 
			// _cameraSyncGroup
			// 
			resources.ApplyResources(this._cameraSyncGroup, "_cameraSyncGroup");
			this._cameraSyncGroup.Collapsed = true;
			this._cameraSyncGroup.Image = FontMercury.Sharp.IconChar.CameraSynchronization;
			this._cameraSyncGroup.ImageAlign = ContentAlignment.TopLeft;
			this._cameraSyncGroup.ImageColor = Color.Black;
			this._cameraSyncGroup.ImageSize = 24;
			this._cameraSyncGroup.Name = "_cameraSyncGroup";
			this._cameraSyncGroup.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// _cameraSyncGroup.WorkingArea
			// 
			this._cameraSyncGroup.WorkingArea.BackColor = Color.Transparent;
			this._cameraSyncGroup.WorkingArea.Controls.Add(this._cameraSyncPanel);
			resources.ApplyResources(this._cameraSyncGroup.WorkingArea, "_cameraSyncGroup.WorkingArea");
			this._cameraSyncGroup.WorkingArea.Name = "WorkingArea";
			// 
			// _cameraSyncPanel
			// 
			resources.ApplyResources(this._cameraSyncPanel, "_cameraSyncPanel");
			cameraSyncParameters1.MasterCameraId = "";
			cameraSyncParameters1.Mode =
				EvraRen.Domain.Cameras.CameraTypes.CameraSyncMode.None;
			this._cameraSyncPanel.CameraSyncParameters = cameraSyncParameters1;
			this._cameraSyncPanel.Id = null;
			this._cameraSyncPanel.Link = null;
			this._cameraSyncPanel.Name = "_cameraSyncPanel";
			this._cameraSyncPanel.VetoWindowClose = false;
			// 
			// _digitalSyncGroup
			// 
			resources.ApplyResources(this._digitalSyncGroup, "_digitalSyncGroup");
			this._digitalSyncGroup.Collapsed = true;
			this._digitalSyncGroup.Image = FontMercury.Sharp.IconChar.DigitalSynchronization;
			this._digitalSyncGroup.ImageAlign = ContentAlignment.TopLeft;
			this._digitalSyncGroup.ImageColor = Color.Black;
			this._digitalSyncGroup.ImageSize = 24;
			this._digitalSyncGroup.Name = "_digitalSyncGroup";
			this._digitalSyncGroup.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// _digitalSyncGroup.WorkingArea
			// 
			this._digitalSyncGroup.WorkingArea.BackColor = Color.Transparent;
			this._digitalSyncGroup.WorkingArea.Controls.Add(this._synchronizationBoxPanel);
			resources.ApplyResources(this._digitalSyncGroup.WorkingArea, "_digitalSyncGroup.WorkingArea");
			this._digitalSyncGroup.WorkingArea.Name = "WorkingArea";
			// 
			// _synchronizationBoxPanel
			// 
			resources.ApplyResources(this._synchronizationBoxPanel, "_synchronizationBoxPanel");
			this._synchronizationBoxPanel.Id = null;
			this._synchronizationBoxPanel.Link = null;
			this._synchronizationBoxPanel.Name = "_synchronizationBoxPanel";
			this._synchronizationBoxPanel.VetoWindowClose = false;
			// 
			// _pointFilteringGroup
			// 
			resources.ApplyResources(this._pointFilteringGroup, "_pointFilteringGroup");
			this._pointFilteringGroup.Collapsed = true;
			this._pointFilteringGroup.Image = FontMercury.Sharp.IconChar.Filtering;
			this._pointFilteringGroup.ImageAlign = ContentAlignment.TopLeft;
			this._pointFilteringGroup.ImageColor = Color.Black;
			this._pointFilteringGroup.ImageSize = 24;
			this._pointFilteringGroup.Name = "_pointFilteringGroup";
			this._pointFilteringGroup.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// _pointFilteringGroup.WorkingArea
			// 
			this._pointFilteringGroup.WorkingArea.BackColor = Color.Transparent;
			this._pointFilteringGroup.WorkingArea.Controls.Add(this._pointFilteringPanel);
			resources.ApplyResources(this._pointFilteringGroup.WorkingArea, "_pointFilteringGroup.WorkingArea");
			this._pointFilteringGroup.WorkingArea.Name = "WorkingArea";
			//
			// _pointFilteringPanel
			//
			resources.ApplyResources(this._pointFilteringPanel, "_pointFilteringPanel");
			this._pointFilteringPanel.Id = null;
			this._pointFilteringPanel.Link = null;
			this._pointFilteringPanel.Name = "_pointFilteringPanel";
			this._pointFilteringPanel.VetoWindowClose = false;
			//
			// _extensometerCalibrationGroup
			//
			resources.ApplyResources(this._extensometerCalibrationGroup, "_extensometerCalibrationGroup");
			this._extensometerCalibrationGroup.Collapsed = true;
			this._extensometerCalibrationGroup.Image = FontMercury.Sharp.IconChar.VirtualExtensometer;
			this._extensometerCalibrationGroup.ImageAlign = ContentAlignment.TopLeft;
			this._extensometerCalibrationGroup.ImageColor = Color.Black;
			this._extensometerCalibrationGroup.ImageSize = 24;
			this._extensometerCalibrationGroup.Name = "_extensometerCalibrationGroup";
			this._extensometerCalibrationGroup.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// _extensometerCalibrationGroup.WorkingArea
			// 
			this._extensometerCalibrationGroup.WorkingArea.BackColor = Color.Transparent;
			this._extensometerCalibrationGroup.WorkingArea.Controls.Add(this._extensometerCalibrationPanel);
			resources.ApplyResources(this._extensometerCalibrationGroup.WorkingArea,
				"_extensometerCalibrationGroup.WorkingArea");
			this._extensometerCalibrationGroup.WorkingArea.Name = "WorkingArea";
			//
			// _extensometerCalibrationPanel
			//
			resources.ApplyResources(this._extensometerCalibrationPanel, "_extensometerCalibrationPanel");
			this._extensometerCalibrationPanel.Id = null;
			this._extensometerCalibrationPanel.Link = null;
			this._extensometerCalibrationPanel.Name = "_extensometerCalibrationPanel";
			this._extensometerCalibrationPanel.VetoWindowClose = false;
			//
			// _valueFilteringGroup
			//
			resources.ApplyResources(this._valueFilteringGroup, "_valueFilteringGroup");
			this._valueFilteringGroup.Collapsed = true;
			this._valueFilteringGroup.Image = FontMercury.Sharp.IconChar.ValueFilters;
			this._valueFilteringGroup.ImageAlign = ContentAlignment.TopLeft;
			this._valueFilteringGroup.ImageColor = Color.Black;
			this._valueFilteringGroup.ImageSize = 24;
			this._valueFilteringGroup.Name = "_valueFilteringGroup";
			this._valueFilteringGroup.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// _valueFilteringGroup.WorkingArea
			// 
			this._valueFilteringGroup.WorkingArea.BackColor = Color.Transparent;
			this._valueFilteringGroup.WorkingArea.Controls.Add(this._valueFilteringPanel);
			resources.ApplyResources(this._valueFilteringGroup.WorkingArea, "_valueFilteringGroup.WorkingArea");
			this._valueFilteringGroup.WorkingArea.Name = "WorkingArea";
			//
			// _valueFilteringPanel
			//
			resources.ApplyResources(this._valueFilteringPanel, "_valueFilteringPanel");
			this._valueFilteringPanel.Id = null;
			this._valueFilteringPanel.Link = null;
			this._valueFilteringPanel.Name = "_valueFilteringPanel";
			this._valueFilteringPanel.VetoWindowClose = false;
			//
			// _thermalCalibrationGroup
			//
			resources.ApplyResources(this._thermalCalibrationGroup, "_thermalCalibrationGroup");
			this._thermalCalibrationGroup.Collapsed = true;
			this._thermalCalibrationGroup.Image = FontMercury.Sharp.IconChar.ThermalCalibration;
			this._thermalCalibrationGroup.ImageAlign = ContentAlignment.TopLeft;
			this._thermalCalibrationGroup.ImageColor = Color.Black;
			this._thermalCalibrationGroup.ImageSize = 24;
			this._thermalCalibrationGroup.Name = "_thermalCalibrationGroup";
			this._thermalCalibrationGroup.TextAlign = ContentAlignment.MiddleCenter;
			// 
			// _thermalCalibrationGroup.WorkingArea
			// 
			this._thermalCalibrationGroup.WorkingArea.BackColor = Color.Transparent;
			this._thermalCalibrationGroup.WorkingArea.Controls.Add(this._thermalCalibrationPanel);
			resources.ApplyResources(this._thermalCalibrationGroup.WorkingArea,
				"_thermalCalibrationGroup.WorkingArea");
			this._thermalCalibrationGroup.WorkingArea.Name = "WorkingArea";
			//
			// _thermalCalibrationPanel
			//
			resources.ApplyResources(this._thermalCalibrationPanel, "_thermalCalibrationPanel");
			this._thermalCalibrationPanel.Id = null;
			this._thermalCalibrationPanel.Link = null;
			this._thermalCalibrationPanel.Name = "_thermalCalibrationPanel";
			this._thermalCalibrationPanel.VetoWindowClose = false;
			// 
			// StatusLabel
			// 
			this.StatusLabel.Name = "StatusLabel";
			resources.ApplyResources(this.StatusLabel, "StatusLabel");
			// 
			// _loadProjectDialog
			// 
			this._loadProjectDialog.DefaultExt = "mpr";
			resources.ApplyResources(this._loadProjectDialog, "_loadProjectDialog");
			// 
			// tableLayoutPanel2
			//
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this._splitContainerMain, 0, 3);
			this.tableLayoutPanel2.Controls.Add(this._seekPanel, 0, 4);
			this.tableLayoutPanel2.Controls.Add(this._measurementPanel, 0, 5);
			this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// _seekPanel
			// 
			resources.ApplyResources(this._seekPanel, "_seekPanel");
			this._seekPanel.Id = null;
			this._seekPanel.Link = null;
			this._seekPanel.Name = "_seekPanel";
			this._seekPanel.VetoWindowClose = false;
			// 
			// _measurementPanel
			// 
			resources.ApplyResources(this._measurementPanel, "_measurementPanel");
			this._measurementPanel.Id = null;
			this._measurementPanel.Link = null;
			this._measurementPanel.Name = "_measurementPanel";
			this._measurementPanel.VetoWindowClose = false;
			// 
			// tableLayoutPanel1
			//
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this.menuStrip1, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this._menuStrip, 0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new ToolStripItem[]
			{
				this._diskSpaceStatusViewer
			});
			resources.ApplyResources(this.menuStrip1, "menuStrip1");
			this.menuStrip1.Name = "menuStrip1";
			// 
			// _diskSpaceStatusViewer
			//
			this._diskSpaceStatusViewer.Alignment = ToolStripItemAlignment.Right;
			this._diskSpaceStatusViewer.Margin = new Padding(2);
			this._diskSpaceStatusViewer.Name = "_diskSpaceStatusViewer";
			resources.ApplyResources(this._diskSpaceStatusViewer, "_diskSpaceStatusViewer");
			// 
			// _menuStrip
			// 
			resources.ApplyResources(this._menuStrip, "_menuStrip");
			this._menuStrip.Items.AddRange(new ToolStripItem[]
			{
				this.fileToolStripMenuItem, this._importMainMenuItem, this._exportMainMenuItem,
				this._toolsMainMenuItem,
				this._settingsMainMenuItem, this.helpToolStripMenuItem
			});
			this._menuStrip.Name = "_menuStrip";
			this._menuStrip.RenderMode = ToolStripRenderMode.System;
			this._menuStrip.ShowItemToolTips = true;
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this._newProjectMenuItem, this._loadProjectMenuItem, this._saveMenuItem, this._saveAsMenuItem,
				this._closeMenuItem,
				this.toolStripSeparator1, this._recentProjectsMenuItem, this._reinitCamerasMenuItem,
				this.toolStripSeparator3, this._exitMenuItem
			});
			this.fileToolStripMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this.fileToolStripMenuItem.IconColor = Color.Black;
			this.fileToolStripMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			resources.ApplyResources(this.fileToolStripMenuItem, "fileToolStripMenuItem");
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			// 
			// _newProjectMenuItem
			// 
			this._newProjectMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this._newRealtimeProjectMenuItem, this._newExtensometerCalibMenuItem,
				this._newThermalCalibMenuItem,
				this._newRealTimeSeparator, this._newFromExistingImagesMenuItem,
				this._newFromVideoMenuItem,
				this._newFromExistingProjectMenuItem, this._newControllerSeparator, this._newTestingMachineMenuItem
			});
			this._newProjectMenuItem.IconChar = FontMercury.Sharp.IconChar.PlusCircle;
			this._newProjectMenuItem.IconColor = Color.Black;
			this._newProjectMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._newProjectMenuItem.Name = "_newProjectMenuItem";
			resources.ApplyResources(this._newProjectMenuItem, "_newProjectMenuItem");
			// 
			// _newRealtimeProjectMenuItem
			// 
			this._newRealtimeProjectMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._newRealtimeProjectMenuItem.IconColor = Color.Black;
			this._newRealtimeProjectMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._newRealtimeProjectMenuItem.Name = "_newRealtimeProjectMenuItem";
			resources.ApplyResources(this._newRealtimeProjectMenuItem, "_newRealtimeProjectMenuItem");
			// 
			// _newExtensometerCalibMenuItem
			// 
			this._newExtensometerCalibMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._newExtensometerCalibMenuItem.IconColor = Color.Black;
			this._newExtensometerCalibMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._newExtensometerCalibMenuItem.Name = "_newExtensometerCalibMenuItem";
			resources.ApplyResources(this._newExtensometerCalibMenuItem, "_newExtensometerCalibMenuItem");
			// 
			// _newThermalCalibMenuItem
			// 
			this._newThermalCalibMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._newThermalCalibMenuItem.IconColor = Color.Black;
			this._newThermalCalibMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._newThermalCalibMenuItem.Name = "_newThermalCalibMenuItem";
			resources.ApplyResources(this._newThermalCalibMenuItem, "_newThermalCalibMenuItem");
			// 
			// _newRealTimeSeparator
			// 
			this._newRealTimeSeparator.Name = "_newRealTimeSeparator";
			resources.ApplyResources(this._newRealTimeSeparator, "_newRealTimeSeparator");
			// 
			// _newFromExistingImagesMenuItem
			// 
			this._newFromExistingImagesMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._newFromExistingImagesMenuItem.IconColor = Color.Black;
			this._newFromExistingImagesMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._newFromExistingImagesMenuItem.Name = "_newFromExistingImagesMenuItem";
			resources.ApplyResources(this._newFromExistingImagesMenuItem, "_newFromExistingImagesMenuItem");
			// 
			// _newFromVideoMenuItem
			// 
			this._newFromVideoMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._newFromVideoMenuItem.IconColor = Color.Black;
			this._newFromVideoMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._newFromVideoMenuItem.Name = "_newFromVideoMenuItem";
			resources.ApplyResources(this._newFromVideoMenuItem, "_newFromVideoMenuItem");
			// 
			// _newFromExistingProjectMenuItem
			// 
			this._newFromExistingProjectMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._newFromExistingProjectMenuItem.IconColor = Color.Black;
			this._newFromExistingProjectMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._newFromExistingProjectMenuItem.Name = "_newFromExistingProjectMenuItem";
			resources.ApplyResources(this._newFromExistingProjectMenuItem, "_newFromExistingProjectMenuItem");
			// 
			// _newControllerSeparator
			// 
			this._newControllerSeparator.Name = "_newControllerSeparator";
			resources.ApplyResources(this._newControllerSeparator, "_newControllerSeparator");
			// 
			// _newTestingMachineMenuItem
			// 
			this._newTestingMachineMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._newTestingMachineMenuItem.IconColor = Color.Black;
			this._newTestingMachineMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._newTestingMachineMenuItem.Name = "_newTestingMachineMenuItem";
			resources.ApplyResources(this._newTestingMachineMenuItem, "_newTestingMachineMenuItem");
			// 
			// _loadProjectMenuItem
			// 
			this._loadProjectMenuItem.IconChar = FontMercury.Sharp.IconChar.FolderOpen;
			this._loadProjectMenuItem.IconColor = Color.Black;
			this._loadProjectMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._loadProjectMenuItem.Name = "_loadProjectMenuItem";
			resources.ApplyResources(this._loadProjectMenuItem, "_loadProjectMenuItem");
			// 
			// _saveMenuItem
			// 
			this._saveMenuItem.IconChar = FontMercury.Sharp.IconChar.Save;
			this._saveMenuItem.IconColor = Color.Black;
			this._saveMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._saveMenuItem.Name = "_saveMenuItem";
			resources.ApplyResources(this._saveMenuItem, "_saveMenuItem");
			// 
			// _saveAsMenuItem
			// 
			this._saveAsMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._saveAsMenuItem.IconColor = Color.Black;
			this._saveAsMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._saveAsMenuItem.Name = "_saveAsMenuItem";
			resources.ApplyResources(this._saveAsMenuItem, "_saveAsMenuItem");
			// 
			// _closeMenuItem
			// 
			this._closeMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._closeMenuItem.IconColor = Color.Black;
			this._closeMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._closeMenuItem.Name = "_closeMenuItem";
			resources.ApplyResources(this._closeMenuItem, "_closeMenuItem");
			// 
			// toolStripSeparator1
			// 
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			// 
			// _recentProjectsMenuItem
			// 
			this._recentProjectsMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._recentProjectsMenuItem.IconColor = Color.Black;
			this._recentProjectsMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._recentProjectsMenuItem.Name = "_recentProjectsMenuItem";
			resources.ApplyResources(this._recentProjectsMenuItem, "_recentProjectsMenuItem");
			// 
			// _reinitCamerasMenuItem
			// 
			this._reinitCamerasMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._reinitCamerasMenuItem.IconColor = Color.Black;
			this._reinitCamerasMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._reinitCamerasMenuItem.Name = "_reinitCamerasMenuItem";
			resources.ApplyResources(this._reinitCamerasMenuItem, "_reinitCamerasMenuItem");
			// 
			// toolStripSeparator3
			// 
			this.toolStripSeparator3.Name = "toolStripSeparator3";
			resources.ApplyResources(this.toolStripSeparator3, "toolStripSeparator3");
			// 
			// _exitMenuItem
			// 
			this._exitMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exitMenuItem.IconColor = Color.Black;
			this._exitMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exitMenuItem.Name = "_exitMenuItem";
			resources.ApplyResources(this._exitMenuItem, "_exitMenuItem");
			// 
			// _importMainMenuItem
			// 
			this._importMainMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this._importMeasuredDataMenuItem, this._importProbesMenuItem, this._importProjectSettingsMenuItem
			});
			this._importMainMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._importMainMenuItem.IconColor = Color.Black;
			this._importMainMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._importMainMenuItem.Name = "_importMainMenuItem";
			resources.ApplyResources(this._importMainMenuItem, "_importMainMenuItem");
			// 
			// _importMeasuredDataMenuItem
			// 
			this._importMeasuredDataMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._importMeasuredDataMenuItem.IconColor = Color.Black;
			this._importMeasuredDataMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._importMeasuredDataMenuItem.Name = "_importMeasuredDataMenuItem";
			resources.ApplyResources(this._importMeasuredDataMenuItem, "_importMeasuredDataMenuItem");
			// 
			// _importProbesMenuItem
			// 
			this._importProbesMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._importProbesMenuItem.IconColor = Color.Black;
			this._importProbesMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._importProbesMenuItem.Name = "_importProbesMenuItem";
			resources.ApplyResources(this._importProbesMenuItem, "_importProbesMenuItem");
			// 
			// _importProjectSettingsMenuItem
			// 
			this._importProjectSettingsMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._importProjectSettingsMenuItem.IconColor = Color.Black;
			this._importProjectSettingsMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._importProjectSettingsMenuItem.Name = "_importProjectSettingsMenuItem";
			resources.ApplyResources(this._importProjectSettingsMenuItem, "_importProjectSettingsMenuItem");
			// 
			// _exportMainMenuItem
			// 
			this._exportMainMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this._exportGraphDataToCsvMenuItem, this._exportGraphDataToHdf5MenuItem,
				this._exportAreaDataToCsvMenuItem, this._exportAreaDataToHdf5MenuItem,
				this._exportAreaSectionsDataToCsvMenuItem, this._exportAreaSectionsDataToHdf5MenuItem,
				this._exportStlModelMenuItem, this._exportVtkModelMenuItem, this._exportExampleMenuItem,
				this._generateReportMenuItem
			});
			this._exportMainMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exportMainMenuItem.IconColor = Color.Black;
			this._exportMainMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exportMainMenuItem.Name = "_exportMainMenuItem";
			resources.ApplyResources(this._exportMainMenuItem, "_exportMainMenuItem");
			// 
			// _exportGraphDataToCsvMenuItem
			// 
			this._exportGraphDataToCsvMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exportGraphDataToCsvMenuItem.IconColor = Color.Black;
			this._exportGraphDataToCsvMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exportGraphDataToCsvMenuItem.Name = "_exportGraphDataToCsvMenuItem";
			resources.ApplyResources(this._exportGraphDataToCsvMenuItem, "_exportGraphDataToCsvMenuItem");
			// 
			// _exportGraphDataToHdf5MenuItem
			// 
			this._exportGraphDataToHdf5MenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exportGraphDataToHdf5MenuItem.IconColor = Color.Black;
			this._exportGraphDataToHdf5MenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exportGraphDataToHdf5MenuItem.Name = "_exportGraphDataToHdf5MenuItem";
			resources.ApplyResources(this._exportGraphDataToHdf5MenuItem, "_exportGraphDataToHdf5MenuItem");
			// 
			// _exportAreaDataToCsvMenuItem
			// 
			this._exportAreaDataToCsvMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exportAreaDataToCsvMenuItem.IconColor = Color.Black;
			this._exportAreaDataToCsvMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exportAreaDataToCsvMenuItem.Name = "_exportAreaDataToCsvMenuItem";
			resources.ApplyResources(this._exportAreaDataToCsvMenuItem, "_exportAreaDataToCsvMenuItem");
			// 
			// _exportAreaDataToHdf5MenuItem
			// 
			this._exportAreaDataToHdf5MenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exportAreaDataToHdf5MenuItem.IconColor = Color.Black;
			this._exportAreaDataToHdf5MenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exportAreaDataToHdf5MenuItem.Name = "_exportAreaDataToHdf5MenuItem";
			resources.ApplyResources(this._exportAreaDataToHdf5MenuItem, "_exportAreaDataToHdf5MenuItem");
			// 
			// _exportAreaSectionsDataToCsvMenuItem
			// 
			this._exportAreaSectionsDataToCsvMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exportAreaSectionsDataToCsvMenuItem.IconColor = Color.Black;
			this._exportAreaSectionsDataToCsvMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exportAreaSectionsDataToCsvMenuItem.Name = "_exportAreaSectionsDataToCsvMenuItem";
			resources.ApplyResources(this._exportAreaSectionsDataToCsvMenuItem, "_exportAreaSectionsDataToCsvMenuItem");
			// 
			// _exportAreaSectionsDataToHdf5MenuItem
			// 
			this._exportAreaSectionsDataToHdf5MenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exportAreaSectionsDataToHdf5MenuItem.IconColor = Color.Black;
			this._exportAreaSectionsDataToHdf5MenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exportAreaSectionsDataToHdf5MenuItem.Name = "_exportAreaSectionsDataToHdf5MenuItem";
			resources.ApplyResources(this._exportAreaSectionsDataToHdf5MenuItem,
				"_exportAreaSectionsDataToHdf5MenuItem");
			// 
			// _exportStlModelMenuItem
			// 
			this._exportStlModelMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exportStlModelMenuItem.IconColor = Color.Black;
			this._exportStlModelMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exportStlModelMenuItem.Name = "_exportStlModelMenuItem";
			resources.ApplyResources(this._exportStlModelMenuItem, "_exportStlModelMenuItem");
			// 
			// _exportVtkModelMenuItem
			// 
			this._exportVtkModelMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exportVtkModelMenuItem.IconColor = Color.Black;
			this._exportVtkModelMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exportVtkModelMenuItem.Name = "_exportVtkModelMenuItem";
			resources.ApplyResources(this._exportVtkModelMenuItem, "_exportVtkModelMenuItem");
			// 
			// _exportExampleMenuItem
			// 
			this._exportExampleMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._exportExampleMenuItem.IconColor = Color.Black;
			this._exportExampleMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._exportExampleMenuItem.Name = "_exportExampleMenuItem";
			resources.ApplyResources(this._exportExampleMenuItem, "_exportExampleMenuItem");
			// 
			// _generateReportMenuItem
			// 
			this._generateReportMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._generateReportMenuItem.IconColor = Color.Black;
			this._generateReportMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._generateReportMenuItem.Name = "_generateReportMenuItem";
			resources.ApplyResources(this._generateReportMenuItem, "_generateReportMenuItem");
			// 
			// _toolsMainMenuItem
			// 
			this._toolsMainMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this._vibrographyMenuItem, this._cadFeaMenuItem, this._flcFldMenuItem,
				this._toolsToolStripSeparator,
				this._createLiteViewMenuItem
			});
			this._toolsMainMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._toolsMainMenuItem.IconColor = Color.Black;
			this._toolsMainMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._toolsMainMenuItem.Name = "_toolsMainMenuItem";
			resources.ApplyResources(this._toolsMainMenuItem, "_toolsMainMenuItem");
			// 
			// _vibrographyMenuItem
			// 
			this._vibrographyMenuItem.IconChar = FontMercury.Sharp.IconChar.WaveSquare;
			this._vibrographyMenuItem.IconColor = Color.Black;
			this._vibrographyMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._vibrographyMenuItem.Name = "_vibrographyMenuItem";
			resources.ApplyResources(this._vibrographyMenuItem, "_vibrographyMenuItem");
			// 
			// _cadFeaMenuItem
			// 
			this._cadFeaMenuItem.IconChar = FontMercury.Sharp.IconChar.Database;
			this._cadFeaMenuItem.IconColor = Color.Black;
			this._cadFeaMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._cadFeaMenuItem.Name = "_cadFeaMenuItem";
			resources.ApplyResources(this._cadFeaMenuItem, "_cadFeaMenuItem");
			// 
			// _flcFldMenuItem
			// 
			this._flcFldMenuItem.IconChar = FontMercury.Sharp.IconChar.ChartArea;
			this._flcFldMenuItem.IconColor = Color.Black;
			this._flcFldMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._flcFldMenuItem.Name = "_flcFldMenuItem";
			resources.ApplyResources(this._flcFldMenuItem, "_flcFldMenuItem");
			// 
			// _toolsToolStripSeparator
			// 
			this._toolsToolStripSeparator.Name = "_toolsToolStripSeparator";
			resources.ApplyResources(this._toolsToolStripSeparator, "_toolsToolStripSeparator");
			// 
			// _createLiteViewMenuItem
			// 
			this._createLiteViewMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._createLiteViewMenuItem.IconColor = Color.Black;
			this._createLiteViewMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._createLiteViewMenuItem.Name = "_createLiteViewMenuItem";
			resources.ApplyResources(this._createLiteViewMenuItem, "_createLiteViewMenuItem");
			// 
			// _settingsMainMenuItem
			// 
			this._settingsMainMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this._systemSettingsMenuItem, this._presentationSettingsMenuItem,
				this._computationSettingsMenuItem, this.toolStripSeparator4, this._changePasswordMenuItem,
				this._restrictUiAccessMenuItem, this._settingsToolStripSeparator, this._colorSetupToolStripMenuItem
			});
			this._settingsMainMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._settingsMainMenuItem.IconColor = Color.Black;
			this._settingsMainMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._settingsMainMenuItem.Name = "_settingsMainMenuItem";
			resources.ApplyResources(this._settingsMainMenuItem, "_settingsMainMenuItem");
			// 
			// _systemSettingsMenuItem
			// 
			this._systemSettingsMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._systemSettingsMenuItem.IconColor = Color.Black;
			this._systemSettingsMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._systemSettingsMenuItem.Name = "_systemSettingsMenuItem";
			resources.ApplyResources(this._systemSettingsMenuItem, "_systemSettingsMenuItem");
			// 
			// _presentationSettingsMenuItem
			// 
			this._presentationSettingsMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._presentationSettingsMenuItem.IconColor = Color.Black;
			this._presentationSettingsMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._presentationSettingsMenuItem.Name = "_presentationSettingsMenuItem";
			resources.ApplyResources(this._presentationSettingsMenuItem, "_presentationSettingsMenuItem");
			// 
			// _computationSettingsMenuItem
			// 
			this._computationSettingsMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._computationSettingsMenuItem.IconColor = Color.Black;
			this._computationSettingsMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._computationSettingsMenuItem.Name = "_computationSettingsMenuItem";
			resources.ApplyResources(this._computationSettingsMenuItem, "_computationSettingsMenuItem");
			// 
			// toolStripSeparator4
			// 
			this.toolStripSeparator4.Name = "toolStripSeparator4";
			resources.ApplyResources(this.toolStripSeparator4, "toolStripSeparator4");
			// 
			// _changePasswordMenuItem
			// 
			this._changePasswordMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._changePasswordMenuItem.IconColor = Color.Black;
			this._changePasswordMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._changePasswordMenuItem.Name = "_changePasswordMenuItem";
			resources.ApplyResources(this._changePasswordMenuItem, "_changePasswordMenuItem");
			// 
			// _restrictUiAccessMenuItem
			// 
			this._restrictUiAccessMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._restrictUiAccessMenuItem.IconColor = Color.Black;
			this._restrictUiAccessMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._restrictUiAccessMenuItem.Name = "_restrictUiAccessMenuItem";
			resources.ApplyResources(this._restrictUiAccessMenuItem, "_restrictUiAccessMenuItem");
			// 
			// _settingsToolStripSeparator
			// 
			this._settingsToolStripSeparator.Name = "_settingsToolStripSeparator";
			resources.ApplyResources(this._settingsToolStripSeparator, "_settingsToolStripSeparator");
			// 
			// _colorSetupToolStripMenuItem
			// 
			this._colorSetupToolStripMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._colorSetupToolStripMenuItem.IconColor = Color.Black;
			this._colorSetupToolStripMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._colorSetupToolStripMenuItem.Name = "colorSetupToolStripMenuItem";
			resources.ApplyResources(this._colorSetupToolStripMenuItem, "colorSetupToolStripMenuItem");
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[]
			{
				this._examplesMenuItem, this._checkForUpdatesSeparator, this._checkForUpdatesMenuItem,
				this.toolStripSeparator2,
				this._requestLicenseMenuItem, this._upgradeLicenseMenuItem, this.toolStripSeparator5, this._viewHelpMenuItem,
				this._aboutMenuItem
			});
			this.helpToolStripMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this.helpToolStripMenuItem.IconColor = Color.Black;
			this.helpToolStripMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			resources.ApplyResources(this.helpToolStripMenuItem, "helpToolStripMenuItem");
			// 
			// _examplesMenuItem
			// 
			this._examplesMenuItem.IconChar = FontMercury.Sharp.IconChar.Examples;
			this._examplesMenuItem.IconColor = Color.Black;
			this._examplesMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._examplesMenuItem.Name = "_examplesMenuItem";
			resources.ApplyResources(this._examplesMenuItem, "_examplesMenuItem");
			// 
			// _checkForUpdatesSeparator
			// 
			this._checkForUpdatesSeparator.Name = "_checkForUpdatesSeparator";
			resources.ApplyResources(this._checkForUpdatesSeparator, "_checkForUpdatesSeparator");
			// 
			// _checkForUpdatesMenuItem
			// 
			this._checkForUpdatesMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._checkForUpdatesMenuItem.IconColor = Color.Black;
			this._checkForUpdatesMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._checkForUpdatesMenuItem.Name = "_checkForUpdatesMenuItem";
			resources.ApplyResources(this._checkForUpdatesMenuItem, "_checkForUpdatesMenuItem");
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(this.toolStripSeparator2, "toolStripSeparator2");
			// 
			// _requestLicenseMenuItem
			//
			this._requestLicenseMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._requestLicenseMenuItem.IconColor = Color.Black;
			this._requestLicenseMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._requestLicenseMenuItem.Name = "_requestLicenseMenuItem";
			resources.ApplyResources(this._requestLicenseMenuItem, "_requestLicenseMenuItem");
			//
			// _upgradeLicenseMenuItem
			//
			this._upgradeLicenseMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._upgradeLicenseMenuItem.IconColor = Color.Black;
			this._upgradeLicenseMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._upgradeLicenseMenuItem.Name = "_upgradeLicenseMenuItem";
			resources.ApplyResources(this._upgradeLicenseMenuItem, "_upgradeLicenseMenuItem");
			//
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            resources.ApplyResources(this.toolStripSeparator5, "toolStripSeparator5");
			// 
			// _viewHelpMenuItem
			// 
			this._viewHelpMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._viewHelpMenuItem.IconColor = Color.Black;
			this._viewHelpMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._viewHelpMenuItem.Name = "_viewHelpMenuItem";
			resources.ApplyResources(this._viewHelpMenuItem, "_viewHelpMenuItem");
			// 
			// _aboutMenuItem
			// 
			this._aboutMenuItem.IconChar = FontMercury.Sharp.IconChar.None;
			this._aboutMenuItem.IconColor = Color.Black;
			this._aboutMenuItem.IconFont = FontMercury.Sharp.IconFont.Regular;
			this._aboutMenuItem.Name = "_aboutMenuItem";
			resources.ApplyResources(this._aboutMenuItem, "_aboutMenuItem");
			// 
			// _saveLiteViewShortcut
			// 
			this._saveLiteViewShortcut.DefaultExt = "lnk";
			resources.ApplyResources(this._saveLiteViewShortcut, "_saveLiteViewShortcut");
			// 
			// _openLicenseFileDialog
			// 
			this._openLicenseFileDialog.DefaultExt = "lic";
			resources.ApplyResources(this._openLicenseFileDialog, "_openLicenseFileDialog");
			// 
			// _newProjectDialog
			// 
			this._newProjectDialog.DefaultExt = "mpr";
			this._newProjectDialog.FileName = "project_v17.0.mpr";
			resources.ApplyResources(this._newProjectDialog, "_newProjectDialog");
			this._newProjectDialog.RestoreDirectory = true;
			// 
			// MainForm
			// 
			this.AllowDrop = true;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Font;
            this.KeyPreview = true;
			this.Controls.Add(this.tableLayoutPanel2);
			this.Controls.Add(_statusStrip);
			this.Name = "MainForm";
			_statusStrip.ResumeLayout(false);
			_statusStrip.PerformLayout();
			this._splitContainerMain.Panel1.ResumeLayout(false);
			this._splitContainerMain.Panel2.ResumeLayout(false);
			this._splitContainerMain.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize) (this._splitContainerMain)).EndInit();
			this._splitContainerMain.ResumeLayout(false);
			this._splitContainer2.Panel1.ResumeLayout(false);
			this._splitContainer2.Panel2.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize) (this._splitContainer2)).EndInit();
			this._splitContainer2.ResumeLayout(false);
			this._menuPanel.ResumeLayout(false);
			this._projectManagementGroup.WorkingArea.ResumeLayout(false);
			this._projectManagementGroup.WorkingArea.PerformLayout();
			this._testingMachineGroup.WorkingArea.ResumeLayout(false);
			this._testingMachineGroup.WorkingArea.PerformLayout();
			this.tableLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel4.PerformLayout();
			this._ioServicesGroup.WorkingArea.ResumeLayout(false);
			this._ioServicesGroup.WorkingArea.PerformLayout();
			this._projectNotesGroup.WorkingArea.ResumeLayout(false);
			this._cameraSyncGroup.WorkingArea.ResumeLayout(false);
			this._cameraSyncGroup.WorkingArea.PerformLayout();
			this._digitalSyncGroup.WorkingArea.ResumeLayout(false);
			this._digitalSyncGroup.WorkingArea.PerformLayout();
			this._pointFilteringGroup.WorkingArea.ResumeLayout(false);
			this._pointFilteringGroup.WorkingArea.PerformLayout();
			this._extensometerCalibrationGroup.WorkingArea.ResumeLayout(false);
			this._extensometerCalibrationGroup.WorkingArea.PerformLayout();
			this._valueFilteringGroup.WorkingArea.ResumeLayout(false);
			this._valueFilteringGroup.WorkingArea.PerformLayout();
			this._thermalCalibrationGroup.WorkingArea.ResumeLayout(false);
			this._thermalCalibrationGroup.WorkingArea.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this._menuStrip.ResumeLayout(false);
			this._menuStrip.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion

		private SaveFileDialog _newProjectDialog;
		private IContainer components;
		/// <summary>
		/// Status strip progress bar, internal so other classes in this assembly can report
		/// progress; the designer sets its step to 5.
		/// </summary>
		internal ToolStripProgressBar ProgressBar;
		internal ToolStripStatusLabel StatusLabel;
		private OpenFileDialog _loadProjectDialog;
		private ToolTip _toolTip;
		private SaveFileDialog _saveLiteViewShortcut;
		private OpenFileDialog _openLicenseFileDialog;
		private TableLayoutPanel tableLayoutPanel2;
		private SplitContainer _splitContainerMain;
		private SplitContainer _splitContainer2;
		private EvraRen.UI.Panels.GraphsPanel _graphsPanel;
		/// <summary>
		/// Holds the ten collapsible groups in rows 0 to 9. SetMinimumSizeForMenuPanel relies on it
		/// containing only those groups.
		/// </summary>
		private TableLayoutPanel _menuPanel;
		private EvraRen.UI.Panels.SeekPanel _seekPanel;
		/// <summary>
		/// Toggles the side panel; its position is kept by SetShowSidePanelPosition.
		/// </summary>
		private FontMercury.Sharp.IconButton _showSidePanel;
		private EvraRen.UI.Controls.CollapsibleGroupControl _projectManagementGroup;
		private EvraRen.UI.Panels.ProjectManagementPanel _projectManagementPanel;
		private EvraRen.UI.Controls.CollapsibleGroupControl _testingMachineGroup;
		private TableLayoutPanel tableLayoutPanel4;
		private EvraRen.UI.Panels.TestControl.TestingMachineControlPanel _testingMachineControlPanel;
		private EvraRen.UI.Panels.TestControl.TestingMachinePanel _testingMachinePanel;
		private EvraRen.UI.Controls.CollapsibleGroupControl _ioServicesGroup;
		private EvraRen.UI.Base.Panels.IoServicesPanel _ioServicesPanel;
		private EvraRen.UI.Controls.CollapsibleGroupControl _projectNotesGroup;
		private EvraRen.UI.Controls.CollapsibleGroupControl _cameraSyncGroup;
		private EvraRen.UI.Panels.CameraSynchronizationPanel _cameraSyncPanel;
		private EvraRen.UI.Controls.CollapsibleGroupControl _digitalSyncGroup;
		private EvraRen.UI.Panels.SynchronizationBoxPanel _synchronizationBoxPanel;
		private EvraRen.UI.Controls.CollapsibleGroupControl _pointFilteringGroup;
		private EvraRen.UI.Panels.PointFilteringPanel _pointFilteringPanel;
		private EvraRen.UI.Controls.CollapsibleGroupControl _extensometerCalibrationGroup;
		private EvraRen.UI.Panels.ExtensometerCalibrationPanel _extensometerCalibrationPanel;
		private EvraRen.UI.Controls.CollapsibleGroupControl _valueFilteringGroup;
		private EvraRen.UI.Panels.ValueFilteringPanel _valueFilteringPanel;
		private EvraRen.UI.Panels.ProjectNotesPanel _projectNotesPanel;
		private EvraRen.UI.Panels.MeasurementPanel _measurementPanel;
		private EvraRen.UI.Panels.ScrollableResultsDisplay scrollableResultsDisplay1;
		private EvraRen.UI.Controls.CollapsibleGroupControl _thermalCalibrationGroup;
		private EvraRen.UI.Panels.ThermalCalibrationPanel _thermalCalibrationPanel;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private EvraRen.UI.Controls.ToolStripDiskSpaceStatusViewer _diskSpaceStatusViewer;
		
		#region WinApi

		/// <summary>
		/// Win32 interop declarations: structs laid out like their native counterparts and two
		/// user32 device-context functions.
		/// </summary>
		public class WinApi
		{
			/// <summary>
			/// Sequential layout keeps field order and packing as in the native struct, so it can
			/// be marshalled to or from unmanaged memory.
			/// </summary>
			[StructLayout(LayoutKind.Sequential)]
			public struct NCCALCSIZE_PARAMS
			{
				public RECT rgrc0;
				public RECT rgrc1;
				public RECT rgrc2;
				public WINDOWPOS lppos;
			}

			/// <summary>
			/// Four edge coordinates in pixels; C# structs are laid out sequentially by default, so
			/// this matches the native RECT.
			/// </summary>
			public struct RECT
			{
				public int Left;
				public int Top;
				public int Right;
				public int Bottom;
			}

			/// <summary>
			/// The window handles come first, then position (x, y), size (cx, cy) and flags, in the
			/// same order as the native WINDOWPOS.
			/// </summary>
			public struct WINDOWPOS
			{
				public IntPtr HWND;
				public IntPtr HWNDAfterInsert;
				public int x;
				public int y;
				public int cx;
				public int cy;
				public int flags;
			}

			/// <summary>
			/// Returns a device context for the whole window, non-client area included. Each
			/// context obtained must be given back with ReleaseDC.
			/// </summary>
			[DllImport("user32.dll")]
			public static extern IntPtr GetWindowDC(IntPtr ptr);

			/// <summary>
			/// Releases a device context obtained from GetWindowDC for the same window handle.
			/// </summary>
			[DllImport("user32.dll")]
			public static extern IntPtr ReleaseDC(IntPtr hWnd, IntPtr hDc);
		}

		#endregion // WinApi

		/// <summary>
		/// The main menu bar: File, Import, Export, Tools, Settings and Help, in that order.
		/// </summary>
		private MenuStrip _menuStrip;
		private FontMercury.Sharp.IconToolStripButton fileToolStripMenuItem;
		private FontMercury.Sharp.IconToolStripButton _newProjectMenuItem;
		private FontMercury.Sharp.IconToolStripButton _newRealtimeProjectMenuItem;
		private FontMercury.Sharp.IconToolStripButton _newExtensometerCalibMenuItem;
		private FontMercury.Sharp.IconToolStripButton _newThermalCalibMenuItem;
		private ToolStripSeparator _newRealTimeSeparator;
		private FontMercury.Sharp.IconToolStripButton _newFromExistingImagesMenuItem;
		private FontMercury.Sharp.IconToolStripButton _newFromVideoMenuItem;
		private FontMercury.Sharp.IconToolStripButton _newFromExistingProjectMenuItem;
		private ToolStripSeparator _newControllerSeparator;
		private FontMercury.Sharp.IconToolStripButton _newTestingMachineMenuItem;
		private FontMercury.Sharp.IconToolStripButton _loadProjectMenuItem;
		private FontMercury.Sharp.IconToolStripButton _saveMenuItem;
		private FontMercury.Sharp.IconToolStripButton _saveAsMenuItem;
		private FontMercury.Sharp.IconToolStripButton _closeMenuItem;
		private ToolStripSeparator toolStripSeparator1;
		private FontMercury.Sharp.IconToolStripButton _recentProjectsMenuItem;
		private FontMercury.Sharp.IconToolStripButton _reinitCamerasMenuItem;
		private ToolStripSeparator toolStripSeparator3;
		private FontMercury.Sharp.IconToolStripButton _exitMenuItem;
		private FontMercury.Sharp.IconToolStripButton _importMainMenuItem;
		private FontMercury.Sharp.IconToolStripButton _importMeasuredDataMenuItem;
		private FontMercury.Sharp.IconToolStripButton _importProbesMenuItem;
		private FontMercury.Sharp.IconToolStripButton _importProjectSettingsMenuItem;
		private FontMercury.Sharp.IconToolStripButton _exportMainMenuItem;
		private FontMercury.Sharp.IconToolStripButton _exportGraphDataToCsvMenuItem;
		private FontMercury.Sharp.IconToolStripButton _exportGraphDataToHdf5MenuItem;
		private FontMercury.Sharp.IconToolStripButton _exportAreaDataToCsvMenuItem;
		private FontMercury.Sharp.IconToolStripButton _exportAreaDataToHdf5MenuItem;
		private FontMercury.Sharp.IconToolStripButton _exportAreaSectionsDataToCsvMenuItem;
		private FontMercury.Sharp.IconToolStripButton _exportAreaSectionsDataToHdf5MenuItem;
		private FontMercury.Sharp.IconToolStripButton _exportStlModelMenuItem;
		private FontMercury.Sharp.IconToolStripButton _exportVtkModelMenuItem;
		private FontMercury.Sharp.IconToolStripButton _exportExampleMenuItem;
		private FontMercury.Sharp.IconToolStripButton _generateReportMenuItem;
		private FontMercury.Sharp.IconToolStripButton _toolsMainMenuItem;
		private FontMercury.Sharp.IconToolStripButton _vibrographyMenuItem;
		private FontMercury.Sharp.IconToolStripButton _cadFeaMenuItem;
		private FontMercury.Sharp.IconToolStripButton _flcFldMenuItem;
		private ToolStripSeparator _toolsToolStripSeparator;
		private FontMercury.Sharp.IconToolStripButton _createLiteViewMenuItem;
		private FontMercury.Sharp.IconToolStripButton _settingsMainMenuItem;
		private FontMercury.Sharp.IconToolStripButton _systemSettingsMenuItem;
		private FontMercury.Sharp.IconToolStripButton _presentationSettingsMenuItem;
		private FontMercury.Sharp.IconToolStripButton _computationSettingsMenuItem;
		private ToolStripSeparator toolStripSeparator4;
		private FontMercury.Sharp.IconToolStripButton _changePasswordMenuItem;
		private FontMercury.Sharp.IconToolStripButton _restrictUiAccessMenuItem;
		private ToolStripSeparator _settingsToolStripSeparator;
		private FontMercury.Sharp.IconToolStripButton _colorSetupToolStripMenuItem;
		private FontMercury.Sharp.IconToolStripButton helpToolStripMenuItem;
		private FontMercury.Sharp.IconToolStripButton _examplesMenuItem;
		private ToolStripSeparator _checkForUpdatesSeparator;
		private FontMercury.Sharp.IconToolStripButton _checkForUpdatesMenuItem;
		private ToolStripSeparator toolStripSeparator2;
		private FontMercury.Sharp.IconToolStripButton _requestLicenseMenuItem;
		private FontMercury.Sharp.IconToolStripButton _upgradeLicenseMenuItem;
		private ToolStripSeparator toolStripSeparator5;
		private FontMercury.Sharp.IconToolStripButton _viewHelpMenuItem;
		private FontMercury.Sharp.IconToolStripButton _aboutMenuItem;
	}
}
