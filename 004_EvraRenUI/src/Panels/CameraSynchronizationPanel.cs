/*
 * A panel for turning camera synchronization on or off, picking a sync mode and a master camera,
 * and starting a high-speed capture tool, passing each choice to a CameraSynchronizationPresenter.
 * The presenter drives the view through methods that run their UI changes via Link.RunBlocking,
 * and user events reach the presenter through Link.RunEventHandler.
 * PopulateMasterCameraIdsAndSyncFeatures fills both combo boxes, CameraSyncParameters reads and
 * restores the selections, and EnableUiControls locks mode and master while sync is checked.
 * Reinitialize must run before any user event, since the handlers read _presenter.Value.
 */
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FontMercury.Sharp;
using FontMercury.Sharp.WinForms;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.Utilities;
using System;

namespace EvraRen.UI.Panels
{
public class CameraSynchronizationPanel : UserControl, ICameraSynchronizationView
{
    #region ======== - Fields - ========

    private const string MasterCameraNameFormat = "{0} [{1}]"; // e.g. "Photron FASTCAM Mini AX [3]"

    /// <summary>
    /// Set by Reinitialize; the presenter is built on the first access to Value.
    /// </summary>
    private Lazy<CameraSynchronizationPresenter> _presenter;

    private ICursorManager _cursorManager;

    #endregion ////////////////////////////////////

    #region ======== - Constructor and initialization - ========

    public CameraSynchronizationPanel()
    {
        InitializeComponent();

        if (this.IsInDesignMode())
        {
            return;
        }

        RegisterUiEvents();
        ColorSetupFactory.SetControlColorSettings(this);
    }

    private void RegisterUiEvents()
    {
        // When the presenter returns false, the checkbox is flipped back to its previous state.
        _cameraSync.CheckedChanged += (s, e) => Link.RunEventHandler(() =>
        {
            if (!_presenter.Value.SetCameraSync(_cameraSync.Checked, CameraSyncParameters))
            {
                // Restore UI value if user decided not to change it.
                Link?.RunBlocking(() => _cameraSync.Checked = !_cameraSync.Checked);
            }
        });

        // A change of mode decides again whether the master combo box may be used.
        _syncModeCmb.SelectedIndexChanged += (s, e) => Link.RunEventHandler(EnableUiControls);

        _captureToolBtn.Click += (s, e) => Link.RunEventHandler(_presenter.Value.RunHighSpeedCaptureTool);
    }

    #endregion ////////////////////////////////////

    #region ======== - Interface IPanelView implementation - ========

