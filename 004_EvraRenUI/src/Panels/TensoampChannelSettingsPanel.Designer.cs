namespace EvraRen.UI.Panels
{
    partial class TensoampChannelSettingsPanel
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TensoampChannelSettingsPanel));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this._gaugeType = new EvraRen.UI.Controls.AdjustableComboBox();
            this.label2 = new System.Windows.Forms.Label();
            this._bridgeConfigType = new EvraRen.UI.Controls.AdjustableComboBox();
            this.label3 = new System.Windows.Forms.Label();
            this._excitationVoltageType = new EvraRen.UI.Controls.AdjustableComboBox();
            this.label7 = new System.Windows.Forms.Label();
            this._bridgeSensitivityMV = new System.Windows.Forms.NumericUpDown();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._range = new System.Windows.Forms.NumericUpDown();
            this._gaugeFactor = new System.Windows.Forms.NumericUpDown();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bridgeSensitivityMV)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._range)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._gaugeFactor)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._gaugeType, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._bridgeConfigType, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._excitationVoltageType, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label7, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this._bridgeSensitivityMV, 1, 5);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._range, 1, 4);
            this.tableLayoutPanel1.Controls.Add(this._gaugeFactor, 1, 3);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _gaugeType
            // 
            this._gaugeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._gaugeType.FormattingEnabled = true;
            this._gaugeType.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._gaugeType, "_gaugeType");
            this._gaugeType.Name = "_gaugeType";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _bridgeConfigType
            // 
            this._bridgeConfigType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._bridgeConfigType.FormattingEnabled = true;
            this._bridgeConfigType.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._bridgeConfigType, "_bridgeConfigType");
            this._bridgeConfigType.Name = "_bridgeConfigType";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // _excitationVoltageType
            // 
            this._excitationVoltageType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._excitationVoltageType.FormattingEnabled = true;
            this._excitationVoltageType.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._excitationVoltageType, "_excitationVoltageType");
            this._excitationVoltageType.Name = "_excitationVoltageType";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _bridgeSensitivityMV
            // 
            this._bridgeSensitivityMV.DecimalPlaces = 1;
            resources.ApplyResources(this._bridgeSensitivityMV, "_bridgeSensitivity");
            this._bridgeSensitivityMV.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this._bridgeSensitivityMV.Minimum = new decimal(new int[] {
            1000000,
            0,
            0,
            -2147483648});
            this._bridgeSensitivityMV.Name = "_bridgeSensitivity";
            this._bridgeSensitivityMV.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _range
            // 
            resources.ApplyResources(this._range, "_range");
            this._range.DecimalPlaces = 1;
            this._range.Maximum = new decimal(new int[] {
            10000000,
            0,
            0,
            0});
            this._range.Minimum = new decimal(new int[] {
            10000000,
            0,
            0,
            -2147483648});
            this._range.Name = "_range";
            this._range.Value = new decimal(new int[] {
            4000,
            0,
            0,
            0});
            // 
            // _gaugeFactor
            // 
            this._gaugeFactor.DecimalPlaces = 1;
            resources.ApplyResources(this._gaugeFactor, "_gaugeFactor");
            this._gaugeFactor.Minimum = new decimal(new int[] {
            100,
            0,
            0,
            -2147483648});
            this._gaugeFactor.Name = "_gaugeFactor";
            this._gaugeFactor.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // TensoampChannelSettingsPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "TensoampChannelSettingsPanel";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._bridgeSensitivityMV)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._range)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._gaugeFactor)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private EvraRen.UI.Controls.AdjustableComboBox _gaugeType;
        private System.Windows.Forms.Label label2;
        private EvraRen.UI.Controls.AdjustableComboBox _bridgeConfigType;
        private System.Windows.Forms.Label label3;
        private EvraRen.UI.Controls.AdjustableComboBox _excitationVoltageType;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown _gaugeFactor;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.NumericUpDown _bridgeSensitivityMV;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.NumericUpDown _range;
    }
}
