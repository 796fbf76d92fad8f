namespace EvraRen.UI.Panels
{
    partial class TensoampSettingsPanel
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

        private void InitializeComponent()
        {
            EvraRen.Domain.Testers.TensoampChannelConfig channel1Config = new EvraRen.Domain.Testers.TensoampChannelConfig();
            EvraRen.Domain.Testers.TensoampChannelConfig channel2Config = new EvraRen.Domain.Testers.TensoampChannelConfig();
            EvraRen.Domain.Testers.TensoampChannelConfig channel4Config = new EvraRen.Domain.Testers.TensoampChannelConfig();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TensoampSettingsPanel));
            EvraRen.Domain.Testers.TensoampChannelConfig channel3Config = new EvraRen.Domain.Testers.TensoampChannelConfig();
            this.tabControl1 = new EvraRen.UI.Controls.EnhancedTabControl();
            this._channel1Tab = new System.Windows.Forms.TabPage();
            this._channel1Settings = new EvraRen.UI.Panels.TensoampChannelSettingsPanel();
            this._channel2Tab = new System.Windows.Forms.TabPage();
            this._channel2Settings = new EvraRen.UI.Panels.TensoampChannelSettingsPanel();
            this._channel3Tab = new System.Windows.Forms.TabPage();
            this._channel4Tab = new System.Windows.Forms.TabPage();
            this._channel4Settings = new EvraRen.UI.Panels.TensoampChannelSettingsPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._dac1V = new System.Windows.Forms.NumericUpDown();
            this._dac2V = new System.Windows.Forms.NumericUpDown();
            this._channel3Settings = new EvraRen.UI.Panels.TensoampChannelSettingsPanel();
            this.tabControl1.SuspendLayout();
            this._channel1Tab.SuspendLayout();
            this._channel2Tab.SuspendLayout();
            this._channel3Tab.SuspendLayout();
            this._channel4Tab.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dac1V)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dac2V)).BeginInit();
            this.SuspendLayout();
            // 
            // tabControl1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.tabControl1, 2);
            this.tabControl1.Controls.Add(this._channel1Tab);
            this.tabControl1.Controls.Add(this._channel2Tab);
            this.tabControl1.Controls.Add(this._channel3Tab);
            this.tabControl1.Controls.Add(this._channel4Tab);
            resources.ApplyResources(this.tabControl1, "tabControl1");
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            // 
            // _channel1Tab
            // 
            this._channel1Tab.Controls.Add(this._channel1Settings);
            resources.ApplyResources(this._channel1Tab, "_channel1Tab");
            this._channel1Tab.Name = "_channel1Tab";
            this._channel1Tab.UseVisualStyleBackColor = true;
            // 
            // _channel1Settings
            // 
            resources.ApplyResources(this._channel1Settings, "_channel1Settings");
            this._channel1Settings.BridgeConfig = EvraRen.Domain.Testers.BridgeConfiguration.FullBridge;
            this._channel1Settings.BridgeSensitivityNv = 1000000;
            channel1Config.BridgeConfiguration = EvraRen.Domain.Testers.BridgeConfiguration.FullBridge;
            channel1Config.EquivalentRange = 4000D;
            channel1Config.ExcitationSource = EvraRen.Domain.Testers.ExcitationSource.Dac1;
            channel1Config.GaugeFactor = 1D;
            channel1Config.GaugeType = EvraRen.Domain.Testers.GaugeType.StrainGaugeMicroStrain;
            channel1Config.InputSensitivityNv = 1000000;
            this._channel1Settings.ChannelConfig = channel1Config;
            this._channel1Settings.ExcitationSource = EvraRen.Domain.Testers.ExcitationSource.Dac1;
            this._channel1Settings.Name = "_channel1Settings";
            this._channel1Settings.SelectedGauge = EvraRen.Domain.Testers.GaugeType.StrainGaugeMicroStrain;
            // 
            // _channel2Tab
            // 
            this._channel2Tab.Controls.Add(this._channel2Settings);
            resources.ApplyResources(this._channel2Tab, "_channel2Tab");
            this._channel2Tab.Name = "_channel2Tab";
            this._channel2Tab.UseVisualStyleBackColor = true;
            // 
            // _channel2Settings
            // 
            resources.ApplyResources(this._channel2Settings, "_channel2Settings");
            this._channel2Settings.BridgeConfig = EvraRen.Domain.Testers.BridgeConfiguration.FullBridge;
            this._channel2Settings.BridgeSensitivityNv = 1000000;
            channel2Config.BridgeConfiguration = EvraRen.Domain.Testers.BridgeConfiguration.FullBridge;
            channel2Config.EquivalentRange = 4000D;
            channel2Config.ExcitationSource = EvraRen.Domain.Testers.ExcitationSource.Dac1;
            channel2Config.GaugeFactor = 1D;
            channel2Config.GaugeType = EvraRen.Domain.Testers.GaugeType.StrainGaugeMicroStrain;
            channel2Config.InputSensitivityNv = 1000000;
            this._channel2Settings.ChannelConfig = channel2Config;
            this._channel2Settings.ExcitationSource = EvraRen.Domain.Testers.ExcitationSource.Dac1;
            this._channel2Settings.Name = "_channel2Settings";
            this._channel2Settings.SelectedGauge = EvraRen.Domain.Testers.GaugeType.StrainGaugeMicroStrain;
            // 
            // _channel3Tab
            // 
            this._channel3Tab.Controls.Add(this._channel3Settings);
            resources.ApplyResources(this._channel3Tab, "_channel3Tab");
            this._channel3Tab.Name = "_channel3Tab";
            this._channel3Tab.UseVisualStyleBackColor = true;
            // 
            // _channel4Tab
            // 
            this._channel4Tab.Controls.Add(this._channel4Settings);
            resources.ApplyResources(this._channel4Tab, "_channel4Tab");
            this._channel4Tab.Name = "_channel4Tab";
            this._channel4Tab.UseVisualStyleBackColor = true;
            // 
            // _channel4Settings
            // 
            resources.ApplyResources(this._channel4Settings, "_channel4Settings");
            this._channel4Settings.BridgeConfig = EvraRen.Domain.Testers.BridgeConfiguration.FullBridge;
            this._channel4Settings.BridgeSensitivityNv = 1000000;
            channel4Config.BridgeConfiguration = EvraRen.Domain.Testers.BridgeConfiguration.FullBridge;
            channel4Config.EquivalentRange = 4000D;
            channel4Config.ExcitationSource = EvraRen.Domain.Testers.ExcitationSource.Dac1;
            channel4Config.GaugeFactor = 1D;
            channel4Config.GaugeType = EvraRen.Domain.Testers.GaugeType.StrainGaugeMicroStrain;
            channel4Config.InputSensitivityNv = 1000000;
            this._channel4Settings.ChannelConfig = channel4Config;
            this._channel4Settings.ExcitationSource = EvraRen.Domain.Testers.ExcitationSource.Dac1;
            this._channel4Settings.Name = "_channel4Settings";
            this._channel4Settings.SelectedGauge = EvraRen.Domain.Testers.GaugeType.StrainGaugeMicroStrain;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.tabControl1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._dac1V, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._dac2V, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _dac1V
            // 
            resources.ApplyResources(this._dac1V, "_dac1V");
            this._dac1V.DecimalPlaces = 1;
            this._dac1V.Maximum = new decimal(new int[] {
            55,
            0,
            0,
            65536});
            this._dac1V.Name = "_dac1V";
            this._dac1V.Value = new decimal(new int[] {
            18,
            0,
            0,
            65536});
            // 
            // _dac2V
            // 
            resources.ApplyResources(this._dac2V, "_dac2V");
            this._dac2V.DecimalPlaces = 1;
            this._dac2V.Maximum = new decimal(new int[] {
            55,
            0,
            0,
            65536});
            this._dac2V.Name = "_dac2V";
            this._dac2V.Value = new decimal(new int[] {
            18,
            0,
            0,
            65536});
            // 
            // _channel3Settings
            // 
            resources.ApplyResources(this._channel3Settings, "_channel3Settings");
            this._channel3Settings.BridgeConfig = EvraRen.Domain.Testers.BridgeConfiguration.FullBridge;
            this._channel3Settings.BridgeSensitivityNv = 1000000;
            channel3Config.BridgeConfiguration = EvraRen.Domain.Testers.BridgeConfiguration.FullBridge;
            channel3Config.EquivalentRange = 4000D;
            channel3Config.ExcitationSource = EvraRen.Domain.Testers.ExcitationSource.Dac1;
            channel3Config.GaugeFactor = 1D;
            channel3Config.GaugeType = EvraRen.Domain.Testers.GaugeType.StrainGaugeMicroStrain;
            channel3Config.InputSensitivityNv = 1000000;
            this._channel3Settings.ChannelConfig = channel3Config;
            this._channel3Settings.ExcitationSource = EvraRen.Domain.Testers.ExcitationSource.Dac1;
            this._channel3Settings.Name = "_channel3Settings";
            this._channel3Settings.SelectedGauge = EvraRen.Domain.Testers.GaugeType.StrainGaugeMicroStrain;
            // 
            // TensoampSettingsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TensoampSettingsPanel";
            this.tabControl1.ResumeLayout(false);
            this._channel1Tab.ResumeLayout(false);
            this._channel1Tab.PerformLayout();
            this._channel2Tab.ResumeLayout(false);
            this._channel2Tab.PerformLayout();
            this._channel3Tab.ResumeLayout(false);
            this._channel3Tab.PerformLayout();
            this._channel4Tab.ResumeLayout(false);
            this._channel4Tab.PerformLayout();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._dac1V)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dac2V)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private EvraRen.UI.Controls.EnhancedTabControl tabControl1;
        private System.Windows.Forms.TabPage _channel1Tab;
        private System.Windows.Forms.TabPage _channel2Tab;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TabPage _channel3Tab;
        private System.Windows.Forms.TabPage _channel4Tab;
        private TensoampChannelSettingsPanel _channel1Settings;
        private TensoampChannelSettingsPanel _channel2Settings;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.NumericUpDown _dac1V;
        private System.Windows.Forms.NumericUpDown _dac2V;
        private TensoampChannelSettingsPanel _channel4Settings;
        private TensoampChannelSettingsPanel _channel3Settings;
    }
}
