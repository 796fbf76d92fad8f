/*
 * Acts as the view for a testing-machine presenter. Button clicks, toggles and mouse-wheel events
 * go to the presenter, mostly wrapped in Link.RunEventHandler, and the presenter calls back
 * through public methods that update controls via Link.RunBlocking. The presenter is built lazily
 * from the factory passed to Reinitialize, so that call must come before any handler reaches it.
 * While free run is checked, EnableUiControls keeps the other controls disabled and
 * TestingMachineAutoStart reports false.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Testers;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Dialogs;
using EvraRen.UI.Properties;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.UI.Panels.TestControl
{
    public class TestingMachineControlPanel : UserControl, ITestingMachineControlPanelView
    {
        /// <summary>
        /// Null until Reinitialize runs; the Lazy wrapper creates the presenter on the first access
        /// to Value.
        /// </summary>
        private Lazy<TestingMachineControlPanelPresenter> _presenter;
        private ICursorManager _cursorManager;
        private IContainer components;
        private IconButton _moveUp;
        private IconButton _stop;
        private IconButton _moveDown;
        private ToolTip toolTip1;
        private IconButton _settings;
        private IconCheckBox _moveByMouseWheel;
        private IconButton _preload;
        private Label _activeProcedureLbl;
        private ContextMenuStrip contextMenuStrip1;
        private ToolStripMenuItem automaticStartToolStripMenuItem;
        private ToolStripMenuItem manualStartToolStripMenuItem;
        private IconCheckBox _freeRun;
        private IconCheckBox _autoRun;
        private IconCheckBox _motorOnOff;
        private AdjustableComboBox _activeProcedure;

        public TestingMachineControlPanel()
        {
            InitializeComponent();
            // The designer never supplies a presenter or Link, so no handlers are wired there.
            if (FormExtensions.IsInDesignMode()) return;
            RegisterUiEvents();
        }

        private void RegisterUiEvents()
        {
            // Checked means the motor is on, so the text offers "off" and the color is coral,
            // matching the designer defaults; the presenter is told before the label changes.
            this._motorOnOff.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                _presenter.Value.SetMotorState(_motorOnOff.Checked);
                _motorOnOff.Text = _motorOnOff.Checked ?
                        UiStrings.testingMachineMotorOff : UiStrings.testingMachineMotorOn;
                _motorOnOff.BackColor = _motorOnOff.Checked ? System.Drawing.Color.LightCoral : System.Drawing.Color.SkyBlue;
            });
            this._stop.Click += Stop_Click;
            this._moveUp.Click += MoveUpOrDown;
            this._moveDown.Click += MoveUpOrDown;
            this._settings.Click += Settings_Click;
            this._preload.Click += Preload_Click;
            this._activeProcedure.SelectedValueChanged += ActiveProcedure_SelectedValueChanged;
            // Checking starts free run and relabels the toggle as stop; unchecking restores the
            // label and stops the run.
            this._freeRun.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
            {
                if (_freeRun.Checked)
                {
                    _freeRun.Text = Base.Properties.UIBaseResources.stop;
                    _presenter.Value.StartFreeRun();
                    // Re-enabled after StartFreeRun so the toggle stays usable to end the run.
                    _freeRun.Enabled = true;
                }
                else
                {
                    _freeRun.Text = UiStrings.freeRun;
                    _presenter.Value.StopFreeRun();
                }
            });
            this.MouseWheel += TestingMachineControlPanel_MouseWheel;
        }

        /// <summary>
        /// Created once, on first access.
        /// </summary>
        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        bool IView.Enabled
        {
            get => this.Enabled;
            set => this.Enabled = value;
        }

        public void Reinitialize(IPresenterFactory factory)
        {
            // Each call replaces the lazy wrapper, so a fresh presenter is built on its next use.
            _presenter = factory.CreatePresenter<TestingMachineControlPanelPresenter>();
        }

        public void ReleaseResources()
        {
        }

        /// <summary>
        /// Replacing DataSource can raise SelectedValueChanged, which pushes the new selection to
        /// the presenter before the active procedure is reselected.
        /// </summary>
        public void UpdateProcedureListInUi(IReadOnlyList<TestingProcedure> procedures, TestingProcedure activeProcedure)
        {
            _activeProcedure.DataSource = procedures;
            _activeProcedure.SelectedItem = activeProcedure;
        }

        public void TestFinished()
        {
            // With no Link set nothing runs; unchecking raises CheckedChanged, so the free-run
            // handler also calls StopFreeRun.
            Link?.RunBlocking(() =>
            {
                _freeRun.Text = UiStrings.freeRun;
                _freeRun.Checked = false;
            });
        }

        public void EnableUiControls(bool enabled)
        {
            // A running free run forces every control off whatever the caller asked.
            enabled = enabled && !_freeRun.Checked;
            Link?.RunBlocking(() =>
            {
                _moveUp.Enabled = enabled;
                _moveDown.Enabled = enabled;
                _stop.Enabled = enabled;
                _preload.Enabled = enabled;
                _moveByMouseWheel.Enabled = enabled;
                _settings.Enabled = enabled;
                _activeProcedure.Enabled = enabled;
                _autoRun.Enabled = enabled;
                // The free-run toggle stays on if controls are on, auto-run is off, or a run is
                // active; for example enabled=true with free run checked gives false for the rest
                // but true here.
                _freeRun.Enabled = enabled || !_autoRun.Checked || _freeRun.Checked;
                _motorOnOff.Enabled = enabled;
            });
        }

        public void EnableSettings()
        {
            Link?.RunBlocking(() =>
            {
                _settings.Enabled = true;
            });
        }

        /// <summary>
        /// True only with auto-run checked and no free run active.
        /// </summary>
        public bool TestingMachineAutoStart => _autoRun.Checked && !_freeRun.Checked;

        #region control methods
        private void MoveUpOrDown(object sender, EventArgs e)
        {
            Link.RunEventHandler(() =>
            {
                var moveUp = sender == this._moveUp;
                // Only Ctrl alone selects the non-digital mode; Ctrl+Shift still counts as
                // digital.
                var digital = ModifierKeys != Keys.Control;
                _presenter.Value.MoveCrossHead(moveUp, digital);
            });
        }

        private void Stop_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(_presenter.Value.HaltTheMachine);
        }

        private void Preload_Click(object sender, EventArgs e)
        {
            Link.RunEventHandler(_presenter.Value.Preload);
        }

        private void Settings_Click(object sender, EventArgs e)
        {
            // Without a tensoamp the procedure editor opens and the list is refreshed whatever the
            // dialog returns; with one, channel settings are applied only on OK.
            if (!_presenter.Value.TensoampConnected)
            {
                using (var dlg = new TestingProceduresDialog(_presenter.Value.ProcedureManager, _presenter.Value.AppFilePaths))
                {
                    dlg.ShowDialog();
                }
                UpdateProcedureListInUi(_presenter.Value.ProcedureManager.Presets,
                _presenter.Value.ProcedureManager.ActiveProcedure);
            }
            else
            {
                using (var dlg = new TensoampSettingsDialog(SettingsLocator.Instance.GetSettings<SystemSettings>().HiddenSystemInfo.TensoampChannelConfigs))
                {
                    if (dlg.ShowDialog() == DialogResult.OK)
                    {
                        var channels = dlg.GetChannelConfigurations();
                        _presenter.Value.ConfigureTensoampChannels(channels);
                    }
                }
            }
        }
        private void TestingMachineControlPanel_MouseWheel(object sender, MouseEventArgs e)
        {
            // The wheel moves the crosshead only while the mouse wheel toggle is checked and enabled.
            if (!_moveByMouseWheel.Checked || !_moveByMouseWheel.Enabled) return;
            var digital = ModifierKeys != Keys.Control;
            // A positive delta moves up; each wheel event is one step whatever its size.
            var moveUp = e.Delta > 0;
            _presenter.Value.StepCrossHead(moveUp, digital);
        }
        private void ActiveProcedure_SelectedValueChanged(object sender, EventArgs e)
        {
            // SelectedItem is null when the list is empty, and then there is nothing to select.
            var procedure = (TestingProcedure)_activeProcedure.SelectedItem;
            if (procedure == null) return;
            // The manager's active procedure is set before the presenter receives its name.
            _presenter.Value.ProcedureManager.ActiveProcedure = procedure;
            _presenter.Value.SetActiveProcedureName(procedure.Name);
        }
        #endregion  

        /// <summary>
        /// components owns the tooltip and context menu, so disposing it releases both.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Lays the controls out in a two-column table; the procedure combo, its label and the
        /// motor toggle span both columns. Auto-run and motor start checked, and every control
        /// carries the same Tag.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            TableLayoutPanel tableLayoutPanel1;
            ComponentResourceManager resources = new ComponentResourceManager(typeof(TestingMachineControlPanel));
            this._activeProcedure = new AdjustableComboBox();
            this._moveUp = new IconButton();
            this._stop = new IconButton();
            this._moveDown = new IconButton();
            this._settings = new IconButton();
            this._preload = new IconButton();
            this._moveByMouseWheel = new IconCheckBox();
            this._activeProcedureLbl = new Label();
            this._autoRun = new IconCheckBox();
            this._freeRun = new IconCheckBox();
            this._motorOnOff = new IconCheckBox();
            this.toolTip1 = new ToolTip(this.components);
            this.contextMenuStrip1 = new ContextMenuStrip(this.components);
            this.automaticStartToolStripMenuItem = new ToolStripMenuItem();
            this.manualStartToolStripMenuItem = new ToolStripMenuItem();
            tableLayoutPanel1 = new TableLayoutPanel();
            tableLayoutPanel1.SuspendLayout();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(this._activeProcedure, 0, 5);
            tableLayoutPanel1.Controls.Add(this._moveUp, 0, 0);
            tableLayoutPanel1.Controls.Add(this._stop, 0, 1);
            tableLayoutPanel1.Controls.Add(this._moveDown, 0, 2);
            tableLayoutPanel1.Controls.Add(this._settings, 1, 2);
            tableLayoutPanel1.Controls.Add(this._preload, 1, 0);
            tableLayoutPanel1.Controls.Add(this._moveByMouseWheel, 1, 1);
            tableLayoutPanel1.Controls.Add(this._activeProcedureLbl, 0, 4);
            tableLayoutPanel1.Controls.Add(this._autoRun, 0, 6);
            tableLayoutPanel1.Controls.Add(this._freeRun, 1, 6);
            tableLayoutPanel1.Controls.Add(this._motorOnOff, 0, 3);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _activeProcedure
            // 
            this._activeProcedure.BorderColor = Color.Empty;
            tableLayoutPanel1.SetColumnSpan(this._activeProcedure, 2);
            resources.ApplyResources(this._activeProcedure, "_activeProcedure");
            this._activeProcedure.DropDownStyle = ComboBoxStyle.DropDownList;
            this._activeProcedure.FormattingEnabled = true;
            this._activeProcedure.IgnoreMouseWheelWhenNotFocused = false;
            this._activeProcedure.Name = "_activeProcedure";
            // 
            // _moveUp
            // 
            this._moveUp.BackColor = Color.FromArgb(192, 192, 255);
            resources.ApplyResources(this._moveUp, "_moveUp");
            this._moveUp.IconChar = (IconChar)59839;
            this._moveUp.IconColor = Color.Black;
            this._moveUp.IconFont = IconFont.Auto;
            this._moveUp.IconSize = 20;
            this._moveUp.Name = "_moveUp";
            this._moveUp.Tag = "TestingMachineButton";
            this.toolTip1.SetToolTip(this._moveUp, resources.GetString("_moveUp.ToolTip"));
            this._moveUp.UseVisualStyleBackColor = false;
            // 
            // _stop
            // 
            this._stop.BackColor = Color.FromArgb(255, 128, 128);
            resources.ApplyResources(this._stop, "_stop");
            this._stop.IconChar = (IconChar)59678;
            this._stop.IconColor = Color.Black;
            this._stop.IconFont = IconFont.Auto;
            this._stop.IconSize = 20;
            this._stop.Name = "_stop";
            this._stop.Tag = "TestingMachineButton";
            this.toolTip1.SetToolTip(this._stop, resources.GetString("_stop.ToolTip"));
            this._stop.UseVisualStyleBackColor = false;
            // 
            // _moveDown
            // 
            this._moveDown.BackColor = Color.FromArgb(192, 192, 255);
            resources.ApplyResources(this._moveDown, "_moveDown");
            this._moveDown.IconChar = (IconChar)59719;
            this._moveDown.IconColor = Color.Black;
            this._moveDown.IconFont = IconFont.Auto;
            this._moveDown.IconSize = 20;
            this._moveDown.Name = "_moveDown";
            this._moveDown.Tag = "TestingMachineButton";
            this.toolTip1.SetToolTip(this._moveDown, resources.GetString("_moveDown.ToolTip"));
            this._moveDown.UseVisualStyleBackColor = false;
            // 
            // _settings
            // 
            resources.ApplyResources(this._settings, "_settings");
            this._settings.IconChar = (IconChar)59816;
            this._settings.IconColor = Color.Black;
            this._settings.IconFont = IconFont.Auto;
            this._settings.IconSize = 20;
            this._settings.Name = "_settings";
            this._settings.Tag = "TestingMachineButton";
            this.toolTip1.SetToolTip(this._settings, resources.GetString("_settings.ToolTip"));
            this._settings.UseVisualStyleBackColor = true;
            // 
            // _preload
            // 
            resources.ApplyResources(this._preload, "_preload");
            this._preload.IconChar = (IconChar)59798;
            this._preload.IconColor = Color.Black;
            this._preload.IconFont = IconFont.Auto;
            this._preload.IconSize = 20;
            this._preload.Name = "_preload";
            this._preload.Tag = "TestingMachineButton";
            this.toolTip1.SetToolTip(this._preload, resources.GetString("_preload.ToolTip"));
            this._preload.UseVisualStyleBackColor = true;
            // 
            // _moveByMouseWheel
            // 
            resources.ApplyResources(this._moveByMouseWheel, "_moveByMouseWheel");
            this._moveByMouseWheel.DisabledTextColor = Color.YellowGreen;
            this._moveByMouseWheel.IconChar = (IconChar)59842;
            this._moveByMouseWheel.IconColor = Color.Black;
            this._moveByMouseWheel.IconFont = IconFont.Auto;
            this._moveByMouseWheel.IconSize = 20;
            this._moveByMouseWheel.Name = "_moveByMouseWheel";
            this._moveByMouseWheel.Tag = "TestingMachineButton";
            this.toolTip1.SetToolTip(this._moveByMouseWheel, resources.GetString("_moveByMouseWheel.ToolTip"));
            this._moveByMouseWheel.UseVisualStyleBackColor = true;
            // 
            // _activeProcedureLbl
            // 
            resources.ApplyResources(this._activeProcedureLbl, "_activeProcedureLbl");
            tableLayoutPanel1.SetColumnSpan(this._activeProcedureLbl, 2);
            this._activeProcedureLbl.Name = "_activeProcedureLbl";
            // 
            // _autoRun
            // 
            resources.ApplyResources(this._autoRun, "_autoRun");
            this._autoRun.Checked = true;
            this._autoRun.CheckState = CheckState.Checked;
            this._autoRun.DisabledTextColor = Color.YellowGreen;
            this._autoRun.IconChar = IconChar.None;
            this._autoRun.IconColor = Color.Black;
            this._autoRun.IconFont = IconFont.Auto;
            this._autoRun.Name = "_autoRun";
            this._autoRun.Tag = "TestingMachineButton";
            this.toolTip1.SetToolTip(this._autoRun, resources.GetString("_autoRun.ToolTip"));
            this._autoRun.UseVisualStyleBackColor = true;
            // 
            // _freeRun
            // 
            resources.ApplyResources(this._freeRun, "_freeRun");
            this._freeRun.DisabledTextColor = Color.YellowGreen;
            this._freeRun.IconChar = IconChar.None;
            this._freeRun.IconColor = Color.Black;
            this._freeRun.IconFont = IconFont.Auto;
            this._freeRun.Name = "_freeRun";
            this._freeRun.Tag = "TestingMachineButton";
            this.toolTip1.SetToolTip(this._freeRun, resources.GetString("_freeRun.ToolTip"));
            this._freeRun.UseVisualStyleBackColor = true;
            // 
            // _motorOnOff
            // 
            resources.ApplyResources(this._motorOnOff, "_motorOnOff");
            this._motorOnOff.BackColor = Color.LightCoral;
            this._motorOnOff.Checked = true;
            this._motorOnOff.CheckState = CheckState.Checked;
            tableLayoutPanel1.SetColumnSpan(this._motorOnOff, 2);
            this._motorOnOff.DisabledTextColor = Color.YellowGreen;
            this._motorOnOff.IconChar = IconChar.None;
            this._motorOnOff.IconColor = Color.Black;
            this._motorOnOff.IconFont = IconFont.Auto;
            this._motorOnOff.Name = "_motorOnOff";
            this._motorOnOff.Tag = "TestingMachineButton";
            this._motorOnOff.UseVisualStyleBackColor = false;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new ToolStripItem[] {
            this.automaticStartToolStripMenuItem,
            this.manualStartToolStripMenuItem});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            resources.ApplyResources(this.contextMenuStrip1, "contextMenuStrip1");
            // 
            // automaticStartToolStripMenuItem
            // 
            this.automaticStartToolStripMenuItem.Name = "automaticStartToolStripMenuItem";
            resources.ApplyResources(this.automaticStartToolStripMenuItem, "automaticStartToolStripMenuItem");
            // 
            // manualStartToolStripMenuItem
            // 
            this.manualStartToolStripMenuItem.Name = "manualStartToolStripMenuItem";
            resources.ApplyResources(this.manualStartToolStripMenuItem, "manualStartToolStripMenuItem");
            // 
            // TestingMachineControlPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(tableLayoutPanel1);
            this.Name = "TestingMachineControlPanel";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
