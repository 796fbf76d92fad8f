/*
 * A WinForms user control that gives the measurement presenter its buttons and settings for
 * starting live tests, snapping frames, recomputing data and unlocking the reference frame. User
 * actions are wrapped in Link.RunEventHandler. They either raise the RunRequested,
 * ReadyTestRequested and StopRequested events or call the lazily created MeasurementPresenter, and
 * each edited setting is written straight into HiddenSettings.LiveTestParameters. The presenter
 * pushes state back through the IMeasurementView methods, whose UI changes go through
 * Link.RunBlocking. The chosen run mode is kept as the _visibleProperties bit set, and
 * UpdateVisibilityOfRunProperties combines it with the license and the restricted-access setting
 * to decide which controls show. Reinitialize must run before any handler or method touches
 * _presenter.Value.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using FontMercury.Sharp;
using FontMercury.Sharp.WinForms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.UI.Panels
{
    public partial class MeasurementPanel : UserControl, IMeasurementView
    {
        /// <summary>
        /// Raised when the run button becomes checked while no live test is running, after
        /// StopLiveTest has been subscribed to the presenter.
        /// </summary>
        public event EventHandler RunRequested;

        /// <summary>
        /// Raised by the test-ready button, which then hides itself until UpdateUiState shows it
        /// again.
        /// </summary>
        public event EventHandler ReadyTestRequested;

        /// <summary>
        /// Raised whenever the run button's checked change is not a new start, which includes
        /// unchecking it.
        /// </summary>
        public event EventHandler StopRequested;

        /// <summary>
        /// Assigned only in Reinitialize, so reading Value before that call throws a null
        /// reference.
        /// </summary>
        private Lazy<MeasurementPresenter> _presenter;
        private ICursorManager _cursorManager;

        /// <summary>
        /// Created on first access and reused afterwards.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Bit set of the optional run controls that the current run mode allows;
        /// UpdateVisibilityOfRunProperties still checks the license and access for each one.
        /// </summary>
        [Flags]
        private enum RunProperties
        {
            None = 0,
            CustomCheckBoxes = 1 << 0,
            SavingInterval = 1 << 1,
            BatchSize = 1 << 2,
            TimerInterval = 1 << 3,
            SnapFrames = 1 << 4,
            InitializeOnly = 1 << 5
        }

        /// <summary>
        /// Starts at None, so until SetLiveTestParameters assigns a mode every flag-dependent
        /// control is hidden.
        /// </summary>
        private RunProperties _visibleProperties;

        public MeasurementPanel()
        {
            InitializeComponent();

            // Returns before any menu wiring, event or license lookup, so the designer shows the
            // bare layout.
            if (FormExtensions.IsInDesignMode())
            {
                return;
            }

            _runTest.InitializeContextMenuStrip(_runContextMenu);
            _recomputeData.InitializeContextMenuStrip(_recomputeContextMenu);
            // Each run menu item carries its LiveTestRunMode in Tag, which
            // RunTest_SelectedItemChanged and SetLiveTestParameters use to map between items and
            // modes.
            _runAndNotAppend.Tag = LiveTestRunMode.RunAndNotAppend;
            _runInSnapMode.Tag = LiveTestRunMode.RunInSnapMode;
            _runWithTimer.Tag = LiveTestRunMode.RunWithTimer;
            _runWithoutRecording.Tag = LiveTestRunMode.RunWithoutRecording;
            // Nothing to do with tag of recompute all projects

            RegisterUiEvents();

            // Runs once here, so a later license change does not alter these two buttons'
            // visibility.
            SetGuiBasedOnLicense();
            UpdateVisibilityOfRunProperties();

            // Unsubscribed in ReleaseResources; until then the singleton keeps a reference to this
            // panel.
            RegistrationManager.Instance.UiAccessChanged += RegistrationManager_UiAccessChanged;
            ColorSetupFactory.SetControlColorSettings(this);
        }

        private void RegisterUiEvents()
        {
            _unlockReference.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.UnlockReference());
            _snapFrames.Click += (s, e) => Link.RunEventHandler(() => _presenter.Value.SnapNextFrame());
            // The test-ready button only signals and hides itself, leaving the actual work to the
            // event's subscribers.
            _testReady.Click += (s, e) => Link.RunEventHandler(() =>
            {
                ReadyTestRequested?.Invoke(this, EventArgs.Empty);
                _testReady.Visible = false;
            });

            // Besides storing the value, this re-runs the visibility rules, because the
            // saving-interval controls only show while frames are saved.
            _framesSaved.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.FramesSaved = _framesSaved.Checked;
                UpdateVisibilityOfRunProperties();
            });

            _dataComputed.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
                SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.DataComputed = _dataComputed.Checked);

            _initializeOnly.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
                SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.InitializeOnly = _initializeOnly.Checked);

            // The saving and batch spinners have no decimal places, so the int cast keeps their
            // whole value; the timer spinner has two decimals and is stored as a double.
            _savingInterval.ValueChanged += (s, e) => Link.RunEventHandler(() =>
                SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.SavingIntervalFrames = (int)_savingInterval.Value);

            _batchSize.ValueChanged += (s, e) => Link.RunEventHandler(() =>
                SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.BatchSizeFrames = (int)_batchSize.Value);

            _timerInterval.ValueChanged += (s, e) => Link.RunEventHandler(() =>
                SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters.TimerIntervalMinutes = (double)_timerInterval.Value);

            _runTest.SelectedItemChanged += RunTest_SelectedItemChanged;
            // When a start is requested, StopLiveTest is subscribed before RunRequested is raised,
            // so the presenter can uncheck the button even during the start. Every other change
            // raises StopRequested and removes that one subscription.
            _runTest.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                if (_runTest.Checked && !_presenter.Value.LiveTestRunning)
                {
                    _presenter.Value.StopLiveTestHandler += StopLiveTest;
                    RunRequested?.Invoke(this, EventArgs.Empty);
                }
                else
                {
                    StopRequested?.Invoke(this, EventArgs.Empty);
                    _presenter.Value.StopLiveTestHandler -= StopLiveTest;
                }
            });

            _recomputeData.CheckedChanged += (s, e) => Link.RunEventHandler(RecomputeData);
        }

        /// <summary>
        /// Only toggles Visible; these buttons stay enabled or disabled through UpdateUiState.
        /// </summary>
        private void SetGuiBasedOnLicense()
        {
            ILicenseMapper lm = RegistrationManager.Instance.CurrentMapper;

            _unlockReference.Visible = lm.GetFeatureBool(LicensedFeature.ReferenceFixing);
            _recomputeData.Visible = lm.GetFeatureBool(LicensedFeature.RecomputeEvaluation);
        }

        private void UpdateVisibilityOfRunProperties()
        {
            var licMapper = RegistrationManager.Instance.CurrentMapper;
            // Measurement actions are hidden only when UI access is restricted and the
            // restricted-access settings ask for it.
            var hideMeasurementActions = RegistrationManager.Instance.IsUiAccessRestricted && EvraRen.UI.Base.Properties.Settings.Default.SystemParameters.RestrictedAccessParameters.HideMeasurementActions;

            SuspendLayout();
            // The run button depends only on the license, not on the run mode or access
            // restriction.
            _runTest.Visible = licMapper.GetFeatureBool(LicensedFeature.MeasurementModule);
            _runInSnapMode.Visible = !hideMeasurementActions;
            _runWithTimer.Visible = !hideMeasurementActions;
            _framesSaved.Visible = _visibleProperties.HasFlag(RunProperties.CustomCheckBoxes)
                                              && licMapper.GetFeatureBool(LicensedFeature.MeasurementModule)
                                              && !hideMeasurementActions;
            // For example, in RunAndNotAppend mode (CustomCheckBoxes, SavingInterval,
            // InitializeOnly) the interval shows only while _framesSaved is checked, the module is
            // licensed and actions are not hidden.
            _savingInterval.Visible = _savingIntervalLbl.Visible = _visibleProperties.HasFlag(RunProperties.SavingInterval) && _framesSaved.Checked
                                                                                                                         && licMapper.GetFeatureBool(LicensedFeature.MeasurementModule)
                                                                                                                         && !hideMeasurementActions
                                                                                                                         && _framesSaved.Checked;
            _dataComputed.Visible = _visibleProperties.HasFlag(RunProperties.CustomCheckBoxes)
                                               && licMapper.GetFeatureBool(LicensedFeature.MeasurementModule)
                                               && !hideMeasurementActions;
            _initializeOnly.Visible = _visibleProperties.HasFlag(RunProperties.InitializeOnly) && licMapper.GetFeatureBool(LicensedFeature.MeasurementModule) && !hideMeasurementActions;
            // Snap, batch and timer controls ignore hideMeasurementActions and depend only on
            // their flag and the license.
            _snapFrames.Visible = _visibleProperties.HasFlag(RunProperties.SnapFrames) && licMapper.GetFeatureBool(LicensedFeature.MeasurementModule);
            _batchSize.Visible = _batchSizeLbl.Visible = _visibleProperties.HasFlag(RunProperties.BatchSize) && licMapper.GetFeatureBool(LicensedFeature.MeasurementModule);
            _timerInterval.Visible = _timerIntervalLbl.Visible = _visibleProperties.HasFlag(RunProperties.TimerInterval) && licMapper.GetFeatureBool(LicensedFeature.MeasurementModule);
            ResumeLayout();
        }

        private void RegistrationManager_UiAccessChanged(object sender, EventArgs e)
        {
            UpdateVisibilityOfRunProperties();
        }

        /// <summary>
        /// Writes the new mode into the shared settings, then reapplies the whole parameter set so
        /// the flags and visible controls follow the mode.
        /// </summary>
        private void RunTest_SelectedItemChanged(object sender, EventArgs e)
        {
            var p = SettingsLocator.Instance.GetSettings<HiddenSettings>().LiveTestParameters;
            // The cast relies on the selected run menu item carrying a LiveTestRunMode tag, as set
            // in the constructor.
            p.RunMode = (LiveTestRunMode)_runTest.SelectedItem.Tag;
            SetLiveTestParameters(p);
        }

        /// <summary>
        /// Subscribed to the presenter while a test runs; unchecking the button leads the
        /// CheckedChanged handler into its stop branch, which raises StopRequested and unsubscribes
        /// this method.
        /// </summary>
        private void StopLiveTest(object sender, EventArgs e)
        {
            _runTest.Checked = false;
        }

        internal void UncheckRunTest()
        {
            Link?.RunBlocking(() => _runTest.Checked = false);
        }

        /// <summary>
        /// On check, starts the job chosen in the split menu; if the presenter refuses or no known
        /// item is selected, accepted stays false and the button is unchecked again. On uncheck,
        /// stops the all-projects job if that item is selected, otherwise the single recomputation.
        /// </summary>
        private void RecomputeData()
        {
            if (_recomputeData.Checked)
            {
                var accepted = false;
                if (_recomputeData.SelectedItem == _recompute)
                {
                    accepted = _presenter.Value.StartRecomputation();
                }
                else if(_recomputeData.SelectedItem == _postProcessOnly)
                {
                    accepted = _presenter.Value.StartPostProcessing();
                }
                else if(_recomputeData.SelectedItem == _recomputeAllProjects)
                {
                    accepted = _presenter.Value.StartAllProjectRecomputation();
                }
                if (!accepted)
                    Link?.RunBlocking(() => _recomputeData.Checked = false);
            }
            else if(_recomputeData.SelectedItem == _recomputeAllProjects)
            {
                _presenter.Value.StopAllProjectRecomputation();
            }
            else
            {
                _presenter.Value.StopRecomputation();
            }
        }

        public void ReleaseResources()
        {
            RegistrationManager.Instance.UiAccessChanged -= RegistrationManager_UiAccessChanged;
        }

        /// <summary>
        /// Replaces the presenter; the Lazy defers building it until first use.
        /// </summary>
        public void Reinitialize(IPresenterFactory factory)
        {
            _presenter = factory.CreatePresenter<MeasurementPresenter>();
        }

        /// <summary>
        /// Returns early when Enabled already equals the requested state, so repeated calls change
        /// nothing. Setting BackColor first triggers _unlockReference_BackColorChanged, which picks
        /// the icon color.
        /// </summary>
        public void SetReferenceFrameLocked(bool value)
        {
            if (_unlockReference.Enabled == value)
            {
                return;
            }

            Link?.RunBlocking(() =>
            {
                _unlockReference.BackColor = value ? Color.Red : SystemColors.Control;
                _unlockReference.Enabled = value;
                if (value)
                    _unlockReference.IconChar = IconChar.Unlock;
                else
                    _unlockReference.IconChar = IconChar.Lock;
            });
        }

        /// <summary>
        /// Pushes stored parameters into the controls and derives _visibleProperties from the run
        /// mode. For example, RunInSnapMode gives CustomCheckBoxes|BatchSize|SnapFrames, so
        /// saving-interval, timer and initialize-only controls hide.
        /// </summary>
        public void SetLiveTestParameters(LiveTestParameters pars)
        {
            Link?.RunBlocking(() =>
            {
                // First throws if no run menu item's tag equals pars.RunMode.
                _runTest.SelectedItem = _runTest.Items.Cast<ToolStripMenuItem>().First(item => (LiveTestRunMode)item.Tag == pars.RunMode);
                _framesSaved.Checked = pars.FramesSaved;
                _dataComputed.Checked = pars.DataComputed;
                _initializeOnly.Checked = pars.InitializeOnly;
                _savingInterval.SetValueSafely(pars.SavingIntervalFrames);
                _batchSize.SetValueSafely(pars.BatchSizeFrames);
                _batchSize.Minimum = 1; // Not able to do within designer (resource-file)
                _timerInterval.SetValueSafely((decimal)pars.TimerIntervalMinutes);

                // A run mode outside these four cases leaves _visibleProperties as it was.
                switch (pars.RunMode)
                {
                    case LiveTestRunMode.RunAndNotAppend:
                        _visibleProperties = RunProperties.CustomCheckBoxes
                                             | RunProperties.SavingInterval
                                             | RunProperties.InitializeOnly;
                        break;

                    case LiveTestRunMode.RunInSnapMode:
                        _visibleProperties = RunProperties.CustomCheckBoxes
                                             | RunProperties.BatchSize
                                             | RunProperties.SnapFrames;
                        break;

                    case LiveTestRunMode.RunWithTimer:
                        _visibleProperties = RunProperties.CustomCheckBoxes
                                             | RunProperties.BatchSize
                                             | RunProperties.TimerInterval
                                             | RunProperties.InitializeOnly;
                        break;
                    case LiveTestRunMode.RunWithoutRecording:
                        _visibleProperties = RunProperties.InitializeOnly;
                        break;
                }

                UpdateVisibilityOfRunProperties();
            });
        }

        public void SetPostProcessingVisible(bool postProcessingVisible)
        {
            Link?.RunBlocking(() => _postProcessOnly.Visible = postProcessingVisible);
        }

        /// <summary>
        /// In calibration mode the run mode is forced to snap or not-append and the split is
        /// hidden; leaving it only shows the split again and keeps the current selection.
        /// </summary>
        public void SetUiToCalibrationMode(bool calibrationModeOn, bool snapModeOnly)
        {
            Link?.RunBlocking(() =>
            {
                if (calibrationModeOn)
                    _runTest.SelectedItem = snapModeOnly ? _runInSnapMode : _runAndNotAppend;
                _runTest.ShowSplit = !calibrationModeOn;
            });
        }

        /// <summary>
        /// Reads the presenter's UiState before the blocking call, then applies enabled flags,
        /// checked state, colors and captions in one pass.
        /// </summary>
        public void UpdateUiState()
        {
            var state = _presenter.Value.UiState;

            Link?.RunBlocking(() =>
            {
                _runTest.Enabled = state.IsRunTestButtonEnabled;
                _recomputeData.Enabled = state.IsRecomputationButtonEnabled;
                _snapFrames.Enabled = state.IsSnapButtonEnabled;
                _dataComputed.Enabled = state.AreMeasurementCheckboxesEnabled;
                _framesSaved.Enabled = state.AreMeasurementCheckboxesEnabled;
                _initializeOnly.Enabled = state.AreMeasurementCheckboxesEnabled;
                _testReady.Visible = state.IsTestReadyButtonVisible;
                _savingIntervalLbl.Enabled = state.IsSavingIntervalEnabled;
                _savingInterval.Enabled = state.IsSavingIntervalEnabled;
                _batchSizeLbl.Enabled = state.IsBatchSizeEnabled;
                _batchSize.Enabled = state.IsBatchSizeEnabled;
                _timerIntervalLbl.Enabled = state.IsTimerIntervalEnabled;
                _timerInterval.Enabled = state.IsTimerIntervalEnabled;

                // A checked run button shows the stop caption; otherwise it shows the selected run
                // item's text, and with no selection the caption is left unchanged.
                var newActiveState = state.RunTestButtonStateProperties.ButtonIsChecked;
                _runTest.BackColor = state.RunTestButtonStateProperties.BackColor;
                _runTest.Checked = newActiveState;
                if (newActiveState)
                    _runTest.Text = UiStrings.stopButtonText;
                else if(_runTest.SelectedItem != null)
                    _runTest.Text = _runTest.SelectedItem.Text;



                _recomputeData.BackColor = state.RecomputeButtonStateProperties.BackColor;
                _recomputeData.Checked = state.RecomputeButtonStateProperties.ButtonIsChecked;
                if (_recomputeData.Checked)
                    _recomputeData.Text = UiStrings.stopButtonText;
                else if(_recomputeData.SelectedItem != null)
                    _recomputeData.Text = _recomputeData.SelectedItem.Text;

                // A running recomputation forces the unlock button red with the open-lock icon;
                // otherwise only its icon color returns to the configured color.
                if (_recomputeData.Checked)
                {
                    _unlockReference.BackColor = Color.Red;
                    _unlockReference.IconChar = IconChar.Unlock;
                    _unlockReference.IconColor = Color.Black;
                }
                else
                {
                    _unlockReference.IconColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.IconButtonIconColor);
                }
            });
        }

        /// <summary>
        /// Keeps the icon black on the red locked-open background and uses the configured icon
        /// color on any other background.
        /// </summary>
        private void _unlockReference_BackColorChanged(object sender, EventArgs e)
        {
            if (_unlockReference.BackColor == Color.Red)
            {
                _unlockReference.IconColor = Color.Black;
            }
            else
            {
                _unlockReference.IconColor = Color.FromArgb(ColorSetupFactory.CurrentColorSettings.IconButtonIconColor);
            }
        }

        /// <summary>
        /// Implemented explicitly so the view interface reaches the control's own Enabled property.
        /// </summary>
        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        private void _runTest_ClientSizeChanged(object sender, EventArgs e)
        {
            RefreshCheckboxes();
        }

        /// <summary>
        /// Gives each toggle checkbox focus in turn, ending on _initializeOnly, and then repaints
        /// all three.
        /// </summary>
        private void RefreshCheckboxes()
        {
            _framesSaved.Focus();
            _dataComputed.Focus();
            _initializeOnly.Focus();

            _framesSaved.Refresh();
            _dataComputed.Refresh();
            _initializeOnly.Refresh();
        }
    }
}
