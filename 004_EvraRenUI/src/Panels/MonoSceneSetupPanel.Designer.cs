namespace EvraRen.UI.Panels
{
  partial class MonoSceneSetupPanel
  {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary> 
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary> 
    /// Required method for Designer support - do not modify 
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MonoSceneSetupPanel));
      this._cameraCalibration = new FontMercury.Sharp.IconButton();
      this._coordinateSystemBtn = new FontMercury.Sharp.IconButton();
      this._toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
      this._distanceLbl = new System.Windows.Forms.Label();
      this._planeOffsetLbl = new System.Windows.Forms.Label();
      this._distanceNud = new System.Windows.Forms.NumericUpDown();
      this._planeOffsetNud = new System.Windows.Forms.NumericUpDown();
      this._toolStripSeparator = new System.Windows.Forms.ToolStripSeparator();
      this._distortionsShown = new FontMercury.Sharp.IconCheckBox();
      this._toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this._loadCalibrationBtn = new FontMercury.Sharp.IconButton();
      this._unloadCalibrationBtn = new FontMercury.Sharp.IconButton();
      this._openCalibrationFileDialog = new System.Windows.Forms.OpenFileDialog();
      this._menuPanel = new System.Windows.Forms.TableLayoutPanel();
      this.splitter2 = new System.Windows.Forms.Splitter();
      this.panel1 = new System.Windows.Forms.Panel();
      this.splitContainer1 = new System.Windows.Forms.SplitContainer();
      this.panel2 = new System.Windows.Forms.Panel();
      this.splitContainer2 = new System.Windows.Forms.SplitContainer();
      this.splitter1 = new System.Windows.Forms.Splitter();
      this._loadThermalBtn = new FontMercury.Sharp.IconButton();
      ((System.ComponentModel.ISupportInitialize)(this._distanceNud)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this._planeOffsetNud)).BeginInit();
      this._menuPanel.SuspendLayout();
      this.panel1.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
      this.splitContainer1.Panel1.SuspendLayout();
      this.splitContainer1.Panel2.SuspendLayout();
      this.splitContainer1.SuspendLayout();
      this.panel2.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
      this.splitContainer2.Panel1.SuspendLayout();
      this.splitContainer2.Panel2.SuspendLayout();
      this.splitContainer2.SuspendLayout();
      this.SuspendLayout();
      // 
      // _cameraCalibration
      // 
      resources.ApplyResources(this._cameraCalibration, "_cameraCalibration");
      this._cameraCalibration.IconChar = ((FontMercury.Sharp.IconChar)(59664));
      this._cameraCalibration.IconColor = System.Drawing.Color.Black;
      this._cameraCalibration.IconFont = FontMercury.Sharp.IconFont.Auto;
      this._cameraCalibration.IconSize = 24;
      this._cameraCalibration.Name = "_cameraCalibration";
      this._cameraCalibration.Tag = "SideSubMenu";
      this._cameraCalibration.Click += new System.EventHandler(this._cameraCalibration_Click);
      // 
      // _coordinateSystemBtn
      // 
      resources.ApplyResources(this._coordinateSystemBtn, "_coordinateSystemBtn");
      this._coordinateSystemBtn.IconChar = ((FontMercury.Sharp.IconChar)(59693));
      this._coordinateSystemBtn.IconColor = System.Drawing.Color.Black;
      this._coordinateSystemBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
      this._coordinateSystemBtn.IconSize = 24;
      this._coordinateSystemBtn.Name = "_coordinateSystemBtn";
      this._coordinateSystemBtn.Tag = "SideSubMenu";
      this._coordinateSystemBtn.Click += new System.EventHandler(this._coordinateSystemBtn_Click);
      // 
      // _toolStripSeparator3
      // 
      this._toolStripSeparator3.Name = "_toolStripSeparator3";
      resources.ApplyResources(this._toolStripSeparator3, "_toolStripSeparator3");
      // 
      // _distanceLbl
      // 
      resources.ApplyResources(this._distanceLbl, "_distanceLbl");
      this._distanceLbl.Name = "_distanceLbl";
      // 
      // _planeOffsetLbl
      // 
      resources.ApplyResources(this._planeOffsetLbl, "_planeOffsetLbl");
      this._planeOffsetLbl.Name = "_planeOffsetLbl";
      // 
      // _distanceNud
      // 
      this._distanceNud.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this._distanceNud.DecimalPlaces = 3;
      resources.ApplyResources(this._distanceNud, "_distanceNud");
      this._distanceNud.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
      this._distanceNud.Name = "_distanceNud";
      this._distanceNud.ValueChanged += new System.EventHandler(this._distanceNud_ValueChanged);
      // 
      // _planeOffsetNud
      // 
      this._planeOffsetNud.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this._planeOffsetNud.DecimalPlaces = 3;
      resources.ApplyResources(this._planeOffsetNud, "_planeOffsetNud");
      this._planeOffsetNud.Maximum = new decimal(new int[] {
            999999999,
            0,
            0,
            0});
      this._planeOffsetNud.Minimum = new decimal(new int[] {
            999999999,
            0,
            0,
            -2147483648});
      this._planeOffsetNud.Name = "_planeOffsetNud";
      // 
      // _toolStripSeparator
      // 
      this._toolStripSeparator.Name = "_toolStripSeparator";
      resources.ApplyResources(this._toolStripSeparator, "_toolStripSeparator");
      // 
      // _distortionsShown
      // 
      resources.ApplyResources(this._distortionsShown, "_distortionsShown");
      this._distortionsShown.DisabledTextColor = System.Drawing.Color.YellowGreen;
      this._distortionsShown.IconChar = ((FontMercury.Sharp.IconChar)(59758));
      this._distortionsShown.IconColor = System.Drawing.Color.Black;
      this._distortionsShown.IconFont = FontMercury.Sharp.IconFont.Auto;
      this._distortionsShown.IconSize = 24;
      this._distortionsShown.Name = "_distortionsShown";
      this._distortionsShown.Tag = "SideSubMenu";
      this._distortionsShown.CheckedChanged += new System.EventHandler(this._distortionsShown_CheckedChanged);
      // 
      // _toolStripSeparator1
      // 
      this._toolStripSeparator1.Name = "_toolStripSeparator1";
      resources.ApplyResources(this._toolStripSeparator1, "_toolStripSeparator1");
      // 
      // _loadCalibrationBtn
      // 
      resources.ApplyResources(this._loadCalibrationBtn, "_loadCalibrationBtn");
      this._loadCalibrationBtn.IconChar = ((FontMercury.Sharp.IconChar)(59726));
      this._loadCalibrationBtn.IconColor = System.Drawing.Color.Black;
      this._loadCalibrationBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
      this._loadCalibrationBtn.IconSize = 24;
      this._loadCalibrationBtn.Name = "_loadCalibrationBtn";
      this._loadCalibrationBtn.Tag = "SideSubMenu";
      this._loadCalibrationBtn.Click += new System.EventHandler(this._loadCalibrationBtn_Click);
      // 
      // _unloadCalibrationBtn
      // 
      resources.ApplyResources(this._unloadCalibrationBtn, "_unloadCalibrationBtn");
      this._unloadCalibrationBtn.IconChar = ((FontMercury.Sharp.IconChar)(59727));
      this._unloadCalibrationBtn.IconColor = System.Drawing.Color.Black;
      this._unloadCalibrationBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
      this._unloadCalibrationBtn.IconSize = 24;
      this._unloadCalibrationBtn.Name = "_unloadCalibrationBtn";
      this._unloadCalibrationBtn.Tag = "SideSubMenu";
      // 
      // _openCalibrationFileDialog
      // 
      resources.ApplyResources(this._openCalibrationFileDialog, "_openCalibrationFileDialog");
      // 
      // _menuPanel
      // 
      resources.ApplyResources(this._menuPanel, "_menuPanel");
      this._menuPanel.Controls.Add(this._cameraCalibration, 0, 0);
      this._menuPanel.Controls.Add(this._coordinateSystemBtn, 0, 1);
      this._menuPanel.Controls.Add(this.splitter2, 0, 2);
      this._menuPanel.Controls.Add(this.panel1, 0, 3);
      this._menuPanel.Controls.Add(this.panel2, 0, 4);
      this._menuPanel.Controls.Add(this.splitter1, 0, 5);
      this._menuPanel.Controls.Add(this._distortionsShown, 0, 6);
      this._menuPanel.Controls.Add(this._loadCalibrationBtn, 0, 7);
      this._menuPanel.Controls.Add(this._unloadCalibrationBtn, 0, 8);
      this._menuPanel.Controls.Add(this._loadThermalBtn, 0, 9);
      this._menuPanel.Name = "_menuPanel";
      // 
      // splitter2
      // 
      resources.ApplyResources(this.splitter2, "splitter2");
      this.splitter2.Name = "splitter2";
      this.splitter2.TabStop = false;
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.splitContainer1);
      resources.ApplyResources(this.panel1, "panel1");
      this.panel1.Name = "panel1";
      // 
      // splitContainer1
      // 
      resources.ApplyResources(this.splitContainer1, "splitContainer1");
      this.splitContainer1.Name = "splitContainer1";
      // 
      // splitContainer1.Panel1
      // 
      this.splitContainer1.Panel1.Controls.Add(this._distanceLbl);
      // 
      // splitContainer1.Panel2
      // 
      this.splitContainer1.Panel2.Controls.Add(this._distanceNud);
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.splitContainer2);
      resources.ApplyResources(this.panel2, "panel2");
      this.panel2.Name = "panel2";
      // 
      // splitContainer2
      // 
      resources.ApplyResources(this.splitContainer2, "splitContainer2");
      this.splitContainer2.Name = "splitContainer2";
      // 
      // splitContainer2.Panel1
      // 
      this.splitContainer2.Panel1.Controls.Add(this._planeOffsetLbl);
      // 
      // splitContainer2.Panel2
      // 
      this.splitContainer2.Panel2.Controls.Add(this._planeOffsetNud);
      // 
      // splitter1
      // 
      resources.ApplyResources(this.splitter1, "splitter1");
      this.splitter1.Name = "splitter1";
      this.splitter1.TabStop = false;
      // 
      // _loadThermalBtn
      // 
      resources.ApplyResources(this._loadThermalBtn, "_loadThermalBtn");
      this._loadThermalBtn.IconChar = ((FontMercury.Sharp.IconChar)(59830));
      this._loadThermalBtn.IconColor = System.Drawing.Color.Black;
      this._loadThermalBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
      this._loadThermalBtn.IconSize = 24;
      this._loadThermalBtn.Name = "_loadThermalBtn";
      this._loadThermalBtn.Tag = "SideSubMenu";
      this._loadThermalBtn.Click += new System.EventHandler(this._loadThermalBtn_Click);
      // 
      // MonoSceneSetupPanel
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._menuPanel);
      this.Name = "MonoSceneSetupPanel";
      ((System.ComponentModel.ISupportInitialize)(this._distanceNud)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this._planeOffsetNud)).EndInit();
      this._menuPanel.ResumeLayout(false);
      this._menuPanel.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.splitContainer1.Panel1.ResumeLayout(false);
      this.splitContainer1.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
      this.splitContainer1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.splitContainer2.Panel1.ResumeLayout(false);
      this.splitContainer2.Panel2.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
      this.splitContainer2.ResumeLayout(false);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion

    private FontMercury.Sharp.IconButton _cameraCalibration;
    private FontMercury.Sharp.IconCheckBox _distortionsShown;
    private System.Windows.Forms.ToolStripSeparator _toolStripSeparator;
    private FontMercury.Sharp.IconButton _loadCalibrationBtn;
    private FontMercury.Sharp.IconButton _unloadCalibrationBtn;
    private System.Windows.Forms.OpenFileDialog _openCalibrationFileDialog;
    private System.Windows.Forms.ToolStripSeparator _toolStripSeparator3;
    private System.Windows.Forms.ToolStripSeparator _toolStripSeparator1;
    private FontMercury.Sharp.IconButton _coordinateSystemBtn;
    private System.Windows.Forms.Label _distanceLbl;
    private System.Windows.Forms.NumericUpDown _distanceNud;
    private System.Windows.Forms.TableLayoutPanel _menuPanel;
    private FontMercury.Sharp.IconButton _loadThermalBtn;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.SplitContainer splitContainer1;
    private System.Windows.Forms.Splitter splitter1;
    private System.Windows.Forms.Splitter splitter2;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.SplitContainer splitContainer2;
    private System.Windows.Forms.Label _planeOffsetLbl;
    private System.Windows.Forms.NumericUpDown _planeOffsetNud;
  }
}
