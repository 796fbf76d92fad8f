using FontMercury.Sharp;
namespace EvraRen.UI.Panels
{
    partial class ProbesAndMarkers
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProbesAndMarkers));
            this._pointProbe = new FontMercury.Sharp.IconCheckBox();
            this._rigidPlaneProbe = new FontMercury.Sharp.IconCheckBox();
            this._thermalProbe = new FontMercury.Sharp.IconCheckBox();
            this._lineProbe = new FontMercury.Sharp.IconCheckBox();
            this._chainProbe = new FontMercury.Sharp.IconCheckBox();
            this._polylineProbe = new FontMercury.Sharp.IconCheckBox();
            this._forceGauge = new FontMercury.Sharp.IconCheckBox();
            this._pointGroup = new FontMercury.Sharp.IconCheckBox();
            this._neckGauge = new FontMercury.Sharp.IconCheckBox();
            this._strainGauge = new FontMercury.Sharp.IconCheckBox();
            this._surface = new FontMercury.Sharp.IconCheckBox();
            this._angleProbe = new FontMercury.Sharp.IconCheckBox();
            this._shearProbe = new FontMercury.Sharp.IconCheckBox();
            this._torsionProbe = new FontMercury.Sharp.IconCheckBox();
            this._areaSelectionLabel = new System.Windows.Forms.Label();
            this._includeArea = new FontMercury.Sharp.IconCheckBox();
            this._excludeArea = new FontMercury.Sharp.IconCheckBox();
            this._includeThermalArea = new FontMercury.Sharp.IconCheckBox();
            this._excludeThermalArea = new FontMercury.Sharp.IconCheckBox();
            this._pivField = new FontMercury.Sharp.IconCheckBox();
            this._crackProbe = new FontMercury.Sharp.IconCheckBox();
            this._autoTemplate = new FontMercury.Sharp.IconButton();
            this._clearAllPrimitives = new FontMercury.Sharp.IconButton();
            this._menuPanel = new System.Windows.Forms.TableLayoutPanel();
            this.splitter3 = new System.Windows.Forms.Splitter();
            this.splitter4 = new System.Windows.Forms.Splitter();
            this.splitter5 = new System.Windows.Forms.Splitter();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this._menuPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // _pointProbe
            // 
            resources.ApplyResources(this._pointProbe, "_pointProbe");
            this._pointProbe.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._pointProbe.IconChar = FontMercury.Sharp.IconChar.PersonWalkingDashedLineArrowRight;
            this._pointProbe.IconColor = System.Drawing.Color.Black;
            this._pointProbe.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._pointProbe.IconSize = 18;
            this._pointProbe.Name = "_pointProbe";
            this._pointProbe.Tag = "SideSubMenu";
            // 
            // _rigidPlaneProbe
            // 
            resources.ApplyResources(this._rigidPlaneProbe, "_rigidPlaneProbe");
            this._rigidPlaneProbe.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._rigidPlaneProbe.IconChar = FontMercury.Sharp.IconChar.ClipboardCheck;
            this._rigidPlaneProbe.IconColor = System.Drawing.Color.Black;
            this._rigidPlaneProbe.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._rigidPlaneProbe.IconSize = 18;
            this._rigidPlaneProbe.Name = "_rigidPlaneProbe";
            this._rigidPlaneProbe.Tag = "SideSubMenu";
            // 
            // _thermalProbe
            // 
            resources.ApplyResources(this._thermalProbe, "_thermalProbe");
            this._thermalProbe.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._thermalProbe.IconChar = FontMercury.Sharp.IconChar.ChartLine;
            this._thermalProbe.IconColor = System.Drawing.Color.Black;
            this._thermalProbe.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._thermalProbe.IconSize = 18;
            this._thermalProbe.Name = "_thermalProbe";
            this._thermalProbe.Tag = "SideSubMenu";
            // 
            // _lineProbe
            // 
            resources.ApplyResources(this._lineProbe, "_lineProbe");
            this._lineProbe.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._lineProbe.IconChar = FontMercury.Sharp.IconChar.TimelineBetweenPoints;
            this._lineProbe.IconColor = System.Drawing.Color.Black;
            this._lineProbe.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._lineProbe.IconSize = 18;
            this._lineProbe.Name = "_lineProbe";
            this._lineProbe.Tag = "SideSubMenu";
            // 
            // _chainProbe
            // 
            resources.ApplyResources(this._chainProbe, "_chainProbe");
            this._chainProbe.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._chainProbe.IconChar = FontMercury.Sharp.IconChar.ChartScatter;
            this._chainProbe.IconColor = System.Drawing.Color.Black;
            this._chainProbe.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._chainProbe.IconSize = 18;
            this._chainProbe.Name = "_chainProbe";
            this._chainProbe.Tag = "SideSubMenu";
            // 
            // _polylineProbe
            // 
            resources.ApplyResources(this._polylineProbe, "_polylineProbe");
            this._polylineProbe.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._polylineProbe.IconChar = FontMercury.Sharp.IconChar.Route;
            this._polylineProbe.IconColor = System.Drawing.Color.Black;
            this._polylineProbe.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._polylineProbe.IconSize = 18;
            this._polylineProbe.Name = "_polylineProbe";
            this._polylineProbe.Tag = "SideSubMenu";
            // 
            // _forceGauge
            // 
            resources.ApplyResources(this._forceGauge, "_forceGauge");
            this._forceGauge.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._forceGauge.IconChar = FontMercury.Sharp.IconChar.FileImport;
            this._forceGauge.IconColor = System.Drawing.Color.Black;
            this._forceGauge.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._forceGauge.IconSize = 18;
            this._forceGauge.Name = "_forceGauge";
            this._forceGauge.Tag = "SideSubMenu";
            // 
            // _pointGroup
            // 
            resources.ApplyResources(this._pointGroup, "_pointGroup");
            this._pointGroup.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._pointGroup.IconChar = FontMercury.Sharp.IconChar.MapPin;
            this._pointGroup.IconColor = System.Drawing.Color.Black;
            this._pointGroup.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._pointGroup.IconSize = 18;
            this._pointGroup.Name = "_pointGroup";
            this._pointGroup.Tag = "SideSubMenu";
            // 
            // _neckGauge
            // 
            resources.ApplyResources(this._neckGauge, "_neckGauge");
            this._neckGauge.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._neckGauge.IconChar = FontMercury.Sharp.IconChar.Compress;
            this._neckGauge.IconColor = System.Drawing.Color.Black;
            this._neckGauge.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._neckGauge.IconSize = 18;
            this._neckGauge.Name = "_neckGauge";
            this._neckGauge.Tag = "SideSubMenu";
            // 
            // _strainGauge
            // 
            resources.ApplyResources(this._strainGauge, "_strainGauge");
            this._strainGauge.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._strainGauge.IconChar = FontMercury.Sharp.IconChar.Paperclip;
            this._strainGauge.IconColor = System.Drawing.Color.Black;
            this._strainGauge.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._strainGauge.IconSize = 18;
            this._strainGauge.Name = "_strainGauge";
            this._strainGauge.Tag = "SideSubMenu";
            // 
            // _surface
            // 
            resources.ApplyResources(this._surface, "_surface");
            this._surface.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._surface.IconChar = FontMercury.Sharp.IconChar.DrawPolygon;
            this._surface.IconColor = System.Drawing.Color.Black;
            this._surface.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._surface.IconSize = 18;
            this._surface.Name = "_surface";
            this._surface.Tag = "SideSubMenu";
            // 
            // _angleProbe
            // 
            resources.ApplyResources(this._angleProbe, "_angleProbe");
            this._angleProbe.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._angleProbe.IconChar = FontMercury.Sharp.IconChar.RulerCombined;
            this._angleProbe.IconColor = System.Drawing.Color.Black;
            this._angleProbe.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._angleProbe.IconSize = 18;
            this._angleProbe.Name = "_angleProbe";
            this._angleProbe.Tag = "SideSubMenu";
            // 
            // _shearProbe
            // 
            resources.ApplyResources(this._shearProbe, "_shearProbe");
            this._shearProbe.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._shearProbe.IconChar = FontMercury.Sharp.IconChar.ObjectGroup;
            this._shearProbe.IconColor = System.Drawing.Color.Black;
            this._shearProbe.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._shearProbe.IconSize = 18;
            this._shearProbe.Name = "_shearProbe";
            this._shearProbe.Tag = "SideSubMenu";
            // 
            // _torsionProbe
            // 
            resources.ApplyResources(this._torsionProbe, "_torsionProbe");
            this._torsionProbe.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._torsionProbe.IconChar = FontMercury.Sharp.IconChar.Sliders;
            this._torsionProbe.IconColor = System.Drawing.Color.Black;
            this._torsionProbe.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._torsionProbe.IconSize = 18;
            this._torsionProbe.Name = "_torsionProbe";
            this._torsionProbe.Tag = "SideSubMenu";
            // 
            // _areaSelectionLabel
            // 
            resources.ApplyResources(this._areaSelectionLabel, "_areaSelectionLabel");
            this._areaSelectionLabel.Name = "_areaSelectionLabel";
            // 
            // _includeArea
            // 
            resources.ApplyResources(this._includeArea, "_includeArea");
            this._includeArea.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._includeArea.IconChar = FontMercury.Sharp.IconChar.EnvelopeOpen;
            this._includeArea.IconColor = System.Drawing.Color.Black;
            this._includeArea.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._includeArea.IconSize = 18;
            this._includeArea.Name = "_includeArea";
            this._includeArea.Tag = "SideSubMenu";
            // 
            // _excludeArea
            // 
            resources.ApplyResources(this._excludeArea, "_excludeArea");
            this._excludeArea.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._excludeArea.IconChar = FontMercury.Sharp.IconChar.Envelope;
            this._excludeArea.IconColor = System.Drawing.Color.Black;
            this._excludeArea.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._excludeArea.IconSize = 18;
            this._excludeArea.Name = "_excludeArea";
            this._excludeArea.Tag = "SideSubMenu";
            // 
            // _includeThermalArea
            // 
            resources.ApplyResources(this._includeThermalArea, "_includeThermalArea");
            this._includeThermalArea.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._includeThermalArea.IconChar = FontMercury.Sharp.IconChar.ChartArea;
            this._includeThermalArea.IconColor = System.Drawing.Color.Black;
            this._includeThermalArea.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._includeThermalArea.IconSize = 18;
            this._includeThermalArea.Name = "_includeThermalArea";
            this._includeThermalArea.Tag = "SideSubMenu";
            // 
            // _excludeThermalArea
            // 
            resources.ApplyResources(this._excludeThermalArea, "_excludeThermalArea");
            this._excludeThermalArea.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._excludeThermalArea.IconChar = FontMercury.Sharp.IconChar.ChartPie;
            this._excludeThermalArea.IconColor = System.Drawing.Color.Black;
            this._excludeThermalArea.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._excludeThermalArea.IconSize = 18;
            this._excludeThermalArea.Name = "_excludeThermalArea";
            this._excludeThermalArea.Tag = "SideSubMenu";
            // 
            // _pivField
            // 
            resources.ApplyResources(this._pivField, "_pivField");
            this._pivField.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._pivField.IconChar = FontMercury.Sharp.IconChar.Wind;
            this._pivField.IconColor = System.Drawing.Color.Black;
            this._pivField.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._pivField.IconSize = 18;
            this._pivField.Name = "_pivField";
            this._pivField.Tag = "SideSubMenu";
            // 
            // _crackProbe
            // 
            resources.ApplyResources(this._crackProbe, "_crackProbe");
            this._crackProbe.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._crackProbe.IconChar = FontMercury.Sharp.IconChar.Scribble;
            this._crackProbe.IconColor = System.Drawing.Color.Black;
            this._crackProbe.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._crackProbe.IconSize = 18;
            this._crackProbe.Name = "_crackProbe";
            this._crackProbe.Tag = "SideSubMenu";
            // 
            // _autoTemplate
            // 
            resources.ApplyResources(this._autoTemplate, "_autoTemplate");
            this._autoTemplate.IconChar = FontMercury.Sharp.IconChar.None;
            this._autoTemplate.IconColor = System.Drawing.Color.Black;
            this._autoTemplate.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._autoTemplate.IconSize = 20;
            this._autoTemplate.Name = "_autoTemplate";
            this._autoTemplate.Tag = "SideSubMenu";
            // 
            // _clearAllPrimitives
            // 
            resources.ApplyResources(this._clearAllPrimitives, "_clearAllPrimitives");
            this._clearAllPrimitives.IconChar = FontMercury.Sharp.IconChar.Expand;
            this._clearAllPrimitives.IconColor = System.Drawing.Color.Black;
            this._clearAllPrimitives.IconFont = FontMercury.Sharp.IconFont.Solid;
            this._clearAllPrimitives.IconSize = 18;
            this._clearAllPrimitives.Name = "_clearAllPrimitives";
            this._clearAllPrimitives.Tag = "SideSubMenu";
            // 
            // _menuPanel
            // 
            resources.ApplyResources(this._menuPanel, "_menuPanel");
            this._menuPanel.Controls.Add(this._pointProbe, 0, 0);
            this._menuPanel.Controls.Add(this._rigidPlaneProbe, 0, 1);
            this._menuPanel.Controls.Add(this._thermalProbe, 0, 2);
            this._menuPanel.Controls.Add(this._lineProbe, 0, 3);
            this._menuPanel.Controls.Add(this._chainProbe, 0, 4);
            this._menuPanel.Controls.Add(this._polylineProbe, 0, 5);
            this._menuPanel.Controls.Add(this._forceGauge, 0, 6);
            this._menuPanel.Controls.Add(this._pointGroup, 0, 7);
            this._menuPanel.Controls.Add(this._neckGauge, 0, 8);
            this._menuPanel.Controls.Add(this._strainGauge, 0, 9);
            this._menuPanel.Controls.Add(this._surface, 0, 10);
            this._menuPanel.Controls.Add(this._angleProbe, 0, 11);
            this._menuPanel.Controls.Add(this._shearProbe, 0, 12);
            this._menuPanel.Controls.Add(this._torsionProbe, 0, 13);
            this._menuPanel.Controls.Add(this._areaSelectionLabel, 0, 14);
            this._menuPanel.Controls.Add(this._includeArea, 0, 15);
            this._menuPanel.Controls.Add(this._excludeArea, 0, 16);
            this._menuPanel.Controls.Add(this._includeThermalArea, 0, 18);
            this._menuPanel.Controls.Add(this._excludeThermalArea, 0, 19);
            this._menuPanel.Controls.Add(this._pivField, 0, 20);
            this._menuPanel.Controls.Add(this._crackProbe, 0, 21);
            this._menuPanel.Controls.Add(this._autoTemplate, 0, 23);
            this._menuPanel.Controls.Add(this._clearAllPrimitives, 0, 24);
            this._menuPanel.Controls.Add(this.splitter3, 0, 14);
            this._menuPanel.Controls.Add(this.splitter4, 0, 17);
            this._menuPanel.Controls.Add(this.splitter5, 0, 22);
            this._menuPanel.Name = "_menuPanel";
            // 
            // splitter3
            // 
            resources.ApplyResources(this.splitter3, "splitter3");
            this.splitter3.Name = "splitter3";
            this.splitter3.TabStop = false;
            // 
            // splitter4
            // 
            resources.ApplyResources(this.splitter4, "splitter4");
            this.splitter4.Name = "splitter4";
            this.splitter4.TabStop = false;
            // 
            // splitter5
            // 
            resources.ApplyResources(this.splitter5, "splitter5");
            this.splitter5.Name = "splitter5";
            this.splitter5.TabStop = false;
            // 
            // splitter1
            // 
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.splitter1.TabStop = false;
            // 
            // splitter2
            // 
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            this.splitter2.TabStop = false;
            // 
            // ProbesAndMarkers
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._menuPanel);
            this.Name = "ProbesAndMarkers";
            this._menuPanel.ResumeLayout(false);
            this._menuPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private IconCheckBox _pointProbe;
        private IconCheckBox _rigidPlaneProbe;
        private IconCheckBox _lineProbe;
        private IconCheckBox _polylineProbe;
        private IconCheckBox _chainProbe;
        private IconCheckBox _forceGauge;
        private IconCheckBox _strainGauge;
        private IconCheckBox _surface;
        private IconCheckBox _neckGauge;
        public System.Windows.Forms.Label _areaSelectionLabel;
        private IconCheckBox _includeArea;
        private IconCheckBox _excludeArea;
        private IconCheckBox _includeThermalArea;
        private IconCheckBox _excludeThermalArea;
        private IconCheckBox _pivField;
        private IconCheckBox _pointGroup;
        private IconCheckBox _thermalProbe;
        private IconCheckBox _crackProbe;
        private IconCheckBox _angleProbe;
        private IconCheckBox _shearProbe;
        private IconCheckBox _torsionProbe;
        private IconButton _clearAllPrimitives;
        private IconButton _autoTemplate;
        private System.Windows.Forms.TableLayoutPanel _menuPanel;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Splitter splitter3;
        private System.Windows.Forms.Splitter splitter4;
        private System.Windows.Forms.Splitter splitter5;
    }
}