    public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));
    public WindowId Id { get; set; }
    public IUserInterfaceLink Link { get; set; }
    public bool VetoWindowClose { get; set; }

    public void Reinitialize(IPresenterFactory factory)
    {
        // Unlike the calibration panel, this always asks the factory for a new presenter.
        _presenter = factory.CreatePresenter<CameraSynchronizationPresenter>();
    }

    public void ReleaseResources() { }

    #endregion ////////////////////////////////////

    #region ======== ICameraSynchronizationView implementation - ========

    public CameraSyncParameters CameraSyncParameters
    {
        get
        {
            // No master selected yields an empty id, and no mode selected yields
            // CameraSyncMode.None.
            var masterCameraId = string.Empty;
            if (_masterCameraCmb.SelectedItem is ComboBoxItemWithTag selectedMasterCamera)
            {
                masterCameraId = (string)selectedMasterCamera.Tag;
            }

            return new CameraSyncParameters
            {
                MasterCameraId = masterCameraId,
                Mode = (CameraSyncMode)(_syncModeCmb.SelectedItem ?? CameraSyncMode.None)
            };
        }
        set
        {
            // Finds the master by comparing each item's tag with the id. If there is no match, the
            // first item is chosen; if the list is empty, the selection is left as it is.
            Link?.RunBlocking(() =>
            {
                var foundMaster = false;
                foreach (ComboBoxItemWithTag item in _masterCameraCmb.Items)
                {
                    if ((string)item.Tag == value.MasterCameraId)
                    {
                        _masterCameraCmb.SelectedItem = item;
                        foundMaster = true;
                        break;
                    }
                }

                if (!foundMaster && _masterCameraCmb.Items.Count > 0)
                {
                    _masterCameraCmb.SelectedIndex = 0;
                }

                _syncModeCmb.SelectedItem = value.Mode;
            });
        }
    }

    /// <summary>
    /// Changing Checked here raises CheckedChanged, so the handler in RegisterUiEvents also runs
    /// and calls the presenter.
    /// </summary>
    public void SetCameraSyncChecked(bool value)
    {
        Link?.RunBlocking(() =>
        {
            _cameraSync.Checked = value;
            EnableUiControls();
        });
    }

    /// <summary>
    /// The mode list gets one entry per flag from EnumerateFlags, and the first one is selected.
    /// The master list is cleared and rebuilt with no item selected, so MasterCameraId stays empty
    /// until the setter or the user picks one.
    /// </summary>
    public void PopulateMasterCameraIdsAndSyncFeatures(DeviceCameraInfo[] masterCameraInfos, CameraSyncMode syncModes)
    {
        Link?.RunBlocking(() =>
        {
            _syncModeCmb.DataSource = syncModes.EnumerateFlags(true).ToArray();
            if (_syncModeCmb.Items.Count > 0)
            {
                _syncModeCmb.SelectedIndex = 0; // If at least one mode must be selected at any time, select the first one.
            }

            _masterCameraCmb.Items.Clear();
            foreach (var info in masterCameraInfos)
            {
                string displayItem = string.Format(MasterCameraNameFormat, info.CameraName, info.CameraId);
                _masterCameraCmb.Items.Add(new ComboBoxItemWithTag(displayItem, info.CameraId));
            }

            // Called after all items are added.
            _masterCameraCmb.UpdateDropDownWidth();
            EnableUiControls();
        });
    }

    /// <summary>
    /// Enables or disables the whole synchronization group, checkbox included.
    /// </summary>
    public void CameraSyncEnabled(bool enabled)
    {
        Link?.RunBlocking(() => _synchronizationGroupBox.Enabled = enabled);
    }

    public void HighSpeedEnabled(bool enabled)
    {
        Link?.RunBlocking(() => _highSpeedGroupBox.Enabled = enabled);
    }

    /// <summary>
    /// While sync is on, mode and master are locked. The master choice applies only to
    /// master/slave sync (MasterSlave).
    /// </summary>
    private void EnableUiControls()
    {
        _syncModeCmb.Enabled = !_cameraSync.Checked;
        // Example: with sync unchecked and mode MasterSlave, both combo boxes are enabled; with
        // mode None, only the mode combo box is.
        _masterCameraCmb.Enabled = !_cameraSync.Checked
                                   && _syncModeCmb.SelectedItem != null
                                   && (CameraSyncMode)_syncModeCmb.SelectedItem == CameraSyncMode.MasterSlave;
    }

    #endregion ////////////////////////////////////

    #region ======== - IView implementation - ========
    /// <summary>
    /// Explicit interface member that forwards to the control's own Enabled.
    /// </summary>
    bool IView.Enabled { get => Enabled; set => Enabled = value; }
    #endregion ////////////////////////////////////

    #region ======== - Designer - ========

    private System.ComponentModel.IContainer components;
    private IconStandardCheckBox _cameraSync;
    private TableLayoutPanel tableLayoutPanel1;
    private GroupBox _synchronizationGroupBox;
    private TableLayoutPanel tableLayoutPanel2;
    private GroupBox _highSpeedGroupBox;
    private TableLayoutPanel tableLayoutPanel3;
    private IconButton _captureToolBtn;
    private Label _syncModeLbl;
    private AdjustableComboBox _syncModeCmb;
    private Label _masterCameraLbl;
    private AdjustableComboBox _masterCameraCmb;

    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Inside the sync group, the checkbox sits in row 0, the mode label and combo box in rows 1
    /// and 2, and the master label and combo box in rows 3 and 4. The high-speed group holds the
    /// capture button. Most sizes and texts come from the resource file.
    /// </summary>
    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraSynchronizationPanel));
        this._cameraSync = new IconStandardCheckBox();
        this.tableLayoutPanel1 = new TableLayoutPanel();
        this._synchronizationGroupBox = new GroupBox();
        this.tableLayoutPanel2 = new TableLayoutPanel();
        this._masterCameraCmb = new AdjustableComboBox();
        this._syncModeCmb = new AdjustableComboBox();
        this._syncModeLbl = new Label();
        this._masterCameraLbl = new Label();
        this._highSpeedGroupBox = new GroupBox();
        this.tableLayoutPanel3 = new TableLayoutPanel();
        this._captureToolBtn = new IconButton();
        this.tableLayoutPanel1.SuspendLayout();
        this._synchronizationGroupBox.SuspendLayout();
        this.tableLayoutPanel2.SuspendLayout();
        this._highSpeedGroupBox.SuspendLayout();
        this.tableLayoutPanel3.SuspendLayout();
        this.SuspendLayout();
        // 
        // _cameraSync
        // 
        resources.ApplyResources(this._cameraSync, "_cameraSync");
        this._cameraSync.IconChar = (IconChar)59859;
        this._cameraSync.IconColor = Color.Black;
        this._cameraSync.IconFont = IconFont.Auto;
        this._cameraSync.IconSize = 20;
        this._cameraSync.Name = "_cameraSync";
        this._cameraSync.UseVisualStyleBackColor = true;
        // 
        // tableLayoutPanel1
        // 
        resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
        this.tableLayoutPanel1.Controls.Add(this._synchronizationGroupBox, 0, 0);
        this.tableLayoutPanel1.Controls.Add(this._highSpeedGroupBox, 0, 1);
        this.tableLayoutPanel1.Name = "tableLayoutPanel1";
        // 
        // _synchronizationGroupBox
        // 
        resources.ApplyResources(this._synchronizationGroupBox, "_synchronizationGroupBox");
        this._synchronizationGroupBox.Controls.Add(this.tableLayoutPanel2);
        this._synchronizationGroupBox.Name = "_synchronizationGroupBox";
        this._synchronizationGroupBox.TabStop = false;
        // 
        // tableLayoutPanel2
        // 
        resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
        this.tableLayoutPanel2.Controls.Add(this._masterCameraCmb, 0, 4);
        this.tableLayoutPanel2.Controls.Add(this._syncModeCmb, 0, 2);
        this.tableLayoutPanel2.Controls.Add(this._cameraSync, 0, 0);
        this.tableLayoutPanel2.Controls.Add(this._syncModeLbl, 0, 1);
        this.tableLayoutPanel2.Controls.Add(this._masterCameraLbl, 0, 3);
        this.tableLayoutPanel2.Name = "tableLayoutPanel2";
        // 
        // _masterCameraCmb
        // 
        this._masterCameraCmb.BorderColor = Color.Empty;
        resources.ApplyResources(this._masterCameraCmb, "_masterCameraCmb");
        this._masterCameraCmb.DropDownStyle = ComboBoxStyle.DropDownList;
        this._masterCameraCmb.FormattingEnabled = true;
        this._masterCameraCmb.IgnoreMouseWheelWhenNotFocused = false;
        this._masterCameraCmb.Name = "_masterCameraCmb";
        // 
        // _syncModeCmb
        // 
        this._syncModeCmb.BorderColor = Color.Empty;
        resources.ApplyResources(this._syncModeCmb, "_syncModeCmb");
        this._syncModeCmb.DropDownStyle = ComboBoxStyle.DropDownList;
        this._syncModeCmb.FormattingEnabled = true;
        this._syncModeCmb.IgnoreMouseWheelWhenNotFocused = false;
        this._syncModeCmb.Name = "_syncModeCmb";
        // 
        // _syncModeLbl
        // 
        resources.ApplyResources(this._syncModeLbl, "_syncModeLbl");
        this._syncModeLbl.Name = "_syncModeLbl";
        // 
        // _masterCameraLbl
        // 
        resources.ApplyResources(this._masterCameraLbl, "_masterCameraLbl");
        this._masterCameraLbl.Name = "_masterCameraLbl";
        // 
        // _highSpeedGroupBox
        // 
        resources.ApplyResources(this._highSpeedGroupBox, "_highSpeedGroupBox");
        this._highSpeedGroupBox.Controls.Add(this.tableLayoutPanel3);
        this._highSpeedGroupBox.Name = "_highSpeedGroupBox";
        this._highSpeedGroupBox.TabStop = false;
        // 
        // tableLayoutPanel3
        // 
        resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
        this.tableLayoutPanel3.Controls.Add(this._captureToolBtn, 0, 0);
        this.tableLayoutPanel3.Name = "tableLayoutPanel3";
        // 
        // _captureToolBtn
        // 
        resources.ApplyResources(this._captureToolBtn, "_captureToolBtn");
        this._captureToolBtn.IconChar = IconChar.None;
        this._captureToolBtn.IconColor = Color.Black;
        this._captureToolBtn.IconFont = IconFont.Auto;
        this._captureToolBtn.IconSize = 24;
        this._captureToolBtn.Name = "_captureToolBtn";
        this._captureToolBtn.UseVisualStyleBackColor = true;
        // 
        // CameraSynchronizationPanel
        // 
        resources.ApplyResources(this, "$this");
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.tableLayoutPanel1);
        this.Name = "CameraSynchronizationPanel";
        this.tableLayoutPanel1.ResumeLayout(false);
        this.tableLayoutPanel1.PerformLayout();
        this._synchronizationGroupBox.ResumeLayout(false);
        this._synchronizationGroupBox.PerformLayout();
        this.tableLayoutPanel2.ResumeLayout(false);
        this.tableLayoutPanel2.PerformLayout();
        this._highSpeedGroupBox.ResumeLayout(false);
        this._highSpeedGroupBox.PerformLayout();
        this.tableLayoutPanel3.ResumeLayout(false);
        this.tableLayoutPanel3.PerformLayout();
        this.ResumeLayout(false);
        this.PerformLayout();
    }

    #endregion ////////////////////////////////////
}
}
