using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using FontMercury.Sharp;

namespace EvraRen.UI.Panels;

partial class StereoSceneSetupPanel
{
    private IContainer components = null;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    [System.CodeDom.Compiler.GeneratedCode("WinFormsDesigner", "1.0.0.0")]
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(StereoSceneSetupPanel));
        _stereoCameraCalibration = new IconButton();
        _stereoCameraCalibrationForLargeObjects = new IconButton();
        _customCoordSystem = new IconCheckBox();
        _motionRemoval = new IconCheckBox();
        _detectCoordSystem = new IconButton();
        _loadCalibrationBtn = new IconButton();
        _unloadCalibrationBtn = new IconButton();
        _openCalibrationFileDialog = new OpenFileDialog();
        tableLayoutPanel1 = new TableLayoutPanel();
        splitter1 = new Splitter();
        _toolStripSeparator1 = new Splitter();
        tableLayoutPanel1.SuspendLayout();
        SuspendLayout();
        // 
        // _stereoCameraCalibration
        // 
        resources.ApplyResources(_stereoCameraCalibration, "_stereoCameraCalibration");
        _stereoCameraCalibration.IconChar = IconChar.Calibration;
        _stereoCameraCalibration.IconColor = Color.Black;
        _stereoCameraCalibration.IconFont = IconFont.Auto;
        _stereoCameraCalibration.IconSize = 24;
        _stereoCameraCalibration.Name = "_stereoCameraCalibration";
        _stereoCameraCalibration.Tag = "SideSubMenu";
        // 
        // _stereoCameraCalibrationForLargeObjects
        // 
        resources.ApplyResources(_stereoCameraCalibrationForLargeObjects, "_stereoCameraCalibrationForLargeObjects");
        _stereoCameraCalibrationForLargeObjects.IconChar = IconChar.Calibration;
        _stereoCameraCalibrationForLargeObjects.IconColor = Color.Black;
        _stereoCameraCalibrationForLargeObjects.IconFont = IconFont.Auto;
        _stereoCameraCalibrationForLargeObjects.IconSize = 24;
        _stereoCameraCalibrationForLargeObjects.Name = "_stereoCameraCalibrationForLargeObjects";
        _stereoCameraCalibrationForLargeObjects.Tag = "SideSubMenu";
        // 
        // _customCoordSystem
        // 
        resources.ApplyResources(_customCoordSystem, "_customCoordSystem");
        _customCoordSystem.DisabledTextColor = Color.YellowGreen;
        _customCoordSystem.IconChar = IconChar.CoordinateSystem;
        _customCoordSystem.IconColor = Color.Black;
        _customCoordSystem.IconFont = IconFont.Auto;
        _customCoordSystem.IconSize = 24;
        _customCoordSystem.Name = "_customCoordSystem";
        _customCoordSystem.Tag = "SideSubMenu";
        // 
        // _motionRemoval
        // 
        resources.ApplyResources(_motionRemoval, "_motionRemoval");
        _motionRemoval.DisabledTextColor = Color.YellowGreen;
        _motionRemoval.IconChar = IconChar.MotionRemoval;
        _motionRemoval.IconColor = Color.Black;
        _motionRemoval.IconFont = IconFont.Auto;
        _motionRemoval.IconSize = 24;
        _motionRemoval.Name = "_motionRemoval";
        _motionRemoval.Tag = "SideSubMenu";
        // 
        // _detectCoordSystem
        // 
        resources.ApplyResources(_detectCoordSystem, "_detectCoordSystem");
        _detectCoordSystem.IconChar = IconChar.DetectCoordinateSystem;
        _detectCoordSystem.IconColor = Color.Black;
        _detectCoordSystem.IconFont = IconFont.Auto;
        _detectCoordSystem.IconSize = 24;
        _detectCoordSystem.Name = "_detectCoordSystem";
        _detectCoordSystem.Tag = "SideSubMenu";
        // 
        // _loadCalibrationBtn
        // 
        resources.ApplyResources(_loadCalibrationBtn, "_loadCalibrationBtn");
        _loadCalibrationBtn.IconChar = IconChar.LoadCalibration;
        _loadCalibrationBtn.IconColor = Color.Black;
        _loadCalibrationBtn.IconFont = IconFont.Auto;
        _loadCalibrationBtn.IconSize = 24;
        _loadCalibrationBtn.Name = "_loadCalibrationBtn";
        _loadCalibrationBtn.Tag = "SideSubMenu";
        // 
        // _unloadCalibrationBtn
        // 
        resources.ApplyResources(_unloadCalibrationBtn, "_unloadCalibrationBtn");
        _unloadCalibrationBtn.IconChar = IconChar.UnloadCalibration;
        _unloadCalibrationBtn.IconColor = Color.Black;
        _unloadCalibrationBtn.IconFont = IconFont.Auto;
        _unloadCalibrationBtn.IconSize = 24;
        _unloadCalibrationBtn.Name = "_unloadCalibrationBtn";
        _unloadCalibrationBtn.Tag = "SideSubMenu";
        // 
        // _openCalibrationFileDialog
        // 
        resources.ApplyResources(_openCalibrationFileDialog, "_openCalibrationFileDialog");
        // 
        // tableLayoutPanel1
        // 
        resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
        tableLayoutPanel1.Controls.Add(_unloadCalibrationBtn, 0, 8);
        tableLayoutPanel1.Controls.Add(_loadCalibrationBtn, 0, 7);
        tableLayoutPanel1.Controls.Add(splitter1, 0, 6);
        tableLayoutPanel1.Controls.Add(_detectCoordSystem, 0, 5);
        tableLayoutPanel1.Controls.Add(_motionRemoval, 0, 4);
        tableLayoutPanel1.Controls.Add(_customCoordSystem, 0, 3);
        tableLayoutPanel1.Controls.Add(_toolStripSeparator1, 0, 2);
        tableLayoutPanel1.Controls.Add(_stereoCameraCalibrationForLargeObjects, 0, 1);
        tableLayoutPanel1.Controls.Add(_stereoCameraCalibration, 0, 0);
        tableLayoutPanel1.Name = "tableLayoutPanel1";
        // 
        // splitter1
        // 
        resources.ApplyResources(splitter1, "splitter1");
        splitter1.Name = "splitter1";
        splitter1.TabStop = false;
        // 
        // _toolStripSeparator1
        // 
        resources.ApplyResources(_toolStripSeparator1, "_toolStripSeparator1");
        _toolStripSeparator1.Name = "_toolStripSeparator1";
        _toolStripSeparator1.TabStop = false;
        // 
        // StereoSceneSetupPanel
        // 
        resources.ApplyResources(this, "$this");
        AutoScaleMode = AutoScaleMode.Font;
        Controls.Add(tableLayoutPanel1);
        Name = "StereoSceneSetupPanel";
        Tag = "SideSubMenu";
        tableLayoutPanel1.ResumeLayout(false);
        ResumeLayout(false);
        PerformLayout();
    }

    private IconCheckBox _customCoordSystem;
    private IconButton _detectCoordSystem;
    private IconCheckBox _motionRemoval;
    private OpenFileDialog _openCalibrationFileDialog;
    private IconButton _loadCalibrationBtn;
    private IconButton _unloadCalibrationBtn;
    private IconButton _stereoCameraCalibration;
    private IconButton _stereoCameraCalibrationForLargeObjects;
    private TableLayoutPanel tableLayoutPanel1;
    private Splitter splitter1;
    private Splitter _toolStripSeparator1;
}
