namespace EvraRen.UI.Controls {
    partial class VibrographyGraphsControl {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Forms-generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCode("WinFormsDesigner", "1.0.0.0")]
        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VibrographyGraphsControl));
            this.label1 = new System.Windows.Forms.Label();
            this._frequencyLbl = new System.Windows.Forms.Label();
            this._frequencyPicker = new System.Windows.Forms.TrackBar();
            this._frequencyBox = new System.Windows.Forms.TextBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._phaseOffsetBar = new System.Windows.Forms.TrackBar();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._seriesSelector = new EvraRen.UI.Controls.AdjustableComboBox();
            this._saveChartAsFile = new System.Windows.Forms.SaveFileDialog();
            this._tabControl = new EvraRen.UI.Controls.EnhancedTabControl();
            this.tabPage2 = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this._graphAmplitude = new EvraRen.UI.Charts.StemChart();
            this._graphPhase = new EvraRen.UI.Charts.LineChart();
            this.label8 = new System.Windows.Forms.Label();
            this._amplitudeLbl = new System.Windows.Forms.Label();
            this._amplitudeBox = new System.Windows.Forms.TextBox();
            this._phaseBox = new System.Windows.Forms.TextBox();
            this._phaseLbl = new System.Windows.Forms.Label();
            this._powerEnergyTp = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._powerLbl = new System.Windows.Forms.Label();
            this.splitContainer2 = new System.Windows.Forms.SplitContainer();
            this._graphPower = new EvraRen.UI.Charts.StemChart();
            this._graphEnergy = new EvraRen.UI.Charts.StemChart();
            this._powerBox = new System.Windows.Forms.TextBox();
            this._energyBox = new System.Windows.Forms.TextBox();
            this._energyLbl = new System.Windows.Forms.Label();
            this._campbellDiagramTab = new System.Windows.Forms.TabPage();
            this._campbellDiagram = new EvraRen.UI.Panels.VibrographyCampbellDiagram();
            this._signalInfoTab = new System.Windows.Forms.TabPage();
            this._signalInfoGraph = new EvraRen.UI.Panels.VibrographySignalInfoGraph();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this._averagesInfoLbl = new System.Windows.Forms.Label();
            this._singleSignalInfoPanel = new System.Windows.Forms.TableLayoutPanel();
            this._crestFactorBox = new System.Windows.Forms.TextBox();
            this._rmsBox = new System.Windows.Forms.TextBox();
            this._peakToPeakBox = new System.Windows.Forms.TextBox();
            this._peakBox = new System.Windows.Forms.TextBox();
            this._maximumBox = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this._minimumBox = new System.Windows.Forms.TextBox();
            this._octaveAnalysisReminderLbl = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._frequencyPicker)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._phaseOffsetBar)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this._tabControl.SuspendLayout();
            this.tabPage2.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this._powerEnergyTp.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).BeginInit();
            this.splitContainer2.Panel1.SuspendLayout();
            this.splitContainer2.Panel2.SuspendLayout();
            this.splitContainer2.SuspendLayout();
            this._campbellDiagramTab.SuspendLayout();
            this._signalInfoTab.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this._singleSignalInfoPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _frequencyLbl
            // 
            resources.ApplyResources(this._frequencyLbl, "_frequencyLbl");
            this._frequencyLbl.Name = "_frequencyLbl";
            // 
            // _frequencyPicker
            // 
            resources.ApplyResources(this._frequencyPicker, "_frequencyPicker");
            this._frequencyPicker.LargeChange = 10;
            this._frequencyPicker.Maximum = 100;
            this._frequencyPicker.Name = "_frequencyPicker";
            this._frequencyPicker.TickFrequency = 10;
            this._frequencyPicker.TickStyle = System.Windows.Forms.TickStyle.None;
            // 
            // _frequencyBox
            // 
            resources.ApplyResources(this._frequencyBox, "_frequencyBox");
            this._frequencyBox.Name = "_frequencyBox";
            this._frequencyBox.ReadOnly = true;
            // 
            // _phaseOffsetBar
            // 
            resources.ApplyResources(this._phaseOffsetBar, "_phaseOffsetBar");
            this._phaseOffsetBar.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this._phaseOffsetBar.Maximum = 180;
            this._phaseOffsetBar.Minimum = -180;
            this._phaseOffsetBar.Name = "_phaseOffsetBar";
            this._phaseOffsetBar.TickStyle = System.Windows.Forms.TickStyle.None;
            this._toolTip.SetToolTip(this._phaseOffsetBar, resources.GetString("_phaseOffsetBar.ToolTip"));
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._frequencyLbl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._frequencyPicker, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._seriesSelector, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this._frequencyBox, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 3, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _seriesSelector
            // 
            resources.ApplyResources(this._seriesSelector, "_seriesSelector");
            this._seriesSelector.BorderColor = System.Drawing.Color.Empty;
            this._seriesSelector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._seriesSelector.FormattingEnabled = true;
            this._seriesSelector.IgnoreMouseWheelWhenNotFocused = false;
            this._seriesSelector.Name = "_seriesSelector";
            // 
            // _tabControl
            // 
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.ActiveText = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._tabControl.AutoSelectTabWhenShown = false;
            this._tabControl.Background = System.Drawing.Color.Gray;
            this._tabControl.BackgroundTab = System.Drawing.Color.DarkGray;
            this._tabControl.Border = System.Drawing.Color.DarkGray;
            this._tabControl.BorderSize = 0;
            this._tabControl.Controls.Add(this.tabPage2);
            this._tabControl.Controls.Add(this._powerEnergyTp);
            this._tabControl.Controls.Add(this._campbellDiagramTab);
            this._tabControl.Controls.Add(this._signalInfoTab);
            this._tabControl.DividerSize = 1;
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.InActiveTab = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this._tabControl.InActiveText = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // tabPage2
            // 
            this.tabPage2.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this.tabPage2, "tabPage2");
            this.tabPage2.Name = "tabPage2";
            this.tabPage2.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.splitContainer1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._phaseOffsetBar, 5, 1);
            this.tableLayoutPanel2.Controls.Add(this.label8, 4, 1);
            this.tableLayoutPanel2.Controls.Add(this._amplitudeLbl, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this._amplitudeBox, 1, 1);
            this.tableLayoutPanel2.Controls.Add(this._phaseBox, 3, 1);
            this.tableLayoutPanel2.Controls.Add(this._phaseLbl, 2, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // splitContainer1
            // 
            this.splitContainer1.BackColor = System.Drawing.Color.Gray;
            this.tableLayoutPanel2.SetColumnSpan(this.splitContainer1, 6);
            resources.ApplyResources(this.splitContainer1, "splitContainer1");
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this._graphAmplitude);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this._graphPhase);
            // 
            // _graphAmplitude
            // 
            this._graphAmplitude.BaseValue = 0D;
            resources.ApplyResources(this._graphAmplitude, "_graphAmplitude");
            this._graphAmplitude.HighQualityPointCount = 0;
            this._graphAmplitude.IsEnabledHPan = true;
            this._graphAmplitude.IsEnabledHZoom = true;
            this._graphAmplitude.IsEnabledVPan = false;
            this._graphAmplitude.IsEnabledVZoom = false;
            this._graphAmplitude.Name = "_graphAmplitude";
            this._graphAmplitude.NumberOfDecimalPlaces = 4;
            this._graphAmplitude.Title = null;
            this._graphAmplitude.UseExactNumberOfDecimalPlaces = false;
            this._graphAmplitude.UseSuperExponentialFormat = false;
            // 
            // _graphPhase
            // 
            resources.ApplyResources(this._graphPhase, "_graphPhase");
            this._graphPhase.HighlightedSymbolSize = 5D;
            this._graphPhase.HighQualityPointCount = 0;
            this._graphPhase.IsEnabledHPan = true;
            this._graphPhase.IsEnabledHZoom = true;
            this._graphPhase.IsEnabledVPan = false;
            this._graphPhase.IsEnabledVZoom = false;
            this._graphPhase.Name = "_graphPhase";
            this._graphPhase.NumberOfDecimalPlaces = 4;
            this._graphPhase.Title = null;
            this._graphPhase.UseExactNumberOfDecimalPlaces = false;
            this._graphPhase.UseSuperExponentialFormat = false;
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // _amplitudeLbl
            // 
            resources.ApplyResources(this._amplitudeLbl, "_amplitudeLbl");
            this._amplitudeLbl.Name = "_amplitudeLbl";
            // 
            // _amplitudeBox
            // 
            resources.ApplyResources(this._amplitudeBox, "_amplitudeBox");
            this._amplitudeBox.Name = "_amplitudeBox";
            this._amplitudeBox.ReadOnly = true;
            // 
            // _phaseBox
            // 
            resources.ApplyResources(this._phaseBox, "_phaseBox");
            this._phaseBox.Name = "_phaseBox";
            this._phaseBox.ReadOnly = true;
            // 
            // _phaseLbl
            // 
            resources.ApplyResources(this._phaseLbl, "_phaseLbl");
            this._phaseLbl.Name = "_phaseLbl";
            // 
            // _powerEnergyTp
            // 
            this._powerEnergyTp.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this._powerEnergyTp, "_powerEnergyTp");
            this._powerEnergyTp.Name = "_powerEnergyTp";
            this._powerEnergyTp.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this._powerLbl, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this.splitContainer2, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._powerBox, 1, 1);
            this.tableLayoutPanel3.Controls.Add(this._energyBox, 3, 1);
            this.tableLayoutPanel3.Controls.Add(this._energyLbl, 2, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // _powerLbl
            // 
            resources.ApplyResources(this._powerLbl, "_powerLbl");
            this._powerLbl.Name = "_powerLbl";
            // 
            // splitContainer2
            // 
            this.splitContainer2.BackColor = System.Drawing.Color.Gray;
            this.tableLayoutPanel3.SetColumnSpan(this.splitContainer2, 4);
            resources.ApplyResources(this.splitContainer2, "splitContainer2");
            this.splitContainer2.Name = "splitContainer2";
            // 
            // splitContainer2.Panel1
            // 
            this.splitContainer2.Panel1.Controls.Add(this._graphPower);
            // 
            // splitContainer2.Panel2
            // 
            this.splitContainer2.Panel2.Controls.Add(this._graphEnergy);
            // 
            // _graphPower
            // 
            this._graphPower.BaseValue = 0D;
            resources.ApplyResources(this._graphPower, "_graphPower");
            this._graphPower.HighQualityPointCount = 0;
            this._graphPower.IsEnabledHPan = true;
            this._graphPower.IsEnabledHZoom = true;
            this._graphPower.IsEnabledVPan = false;
            this._graphPower.IsEnabledVZoom = false;
            this._graphPower.Name = "_graphPower";
            this._graphPower.NumberOfDecimalPlaces = 4;
            this._graphPower.Title = null;
            this._graphPower.UseExactNumberOfDecimalPlaces = false;
            this._graphPower.UseSuperExponentialFormat = false;
            // 
            // _graphEnergy
            // 
            this._graphEnergy.BaseValue = 0D;
            resources.ApplyResources(this._graphEnergy, "_graphEnergy");
            this._graphEnergy.HighQualityPointCount = 0;
            this._graphEnergy.IsEnabledHPan = true;
            this._graphEnergy.IsEnabledHZoom = true;
            this._graphEnergy.IsEnabledVPan = false;
            this._graphEnergy.IsEnabledVZoom = false;
            this._graphEnergy.Name = "_graphEnergy";
            this._graphEnergy.NumberOfDecimalPlaces = 4;
            this._graphEnergy.Title = null;
            this._graphEnergy.UseExactNumberOfDecimalPlaces = false;
            this._graphEnergy.UseSuperExponentialFormat = false;
            // 
            // _powerBox
            // 
            resources.ApplyResources(this._powerBox, "_powerBox");
            this._powerBox.Name = "_powerBox";
            this._powerBox.ReadOnly = true;
            // 
            // _energyBox
            // 
            resources.ApplyResources(this._energyBox, "_energyBox");
            this._energyBox.Name = "_energyBox";
            this._energyBox.ReadOnly = true;
            // 
            // _energyLbl
            // 
            resources.ApplyResources(this._energyLbl, "_energyLbl");
            this._energyLbl.Name = "_energyLbl";
            // 
            // _campbellDiagramTab
            // 
            this._campbellDiagramTab.Controls.Add(this._campbellDiagram);
            resources.ApplyResources(this._campbellDiagramTab, "_campbellDiagramTab");
            this._campbellDiagramTab.Name = "_campbellDiagramTab";
            this._campbellDiagramTab.UseVisualStyleBackColor = true;
            // 
            // _campbellDiagram
            // 
            this._campbellDiagram.Dock = System.Windows.Forms.DockStyle.Fill;
            resources.ApplyResources(this._campbellDiagram, "_campbellDiagram");
            this._campbellDiagram.Id = null;
            this._campbellDiagram.Link = null;
            this._campbellDiagram.Name = "_campbellDiagram";
            this._campbellDiagram.VetoWindowClose = false;
            // 
            // _signalInfoTab
            // 
            this._signalInfoTab.Controls.Add(this.tableLayoutPanel5);
            resources.ApplyResources(this._signalInfoTab, "_signalInfoTab");
            this._signalInfoTab.Name = "_signalInfoTab";
            this._signalInfoTab.UseVisualStyleBackColor = true;
            // 
            // _signalInfoGraph
            // 
            this._signalInfoGraph.Dock = System.Windows.Forms.DockStyle.Fill;
            resources.ApplyResources(this._signalInfoGraph, "_signalInfoGraph");
            this._signalInfoGraph.Id = null;
            this._signalInfoGraph.Link = null;
            this._signalInfoGraph.Name = "_signalInfoGraph";
            this._signalInfoGraph.VetoWindowClose = false;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this._averagesInfoLbl, 0, 2);
            this.tableLayoutPanel5.Controls.Add(this._singleSignalInfoPanel, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this._signalInfoGraph, 0, 1);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // _averagesInfoLbl
            // 
            resources.ApplyResources(this._averagesInfoLbl, "_averagesInfoLbl");
            this._averagesInfoLbl.Name = "_averagesInfoLbl";
            // 
            // _singleSignalInfoPanel
            // 
            resources.ApplyResources(this._singleSignalInfoPanel, "_singleSignalInfoPanel");
            this._singleSignalInfoPanel.Controls.Add(this._crestFactorBox, 1, 5);
            this._singleSignalInfoPanel.Controls.Add(this._rmsBox, 1, 4);
            this._singleSignalInfoPanel.Controls.Add(this._peakToPeakBox, 1, 3);
            this._singleSignalInfoPanel.Controls.Add(this._peakBox, 1, 2);
            this._singleSignalInfoPanel.Controls.Add(this._maximumBox, 1, 1);
            this._singleSignalInfoPanel.Controls.Add(this.label2, 0, 0);
            this._singleSignalInfoPanel.Controls.Add(this.label3, 0, 1);
            this._singleSignalInfoPanel.Controls.Add(this.label4, 0, 2);
            this._singleSignalInfoPanel.Controls.Add(this.label5, 0, 3);
            this._singleSignalInfoPanel.Controls.Add(this.label6, 0, 4);
            this._singleSignalInfoPanel.Controls.Add(this.label7, 0, 5);
            this._singleSignalInfoPanel.Controls.Add(this._minimumBox, 1, 0);
            this._singleSignalInfoPanel.Name = "_singleSignalInfoPanel";
            // 
            // _crestFactorBox
            // 
            resources.ApplyResources(this._crestFactorBox, "_crestFactorBox");
            this._crestFactorBox.Name = "_crestFactorBox";
            this._crestFactorBox.ReadOnly = true;
            // 
            // _rmsBox
            // 
            resources.ApplyResources(this._rmsBox, "_rmsBox");
            this._rmsBox.Name = "_rmsBox";
            this._rmsBox.ReadOnly = true;
            // 
            // _peakToPeakBox
            // 
            resources.ApplyResources(this._peakToPeakBox, "_peakToPeakBox");
            this._peakToPeakBox.Name = "_peakToPeakBox";
            this._peakToPeakBox.ReadOnly = true;
            // 
            // _peakBox
            // 
            resources.ApplyResources(this._peakBox, "_peakBox");
            this._peakBox.Name = "_peakBox";
            this._peakBox.ReadOnly = true;
            // 
            // _maximumBox
            // 
            resources.ApplyResources(this._maximumBox, "_maximumBox");
            this._maximumBox.Name = "_maximumBox";
            this._maximumBox.ReadOnly = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _minimumBox
            // 
            resources.ApplyResources(this._minimumBox, "_minimumBox");
            this._minimumBox.Name = "_minimumBox";
            this._minimumBox.ReadOnly = true;
            // 
            // _octaveAnalysisReminderLbl
            // 
            resources.ApplyResources(this._octaveAnalysisReminderLbl, "_octaveAnalysisReminderLbl");
            this._octaveAnalysisReminderLbl.ForeColor = System.Drawing.Color.Red;
            this._octaveAnalysisReminderLbl.Name = "_octaveAnalysisReminderLbl";
            // 
            // VibrographyGraphsControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._octaveAnalysisReminderLbl);
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "VibrographyGraphsControl";
            ((System.ComponentModel.ISupportInitialize)(this._frequencyPicker)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._phaseOffsetBar)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._tabControl.ResumeLayout(false);
            this.tabPage2.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this._powerEnergyTp.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.splitContainer2.Panel1.ResumeLayout(false);
            this.splitContainer2.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer2)).EndInit();
            this.splitContainer2.ResumeLayout(false);
            this._campbellDiagramTab.ResumeLayout(false);
            this._signalInfoTab.ResumeLayout(false);
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this._singleSignalInfoPanel.ResumeLayout(false);
            this._singleSignalInfoPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label _frequencyLbl;
        private System.Windows.Forms.TrackBar _frequencyPicker;
        private System.Windows.Forms.TextBox _frequencyBox;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.SaveFileDialog _saveChartAsFile;
        private EnhancedTabControl _tabControl;
        private System.Windows.Forms.TabPage tabPage2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private Charts.StemChart _graphAmplitude;
        private Charts.LineChart _graphPhase;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label _amplitudeLbl;
        private System.Windows.Forms.TextBox _amplitudeBox;
        private System.Windows.Forms.TextBox _phaseBox;
        private System.Windows.Forms.Label _phaseLbl;
        private AdjustableComboBox _seriesSelector;
        private System.Windows.Forms.TrackBar _phaseOffsetBar;
        private System.Windows.Forms.TabPage _powerEnergyTp;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.Label _powerLbl;
        private System.Windows.Forms.SplitContainer splitContainer2;
        private Charts.StemChart _graphPower;
        private Charts.StemChart _graphEnergy;
        private System.Windows.Forms.TextBox _powerBox;
        private System.Windows.Forms.TextBox _energyBox;
        private System.Windows.Forms.Label _energyLbl;
        private System.Windows.Forms.TabPage _campbellDiagramTab;
        private Panels.VibrographyCampbellDiagram _campbellDiagram;
        private System.Windows.Forms.TabPage _signalInfoTab;
        private System.Windows.Forms.Label _averagesInfoLbl;
        private System.Windows.Forms.TableLayoutPanel _singleSignalInfoPanel;
        private System.Windows.Forms.TextBox _crestFactorBox;
        private System.Windows.Forms.TextBox _rmsBox;
        private System.Windows.Forms.TextBox _peakToPeakBox;
        private System.Windows.Forms.TextBox _peakBox;
        private System.Windows.Forms.TextBox _maximumBox;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox _minimumBox;
        private System.Windows.Forms.Label _octaveAnalysisReminderLbl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private Panels.VibrographySignalInfoGraph _signalInfoGraph;
    }
}
