/*
 * Hosts a scene window whose left split panel holds a dock container and whose right panel holds a
 * scrollable side menu of collapsible groups, each wrapping one tool panel. The constructor does
 * runtime setup (resizing, placement, event wiring, licence-based icon and status visibility),
 * while Reinitialize applies project-type rules from Id and then UpdateVisibilityOfPanels applies
 * licence and restricted-access rules, so Id must be assigned before Reinitialize runs. Clicking a
 * group header collapses every other open group, so the menu acts like an accordion. Public
 * setters called by the presenter run their changes through Link.RunBlocking, and ReleaseResources
 * undoes the subscription to the RegistrationManager singleton.
 */
using FontMercury.Sharp;
using EvraRen.Domain.Repository;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Commands;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Panels;
using EvraRen.UI.Properties;
using EvraRen.Domain.Computation.Computers;
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace EvraRen.UI.Windows {

    /// <summary>
    /// Family binder for photogrammetry measurement windows. The IMainSceneView interface is in evraren so that all Family windows
    /// exefiles can us it.
    /// </summary>
    public abstract partial class SceneForm : Form, IMainSceneView {
        /// <summary>
        /// Left null in design mode, because the constructor returns before creating it.
        /// </summary>
        private readonly FormResizeDisabler _formResizeDisabler;

        /// <summary>
        /// Set only in Reinitialize; while false, UpdateExtensometerCalibrationStatus ignores every
        /// call.
        /// </summary>
        private bool _extensometerCalibrationApplicable;
        /// <summary>
        /// Written only by UpdateExtensometerCalibrationStatus and read by OnDragEnter; stays false
        /// until a valid calibration is reported.
        /// </summary>
        private bool _extensometerCalibrationValid;

        /// <summary>
        /// Not assigned in this class; ScenePresenter and OnDragDrop read Value, which creates the
        /// presenter on first use.
        /// </summary>
        protected Lazy<MainScenePresenter> Presenter;

        internal MainScenePresenter ScenePresenter => Presenter.Value;
        private ICursorManager _cursorManager;

        /// <summary>
        /// InitializeComponent must run first so that every field used below exists; the
        /// design-mode return keeps the designer from touching the licence singleton or the window
        /// layout engine.
        /// </summary>
        protected SceneForm() {
            InitializeComponent();
            if (this.IsInDesignMode()) {
                return;
            }

            _formResizeDisabler = new FormResizeDisabler(this);
            ResetMinScrollSize();

            WindowLayoutEngine.PlaceSceneWindow(this);
            SizeGripStyle = SizeGripStyle.Show;

            RegisterUiEvents();
            SetGuiBasedOnLicense(RegistrationManager.Instance.CurrentMapper);
            RegistrationManager.Instance.UiAccessChanged += RegistrationManager_UiAccessChanged;

            InitGroupMenu();
            _splitContainerMain.Panel2.AutoScroll = true;
        }

        #region Methods

        /// <summary>
        /// Pins the toggle button to the right edge of Panel1, one pixel less than its own height
        /// from the top, or at the top when the stereo setup group is disposed. Example: a 24×24
        /// button in an 800-wide Panel1 lands at (776, 23).
        /// </summary>
        private void SetShowSidePanelPosition()
        {
            int topCoordinates = 0;
            if (!_stereoSceneSetupGroup.IsDisposed)

            {
                topCoordinates = _showSidePanel.Size.Height - 1;
            }

            _showSidePanel.Location = new Point (_splitContainerMain.Panel1.Width - _showSidePanel.Width, topCoordinates);
        }
        private void InitGroupMenu()
        {
            // Every group header routes to the same handler, which finds the group through the
            // clicked checkbox's Parent.
            _stereoSceneSetupGroup.MainCheckBox.Click += groupClicked;
            _monoSceneSetupGroup.MainCheckBox.Click += groupClicked;
            _infraCameraGroup.MainCheckBox.Click += groupClicked;
            _liveCameraGroup.MainCheckBox.Click += groupClicked;
            _probesGroup.MainCheckBox.Click += groupClicked;
            _groupOperationsGroup.MainCheckBox.Click += groupClicked;
            _toolsGroup.MainCheckBox.Click += groupClicked;
            _parametersGroup.MainCheckBox.Click += groupClicked;

            _seekGroup.MainCheckBox.Click += groupClicked;
        }
        /// <summary>
        /// Groups are matched by Name, so the designer's distinct names are what keep the clicked
        /// group open. Example: with _toolsGroup open, clicking _probesGroup collapses _toolsGroup
        /// and leaves _probesGroup alone.
        /// </summary>
        private void HideGroupMenu(UserControl groupmenu)
        {
            if (!_stereoSceneSetupGroup.Collapsed && _stereoSceneSetupGroup.Name != groupmenu.Name)
            {
                _stereoSceneSetupGroup.Collapsed = true;
            }
            if (!_monoSceneSetupGroup.Collapsed && _monoSceneSetupGroup.Name != groupmenu.Name)
            {
                _monoSceneSetupGroup.Collapsed = true;
            }
            if (!_infraCameraGroup.Collapsed && _infraCameraGroup.Name != groupmenu.Name)
            {
                _infraCameraGroup.Collapsed = true;
            }
            if (!_liveCameraGroup.Collapsed && _liveCameraGroup.Name != groupmenu.Name)
            {
                _liveCameraGroup.Collapsed = true;
            }
            if (!_probesGroup.Collapsed && _probesGroup.Name != groupmenu.Name)
            {
                _probesGroup.Collapsed = true;
            }
            if (!_groupOperationsGroup.Collapsed && _groupOperationsGroup.Name != groupmenu.Name)
            {
                _groupOperationsGroup.Collapsed = true;
            }
            if (!_toolsGroup.Collapsed && _toolsGroup.Name != groupmenu.Name)
            {
                _toolsGroup.Collapsed = true;
            }
            if (!_parametersGroup.Collapsed && _parametersGroup.Name != groupmenu.Name)
            {
                _parametersGroup.Collapsed = true;
            }
            if (!_seekGroup.Collapsed && _seekGroup.Name != groupmenu.Name)
            {
                _seekGroup.Collapsed = true;
            }
        }
        /// <summary>
        /// Reads the group's state when the click is handled; an expanded group closes all the
        /// others so at most one stays open, while a collapsed one is simply kept collapsed.
        /// </summary>
        private void ShowGroupMenu(UserControl groupmenu)
        {
            if (!((CollapsibleGroupControl)groupmenu).Collapsed)
            {
                ((CollapsibleGroupControl)groupmenu).Collapsed = false;
                HideGroupMenu(groupmenu);
            }
            else
            {
                ((CollapsibleGroupControl)groupmenu).Collapsed = true;
            }
        }
        /// <summary>
        /// The sender must be an IconCheckBox whose Parent is a CollapsibleGroupControl, otherwise
        /// the casts here or in ShowGroupMenu throw.
        /// </summary>
        private void groupClicked(object sender, EventArgs e)
        {
            UserControl groupMenu = (UserControl)((IconCheckBox)sender).Parent;
            ShowGroupMenu(groupMenu);
        }
        #endregion

        #region Overrides

        protected override CreateParams CreateParams => base.CreateParams.WithoutCloseButton();

        public override string Text {
            get => base.Text;

            set {
                // With no Link assigned the new title is dropped; the getter reads the base value
                // directly.
                Link?.RunBlocking(() => base.Text = value);
            }
        }

        private void ResetMinScrollSize() {
            // Keeps Panel2's scroll area as tall as the whole split container; the width of 1 only
            // makes the size non-empty. Called again on every size change.
            _splitContainerMain.Panel2.AutoScrollMinSize = new Size(1, _splitContainerMain.Height);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            base.OnKeyDown(e);

            // Keys.F1 to Keys.F12 are consecutive enum values, so this range test catches all
            // twelve; KeyPreview is set in the designer, so the form sees them before the focused
            // child.
            if (e.KeyCode >= Keys.F1 && e.KeyCode <= Keys.F12) _probesAndMarkersPanel.FunctionKeyPressed(e.KeyCode);

            // Compares KeyData rather than KeyCode, so only plain F10 has its key press
            // suppressed; F10 with modifiers still passes through.
            if (e.KeyData == Keys.F10) e.SuppressKeyPress = true;
        }

        protected override void OnSizeChanged(EventArgs e) {
            base.OnSizeChanged(e);

            ResetMinScrollSize();
        }

        protected override void OnShown(EventArgs e) {
            base.OnShown(e);

            // fix to make screen refresh when main window is opened
            var content = _dockContainer.Documents.FirstOrDefault();
            // When no document is docked, FirstOrDefault yields null and nothing is activated.
            content?.Activate();
        }

        #endregion

        /// <summary>
        /// Runs once at construction with licence-only visibility; Reinitialize later narrows the
        /// extensometer status by project type.
        /// </summary>
        private void SetGuiBasedOnLicense(ILicenseMapper mapper) {
            Icon = mapper.SceneWindowIcon;
            _extensometerCalibrationStatus.Visible = mapper.GetFeatureBool(LicensedFeature.Extensometer);
        }

        private void UpdateVisibilityOfPanels() {
            // Layout is suspended so that all the visibility changes below cause a single
            // relayout.
            SuspendLayout();

            // Measurement licence gates the setup, probes, group operations and parameters groups;
            // tools and seek depend only on restricted access. Example: measurement licensed,
            // access restricted and HideSceneSceneSetup set hides both setup groups while probes
            // stay visible.
            var allowMeasurement = RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.Measurement);
            var uiAccessIsRestricted = RegistrationManager.Instance.IsUiAccessRestricted;

            // Reads Id, so this relies on Id having been assigned.
            _infraCameraGroup.Visible = Id.IsCameraOrSceneThermal;

            if (!_monoSceneSetupGroup.IsDisposed) {
                _monoSceneSetupGroup.Visible = allowMeasurement && (!uiAccessIsRestricted || !Settings.Default.SystemParameters.RestrictedAccessParameters.HideSceneSceneSetup);
            }

            if (!_stereoSceneSetupGroup.IsDisposed) {
                _stereoSceneSetupGroup.Visible = allowMeasurement && (!uiAccessIsRestricted || !Settings.Default.SystemParameters.RestrictedAccessParameters.HideSceneSceneSetup);
            }

            _probesGroup.Visible = allowMeasurement;
            _groupOperationsGroup.Visible = allowMeasurement && (!uiAccessIsRestricted || !Settings.Default.SystemParameters.RestrictedAccessParameters.HideSceneGroupOps);
            _toolsGroup.Visible = (!uiAccessIsRestricted || !Settings.Default.SystemParameters.RestrictedAccessParameters.HideSceneTools);
            _parametersGroup.Visible = allowMeasurement && (!uiAccessIsRestricted || !Settings.Default.SystemParameters.RestrictedAccessParameters.HideSceneParameters);
            _seekGroup.Visible = !uiAccessIsRestricted || !Settings.Default.SystemParameters.RestrictedAccessParameters.HideSceneSeek;

            ResumeLayout();
        }

        /// <summary>
        /// Fires from the RegistrationManager singleton; ReleaseResources removes this handler.
        /// </summary>
        private void RegistrationManager_UiAccessChanged(object sender, EventArgs e) {
            UpdateVisibilityOfPanels();
        }

        /// <summary>
        /// Register UI-events like Button.Click etc. if not registered in the Designer.cs
        /// </summary>
        private void RegisterUiEvents() {
            _cameraCalibrationStatus.Click += btnLoadProject_Click;
            // Toggles the side menu and swaps the caret icon so it points the way the next click
            // will move the panel.
            _showSidePanel.Click += (s, e) => Link.RunEventHandler(() => {
                _splitContainerMain.Panel2Collapsed = !_splitContainerMain.Panel2Collapsed;
                _showSidePanel.IconChar = (_splitContainerMain.Panel2Collapsed ? IconChar.SquareCaretLeft : IconChar.SquareCaretRight);
            });
            _splitContainerMain.MouseUp += SplitContainer_MouseUp;
            _splitContainerMain.MouseMove += SplitContainer_MouseMove;
            _splitContainerMain.SplitterMoved += (o, e) => { SetShowSidePanelPosition(); };
            _menuPanel.MouseWheel += _menuPanel_MouseWheel;
            Resize += sceneForm_Resize;
            _splitContainerMain.Panel2.SizeChanged += _splitContainerMain_Panel2_SizeChanged;
            _splitContainerMain.Panel2.Scroll += _splitContainerMain_Panel2_Scroll;
            // Runs after the form is first shown, so text measurement and button placement use the
            // final controls; colour settings are applied before the menu width is measured.
            Shown += (o, e) => {
                ColorSetupFactory.SetFormColorSettings(this);
                SetMinimumSizeForMenuPanel();
                SetShowSidePanelPosition();
            };
        }

        protected override void OnDragEnter(DragEventArgs drgevent) {
            base.OnDragEnter(drgevent);

            // Drops are accepted only for extensometer calibration projects or while no extensometer
            // calibration is valid, and never for a thermal camera of a thermal calibration project. A
            // measurement project with a valid
            // extensometer calibration refuses the drop; otherwise the effect is Copy only when
            // file-drop data is offered.
            if (Id.ProjectType == ProjectType.ExtensometerCalibration || !_extensometerCalibrationValid) {
                if (Id.ProjectType != ProjectType.ThermalCalibration || !Id.IsCameraOrSceneThermal) {
                    drgevent.Effect = drgevent.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
                }
            }
        }

        protected override void OnDragDrop(DragEventArgs drgevent) {
            base.OnDragDrop(drgevent);

            // Only the first dropped file is loaded; an empty array does nothing. Reaching
            // Presenter.Value here creates the presenter if it does not exist yet.
            var files = (string[])drgevent.Data.GetData(DataFormats.FileDrop, false);
            if (files.Length > 0) {
                Presenter.Value.LoadCalibration(files[0]);
            }
        }

        #region Button and Label click-events started by the Designer ...

        private void btnLoadProject_Click(object sender, EventArgs e) {
            // The command is registered only for the scope of the using block, within which
            // CommandController.Invoke runs.
            using (new CommandRegistrar(new LoadProjectCommand(this)))
                CommandController.Invoke(true);
        }

        #endregion

        #region SplitContainer-events

        /// <summary>
        /// Releasing the mouse always ends the manual splitter drag.
        /// </summary>
        private void SplitContainer_MouseUp(object sender, MouseEventArgs e) {
            ((SplitContainer)sender).IsSplitterFixed = false;
        }

        /// <summary>
        /// Moves the splitter to the cursor only while IsSplitterFixed is set and the left button
        /// is held; any other button clears the flag. Example: vertical orientation, width 1000, X
        /// 300 gives SplitterDistance 300, while X 0 or 1000 is ignored.
        /// </summary>
        private void SplitContainer_MouseMove(object sender, MouseEventArgs e) {
            if (((SplitContainer)sender).IsSplitterFixed) {
                if (e.Button.Equals(MouseButtons.Left)) {
                    if (((SplitContainer)sender).Orientation.Equals(Orientation.Vertical)) {
                        if (e.X > 0 && e.X < ((SplitContainer)sender).Width) {
                            ((SplitContainer)sender).SplitterDistance = e.X;
                            ((SplitContainer)sender).Refresh();
                        }
                    } else {
                        if (e.Y > 0 && e.Y < ((SplitContainer)sender).Height) {
                            ((SplitContainer)sender).SplitterDistance = e.Y;
                            ((SplitContainer)sender).Refresh();
                        }
                    }
                } else {
                    ((SplitContainer)sender).IsSplitterFixed = false;
                }
            }
        }

        #endregion

        #region IView Members

        /// <summary>
        /// Created on first access and then reused for the life of the form.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        #endregion

        /// <summary>
        /// Enabled states are set here and Visible states in UpdateVisibilityOfPanels; a group must
        /// pass both to be usable.
        /// </summary>
        public virtual void Reinitialize(IPresenterFactory factory) {
            var isThermalScene = Id.ProjectType == ProjectType.ThermalCalibration && Id.IsCameraOrSceneThermal;
            // The extensometer status applies only outside extensometer calibration projects, not to a
            // thermal camera of a thermal calibration project, and with the licence. This narrows the licence-only visibility set in
            // SetGuiBasedOnLicense.
            _extensometerCalibrationApplicable = Id.ProjectType != ProjectType.ExtensometerCalibration && !isThermalScene &&
                                                 RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.Extensometer);
            _extensometerCalibrationStatus.Visible = _extensometerCalibrationApplicable;

            // Probes and group operations are enabled only for measurement projects. A thermal camera
            // of a thermal calibration project also disables setup, tools and parameters and hides the status strip.
            _probesGroup.Enabled = _groupOperationsGroup.Enabled = Id.ProjectType == ProjectType.Measurement;
            // Disabled groups stay visible, while the status strip is hidden outright for the
            // thermal scene.
            _monoSceneSetupGroup.Enabled = _stereoSceneSetupGroup.Enabled = _toolsGroup.Enabled = _parametersGroup.Enabled = _statusStrip.Visible = !isThermalScene;
            UpdateVisibilityOfPanels();
        }

        /// <summary>
        /// Stores the window position for reuse and deregisters some events not released by this class.
        /// </summary>
        public void ReleaseResources() {
            // Hands the current location to WindowLayoutEngine so a later scene window can be
            // placed there.
            WindowLayoutEngine.ReuseSceneWindowPosition(Location);

            // Without this the singleton's event would keep referencing this form after it is
            // released.
            RegistrationManager.Instance.UiAccessChanged -= RegistrationManager_UiAccessChanged;
        }

        /// <summary>
        /// Exposed as object so that the view interface carries no docking-library type.
        /// </summary>
        public object DockContainer => _dockContainer;

        public void SetCameraPanelAvailable(bool value) {
            Link?.RunBlocking(() => {
                // The camera group is collapsed on every call, whether it is being enabled or
                // disabled.
                _liveCameraGroup.Collapsed = true;
                _liveCameraGroup.Enabled = value;
            });
        }

        public void SetSeekPanelAvailable(bool value) {
            Link?.RunBlocking(() => {
                // Unlike the camera group, seek collapses only when being disabled, so an open
                // seek group stays open when enabled again.
                _seekGroup.Enabled = value;
                if (!value) _seekGroup.Collapsed = true;
            });
        }

        public void SetReferenceDataEntryEnabled(bool value) {
            Link?.RunBlocking(() => {
                // Turning off AllowDrop also stops calibration files from being dropped onto the
                // form; the setup panels are skipped when disposed.
                AllowDrop = value;
                if (!_monoSceneSetupPanel.IsDisposed) _monoSceneSetupPanel.Enabled = value;
                if (!_stereoSceneSetupPanel.IsDisposed) _stereoSceneSetupPanel.Enabled = value;
                _probesAndMarkersPanel.Enabled = value;
                _groupOperationsPanel.Enabled = value;
            });
        }

        public void SetResizeEnabledIncludingDockWindow(bool value) {
            Link?.RunBlocking(() => {
                // Form and dock container are switched together so neither can be resized on its
                // own.
                _formResizeDisabler.SetResizeEnabled(value);
                _dockContainer.SetResizeEnabled(value);
            });
        }

        public void UpdateExtensometerCalibrationStatus(bool calibrationValid, MeasurementCalibrationAxis calibrationAxis) {
            // Checked outside RunBlocking; before Reinitialize this flag is false, so status
            // updates are discarded and drops stay permitted.
            if (!_extensometerCalibrationApplicable) return;

            Link?.RunBlocking(() => {
                _extensometerCalibrationValid = calibrationValid;
                // Green with the axis in the text means a valid calibration; otherwise the default
                // window colour and a not-available text are shown.
                _extensometerCalibrationStatus.BackColor = calibrationValid ? Color.DarkSeaGreen : SystemColors.Window;
                _extensometerCalibrationStatus.Text = calibrationValid
                    ? string.Format(UiStrings.extensometerCalibrationIsActive, calibrationAxis)
                    : UiStrings.extensometerCalibrationNotAvailable;
            });
        }

        public void SetInfraCameraPanelEnabled(bool enabled) {
            Link?.RunBlocking(() => {
                _infraCameraGroup.Enabled = enabled;
                // Collapsed on every call, so enabling the group never leaves it open.
                _infraCameraGroup.Collapsed = true;
            });
        }

        private void SetMinimumSizeForMenuPanel()
        {
            Size biggestNeededSize = new Size(0, 0);

            SizeF size;
            // Every control in _menuPanel must be a CollapsibleGroupControl, or this loop throws
            // InvalidCastException.
            foreach (CollapsibleGroupControl x in _menuPanel.Controls)
            {
                size = TextRenderer.MeasureText(x.MainCheckBox.RealText, x.MainCheckBox.Font);

                //2,5 is the magic multiplier to calculate the needed width in accordance with the image size 
                size.Width = size.Width + (2.5f * x.ImageSize);

                // Only the widest group's width is used. Example: a 90-pixel title with ImageSize
                // 24 needs 90 + 2.5 × 24 = 150 pixels.
                if (size.Width > biggestNeededSize.Width)
                    biggestNeededSize = new Size((int)size.Width, x.Size.Height);

            }
            // Changing Panel2MinSize can move the splitter, so its distance is saved and restored
            // around the change.
            int position = _splitContainerMain.SplitterDistance;
            _splitContainerMain.Panel2MinSize = biggestNeededSize.Width;
            _splitContainerMain.SplitterDistance = position;
     
        }

        /// <summary>
        /// Repaints the menu and each group; called on mouse wheel, side-panel scroll and form
        /// resize so the groups are redrawn after scrolling.
        /// </summary>
        private void RefreshPanels() {
            _menuPanel.Refresh();
            _seekGroup.Refresh();
            _parametersGroup.Refresh();
            _groupOperationsGroup.Refresh();
            _probesGroup.Refresh();
            _stereoSceneSetupGroup.Refresh();
            _monoSceneSetupGroup.Refresh();
            _liveCameraGroup.Refresh();
            _infraCameraGroup.Refresh();
            _toolsGroup.Refresh();
        }


        private void _splitContainerMain_Panel2_SizeChanged(object sender, EventArgs e)
        {
        }

        private void _menuPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            RefreshPanels();
        }

        /// <summary>
        /// The toggle button is repositioned first because Panel1's width follows the form size.
        /// </summary>
        private void sceneForm_Resize(object sender, EventArgs e)
        {
            SetShowSidePanelPosition();
            RefreshPanels();
        }

        private void _splitContainerMain_Panel2_Scroll(object sender, ScrollEventArgs e)
        {
            RefreshPanels();
        }
    }
}
