namespace EvraRen.UI.Panels
{
    partial class CameraPanel
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraPanel));
            this._fpsLbl = new System.Windows.Forms.Label();
            this._gainIsoLbl = new System.Windows.Forms.Label();
            this._shutterLbl = new System.Windows.Forms.Label();
            this._highSnrLbl = new System.Windows.Forms.Label();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._startStopCamera = new FontMercury.Sharp.IconCheckBox();
            this._cameraConfiguration = new FontMercury.Sharp.IconButton();
            this._aoiSelectionChb = new EvraRen.UI.Controls.StateSplitCustomCheckBox(this.components);
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._controlsNotForTest1 = new System.Windows.Forms.TableLayoutPanel();
            this._frameHeight = new System.Windows.Forms.NumericUpDown();
            this._frameWidth = new System.Windows.Forms.NumericUpDown();
            this._aoiHeightLbl = new System.Windows.Forms.Label();
            this._syncAoiChb = new System.Windows.Forms.CheckBox();
            this._syncAoiLbl = new System.Windows.Forms.Label();
            this._aoiWidthLbl = new System.Windows.Forms.Label();
            this._highSnr = new EvraRen.UI.Controls.AdjustableComboBox();
            this._autoGainChb = new System.Windows.Forms.CheckBox();
            this._setFPS = new EvraRen.UI.Controls.FractionalNumericUpDown();
            this._autoShutterLbl = new System.Windows.Forms.Label();
            this._autoShutterChb = new System.Windows.Forms.CheckBox();
            this._lightOnOff = new FontMercury.Sharp.IconButton();
            this._autoGainLbl = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._shutterValue = new EvraRen.UI.Controls.NumericUpDownEx();
            this._shutterAutoTxt = new System.Windows.Forms.TextBox();
            this._shutterUnit = new EvraRen.UI.Controls.AdjustableComboBox();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._gainISO = new System.Windows.Forms.NumericUpDown();
            this._gainAutoTxt = new System.Windows.Forms.TextBox();
            this._laserOnOff = new FontMercury.Sharp.IconButton();
            this._aoiContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._selectImageAoi = new FontMercury.Sharp.IconMenuItem();
            this._selectAutoFunctionAoi = new FontMercury.Sharp.IconMenuItem();
            this.tableLayoutPanel1.SuspendLayout();
            this._controlsNotForTest1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._frameHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._frameWidth)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._setFPS)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._shutterValue)).BeginInit();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gainISO)).BeginInit();
            this._aoiContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // _fpsLbl
            // 
            resources.ApplyResources(this._fpsLbl, "_fpsLbl");
            this._fpsLbl.Name = "_fpsLbl";
            // 
            // _gainIsoLbl
            // 
            resources.ApplyResources(this._gainIsoLbl, "_gainIsoLbl");
            this._gainIsoLbl.Name = "_gainIsoLbl";
            // 
            // _shutterLbl
            // 
            resources.ApplyResources(this._shutterLbl, "_shutterLbl");
            this._shutterLbl.Name = "_shutterLbl";
            // 
            // _highSnrLbl
            // 
            resources.ApplyResources(this._highSnrLbl, "_highSnrLbl");
            this._highSnrLbl.Name = "_highSnrLbl";
            // 
            // _startStopCamera
            // 
            resources.ApplyResources(this._startStopCamera, "_startStopCamera");
            this._startStopCamera.BackColor = System.Drawing.Color.SkyBlue;
            this.tableLayoutPanel1.SetColumnSpan(this._startStopCamera, 2);
            this._startStopCamera.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._startStopCamera.IconChar = FontMercury.Sharp.IconChar.None;
            this._startStopCamera.IconColor = System.Drawing.Color.Black;
            this._startStopCamera.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._startStopCamera.IconSize = 24;
            this._startStopCamera.Name = "_startStopCamera";
            this._startStopCamera.RealText = "Run Camera";
            this._startStopCamera.Tag = "SideSubMenu";
            this._toolTip.SetToolTip(this._startStopCamera, resources.GetString("_startStopCamera.ToolTip"));
            this._startStopCamera.UseVisualStyleBackColor = false;
            // 
            // _cameraConfiguration
            // 
            resources.ApplyResources(this._cameraConfiguration, "_cameraConfiguration");
            this._controlsNotForTest1.SetColumnSpan(this._cameraConfiguration, 2);
            this._cameraConfiguration.IconChar = (FontMercury.Sharp.IconChar)59669;
            this._cameraConfiguration.IconColor = System.Drawing.Color.Black;
            this._cameraConfiguration.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._cameraConfiguration.IconSize = 24;
            this._cameraConfiguration.Name = "_cameraConfiguration";
            this._cameraConfiguration.RealText = "";
            this._cameraConfiguration.Tag = "SideSubMenu";
            this._toolTip.SetToolTip(this._cameraConfiguration, resources.GetString("_cameraConfiguration.ToolTip"));
            this._cameraConfiguration.UseVisualStyleBackColor = true;
            // 
            // _aoiSelectionChb
            // 
            resources.ApplyResources(this._aoiSelectionChb, "_aoiSelectionChb");
            this._controlsNotForTest1.SetColumnSpan(this._aoiSelectionChb, 2);
            this._aoiSelectionChb.DisableConextMenuOnChecked = true;
            this._aoiSelectionChb.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._aoiSelectionChb.IconChar = FontMercury.Sharp.IconChar.None;
            this._aoiSelectionChb.IconColor = System.Drawing.Color.Black;
            this._aoiSelectionChb.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._aoiSelectionChb.IconSize = 24;
            this._aoiSelectionChb.Name = "_aoiSelectionChb";
            this._aoiSelectionChb.RealText = "AOI Selection";
            this._aoiSelectionChb.Tag = "SideSubMenu";
            this._toolTip.SetToolTip(this._aoiSelectionChb, resources.GetString("_aoiSelectionChb.ToolTip"));
            this._aoiSelectionChb.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._controlsNotForTest1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._startStopCamera, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _controlsNotForTest1
            // 
            resources.ApplyResources(this._controlsNotForTest1, "_controlsNotForTest1");
            this.tableLayoutPanel1.SetColumnSpan(this._controlsNotForTest1, 2);
            this._controlsNotForTest1.Controls.Add(this._aoiSelectionChb, 0, 12);
            this._controlsNotForTest1.Controls.Add(this._frameHeight, 1, 11);
            this._controlsNotForTest1.Controls.Add(this._frameWidth, 1, 10);
            this._controlsNotForTest1.Controls.Add(this._aoiHeightLbl, 0, 11);
            this._controlsNotForTest1.Controls.Add(this._syncAoiChb, 1, 9);
            this._controlsNotForTest1.Controls.Add(this._syncAoiLbl, 0, 9);
            this._controlsNotForTest1.Controls.Add(this._aoiWidthLbl, 0, 10);
            this._controlsNotForTest1.Controls.Add(this._cameraConfiguration, 0, 8);
            this._controlsNotForTest1.Controls.Add(this._highSnr, 1, 7);
            this._controlsNotForTest1.Controls.Add(this._autoGainChb, 1, 5);
            this._controlsNotForTest1.Controls.Add(this._highSnrLbl, 0, 7);
            this._controlsNotForTest1.Controls.Add(this._shutterLbl, 0, 2);
            this._controlsNotForTest1.Controls.Add(this._gainIsoLbl, 0, 4);
            this._controlsNotForTest1.Controls.Add(this._setFPS, 1, 6);
            this._controlsNotForTest1.Controls.Add(this._autoShutterLbl, 0, 3);
            this._controlsNotForTest1.Controls.Add(this._fpsLbl, 0, 6);
            this._controlsNotForTest1.Controls.Add(this._autoShutterChb, 1, 3);
            this._controlsNotForTest1.Controls.Add(this._lightOnOff, 0, 0);
            this._controlsNotForTest1.Controls.Add(this._autoGainLbl, 0, 5);
            this._controlsNotForTest1.Controls.Add(this.tableLayoutPanel2, 1, 2);
            this._controlsNotForTest1.Controls.Add(this.tableLayoutPanel3, 1, 4);
            this._controlsNotForTest1.Controls.Add(this._laserOnOff, 0, 1);
            this._controlsNotForTest1.Name = "_controlsNotForTest1";
            // 
            // _frameHeight
            // 
            resources.ApplyResources(this._frameHeight, "_frameHeight");
            this._frameHeight.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this._frameHeight.Name = "_frameHeight";
            // 
            // _frameWidth
            // 
            resources.ApplyResources(this._frameWidth, "_frameWidth");
            this._frameWidth.Maximum = new decimal(new int[] { 99999, 0, 0, 0 });
            this._frameWidth.Name = "_frameWidth";
            // 
            // _aoiHeightLbl
            // 
            resources.ApplyResources(this._aoiHeightLbl, "_aoiHeightLbl");
            this._aoiHeightLbl.Name = "_aoiHeightLbl";
            // 
            // _syncAoiChb
            // 
            resources.ApplyResources(this._syncAoiChb, "_syncAoiChb");
            this._syncAoiChb.Name = "_syncAoiChb";
            this._syncAoiChb.UseVisualStyleBackColor = true;
            // 
            // _syncAoiLbl
            // 
            resources.ApplyResources(this._syncAoiLbl, "_syncAoiLbl");
            this._syncAoiLbl.Name = "_syncAoiLbl";
            // 
            // _aoiWidthLbl
            // 
            resources.ApplyResources(this._aoiWidthLbl, "_aoiWidthLbl");
            this._aoiWidthLbl.Name = "_aoiWidthLbl";
            // 
            // _highSnr
            // 
            resources.ApplyResources(this._highSnr, "_highSnr");
            this._highSnr.BorderColor = System.Drawing.Color.Empty;
            this._highSnr.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._highSnr.FormattingEnabled = true;
            this._highSnr.IgnoreMouseWheelWhenNotFocused = true;
            this._highSnr.Name = "_highSnr";
            // 
            // _autoGainChb
            // 
            resources.ApplyResources(this._autoGainChb, "_autoGainChb");
            this._autoGainChb.Name = "_autoGainChb";
            this._autoGainChb.UseVisualStyleBackColor = true;
            // 
            // _setFPS
            // 
            resources.ApplyResources(this._setFPS, "_setFPS");
            this._setFPS.IgnoreMouseWheelWhenNotFocused = true;
            this._setFPS.Increment = 1;
            this._setFPS.Maximum = new decimal(new int[] { 100, 0, 0, 0 });
            this._setFPS.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._setFPS.Name = "_setFPS";
            this._setFPS.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _autoShutterLbl
            // 
            resources.ApplyResources(this._autoShutterLbl, "_autoShutterLbl");
            this._autoShutterLbl.Name = "_autoShutterLbl";
            // 
            // _autoShutterChb
            // 
            resources.ApplyResources(this._autoShutterChb, "_autoShutterChb");
            this._autoShutterChb.Name = "_autoShutterChb";
            this._autoShutterChb.UseVisualStyleBackColor = true;
            // 
            // _lightOnOff
            // 
            this._controlsNotForTest1.SetColumnSpan(this._lightOnOff, 2);
            resources.ApplyResources(this._lightOnOff, "_lightOnOff");
            this._lightOnOff.IconChar = FontMercury.Sharp.IconChar.None;
            this._lightOnOff.IconColor = System.Drawing.Color.Black;
            this._lightOnOff.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._lightOnOff.IconSize = 24;
            this._lightOnOff.Name = "_lightOnOff";
            this._lightOnOff.RealText = "";
            this._lightOnOff.Tag = "SideSubMenu";
            this._lightOnOff.UseVisualStyleBackColor = true;
            // 
            // _autoGainLbl
            // 
            resources.ApplyResources(this._autoGainLbl, "_autoGainLbl");
            this._autoGainLbl.Name = "_autoGainLbl";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._shutterValue, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._shutterAutoTxt, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._shutterUnit, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _shutterValue
            // 
            this._shutterValue.DecimalPlaces = 3;
            resources.ApplyResources(this._shutterValue, "_shutterValue");
            this._shutterValue.Maximum = new decimal(new int[] { 1000, 0, 0, 0 });
            this._shutterValue.Name = "_shutterValue";
            this._shutterValue.UseExactDecimalPlaces = false;
            this._shutterValue.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // _shutterAutoTxt
            // 
            resources.ApplyResources(this._shutterAutoTxt, "_shutterAutoTxt");
            this._shutterAutoTxt.Name = "_shutterAutoTxt";
            this._shutterAutoTxt.ReadOnly = true;
            // 
            // _shutterUnit
            // 
            this._shutterUnit.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this._shutterUnit.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._shutterUnit.FormattingEnabled = true;
            this._shutterUnit.IgnoreMouseWheelWhenNotFocused = true;
            resources.ApplyResources(this._shutterUnit, "_shutterUnit");
            this._shutterUnit.Name = "_shutterUnit";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this._gainISO, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._gainAutoTxt, 1, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // _gainISO
            // 
            resources.ApplyResources(this._gainISO, "_gainISO");
            this._gainISO.Name = "_gainISO";
            // 
            // _gainAutoTxt
            // 
            resources.ApplyResources(this._gainAutoTxt, "_gainAutoTxt");
            this._gainAutoTxt.Name = "_gainAutoTxt";
            this._gainAutoTxt.ReadOnly = true;
            // 
            // _laserOnOff
            // 
            this._controlsNotForTest1.SetColumnSpan(this._laserOnOff, 2);
            resources.ApplyResources(this._laserOnOff, "_laserOnOff");
            this._laserOnOff.IconChar = FontMercury.Sharp.IconChar.None;
            this._laserOnOff.IconColor = System.Drawing.Color.Black;
            this._laserOnOff.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._laserOnOff.IconSize = 24;
            this._laserOnOff.Name = "_laserOnOff";
            this._laserOnOff.RealText = "";
            this._laserOnOff.Tag = "SideSubMenu";
            this._laserOnOff.UseVisualStyleBackColor = true;
            // 
            // _aoiContextMenu
            // 
            this._aoiContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._selectImageAoi,
            this._selectAutoFunctionAoi});
            this._aoiContextMenu.Name = "_aoiContextMenu";
            resources.ApplyResources(this._aoiContextMenu, "_aoiContextMenu");
            // 
            // _selectImageAoi
            // 
            this._selectImageAoi.IconChar = FontMercury.Sharp.IconChar.None;
            this._selectImageAoi.IconColor = System.Drawing.Color.Black;
            this._selectImageAoi.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._selectImageAoi.Name = "_selectImageAoi";
            resources.ApplyResources(this._selectImageAoi, "_selectImageAoi");
            // 
            // _selectAutoFunctionAoi
            // 
            this._selectAutoFunctionAoi.IconChar = FontMercury.Sharp.IconChar.None;
            this._selectAutoFunctionAoi.IconColor = System.Drawing.Color.Black;
            this._selectAutoFunctionAoi.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._selectAutoFunctionAoi.Name = "_selectAutoFunctionAoi";
            resources.ApplyResources(this._selectAutoFunctionAoi, "_selectAutoFunctionAoi");
            // 
            // CameraPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CameraPanel";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._controlsNotForTest1.ResumeLayout(false);
            this._controlsNotForTest1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._frameHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._frameWidth)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._setFPS)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._shutterValue)).EndInit();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._gainISO)).EndInit();
            this._aoiContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel _controlsNotForTest1;
        private System.Windows.Forms.Label _autoShutterLbl;
        private System.Windows.Forms.CheckBox _autoShutterChb;
        private FontMercury.Sharp.IconButton _lightOnOff;
        private FontMercury.Sharp.IconCheckBox _startStopCamera;
        private EvraRen.UI.Controls.FractionalNumericUpDown _setFPS;
        private System.Windows.Forms.Label _autoGainLbl;
        private System.Windows.Forms.CheckBox _autoGainChb;
        private System.Windows.Forms.ContextMenuStrip _aoiContextMenu;
        private FontMercury.Sharp.IconMenuItem _selectImageAoi;
        private FontMercury.Sharp.IconMenuItem _selectAutoFunctionAoi;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private EvraRen.UI.Controls.NumericUpDownEx _shutterValue;
        private System.Windows.Forms.TextBox _shutterAutoTxt;
        private EvraRen.UI.Controls.AdjustableComboBox _shutterUnit;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.TextBox _gainAutoTxt;
        private System.Windows.Forms.NumericUpDown _gainISO;
        private FontMercury.Sharp.IconButton _laserOnOff;
        private FontMercury.Sharp.IconButton _cameraConfiguration;
        private System.Windows.Forms.Label _aoiWidthLbl;
        private EvraRen.UI.Controls.AdjustableComboBox _highSnr;
        private System.Windows.Forms.NumericUpDown _frameWidth;
        private System.Windows.Forms.NumericUpDown _frameHeight;
        private System.Windows.Forms.Label _aoiHeightLbl;
        private EvraRen.UI.Controls.StateSplitCustomCheckBox _aoiSelectionChb;
        private System.Windows.Forms.CheckBox _syncAoiChb;
        private System.Windows.Forms.Label _syncAoiLbl;
        private System.Windows.Forms.Label _shutterLbl;
        private System.Windows.Forms.Label _gainIsoLbl;
        private System.Windows.Forms.Label _fpsLbl;
        private System.Windows.Forms.Label _highSnrLbl;
    }
}
