using System.ComponentModel;

using EvraRen.Utilities;

namespace EvraRen.UI.Panels.TestControl
{
    partial class TestTerminationPanel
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

        #region Component Designer generated code
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestTerminationPanel));
            this.tableLayoutPanel10 = new System.Windows.Forms.TableLayoutPanel();
            this._enableChannelSupervision = new System.Windows.Forms.CheckBox();
            this._chnlSupervisionParams = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this._additionalSupervisionCondition = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this.label18 = new System.Windows.Forms.Label();
            this.label16 = new System.Windows.Forms.Label();
            this._additionalSupervisionSensor = new EvraRen.UI.Controls.AdjustableComboBox();
            this.label17 = new System.Windows.Forms.Label();
            this._additionalTerminationCondition = new EvraRen.UI.Controls.AdjustableComboBox();
            this._additionalSupervisionLimit = new EvraRen.UI.Controls.NumericUpDownEx();
            this._supervisionSensor = new EvraRen.UI.Controls.AdjustableComboBox();
            this.label24 = new System.Windows.Forms.Label();
            this.label26 = new System.Windows.Forms.Label();
            this._supervisionLimit = new EvraRen.UI.Controls.NumericUpDownEx();
            this.label25 = new System.Windows.Forms.Label();
            this._terminationCondition = new EvraRen.UI.Controls.AdjustableComboBox();
            this._enableAdditionalCond = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel10.SuspendLayout();
            this._chnlSupervisionParams.SuspendLayout();
            this.tableLayoutPanel5.SuspendLayout();
            this._additionalSupervisionCondition.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._additionalSupervisionLimit)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._supervisionLimit)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel10
            // 
            resources.ApplyResources(this.tableLayoutPanel10, "tableLayoutPanel10");
            this.tableLayoutPanel10.Controls.Add(this._enableChannelSupervision, 0, 0);
            this.tableLayoutPanel10.Controls.Add(this._chnlSupervisionParams, 0, 1);
            this.tableLayoutPanel10.Name = "tableLayoutPanel10";
            // 
            // _enableChannelSupervision
            // 
            resources.ApplyResources(this._enableChannelSupervision, "_enableChannelSupervision");
            this._enableChannelSupervision.Name = "_enableChannelSupervision";
            this._enableChannelSupervision.UseVisualStyleBackColor = true;
            // 
            // _chnlSupervisionParams
            // 
            resources.ApplyResources(this._chnlSupervisionParams, "_chnlSupervisionParams");
            this._chnlSupervisionParams.Controls.Add(this.tableLayoutPanel5);
            this._chnlSupervisionParams.Name = "_chnlSupervisionParams";
            this._chnlSupervisionParams.TabStop = false;
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this._additionalSupervisionCondition, 0, 4);
            this.tableLayoutPanel5.Controls.Add(this._supervisionSensor, 1, 0);
            this.tableLayoutPanel5.Controls.Add(this.label24, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this.label26, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this._supervisionLimit, 1, 2);
            this.tableLayoutPanel5.Controls.Add(this.label25, 0, 2);
            this.tableLayoutPanel5.Controls.Add(this._terminationCondition, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this._enableAdditionalCond, 0, 3);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // _additionalSupervisionCondition
            // 
            resources.ApplyResources(this._additionalSupervisionCondition, "_additionalSupervisionCondition");
            this.tableLayoutPanel5.SetColumnSpan(this._additionalSupervisionCondition, 2);
            this._additionalSupervisionCondition.Controls.Add(this.tableLayoutPanel4);
            this._additionalSupervisionCondition.Name = "_additionalSupervisionCondition";
            this._additionalSupervisionCondition.TabStop = false;
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this.label18, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this.label16, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this._additionalSupervisionSensor, 1, 0);
            this.tableLayoutPanel4.Controls.Add(this.label17, 0, 1);
            this.tableLayoutPanel4.Controls.Add(this._additionalTerminationCondition, 1, 1);
            this.tableLayoutPanel4.Controls.Add(this._additionalSupervisionLimit, 1, 2);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // label18
            // 
            resources.ApplyResources(this.label18, "label18");
            this.label18.Name = "label18";
            // 
            // label16
            // 
            resources.ApplyResources(this.label16, "label16");
            this.label16.Name = "label16";
            // 
            // _additionalSupervisionSensor
            // 
            this._additionalSupervisionSensor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._additionalSupervisionSensor.FormattingEnabled = true;
            this._additionalSupervisionSensor.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._additionalSupervisionSensor, "_additionalSupervisionSensor");
            this._additionalSupervisionSensor.Name = "_additionalSupervisionSensor";
            // 
            // label17
            // 
            resources.ApplyResources(this.label17, "label17");
            this.label17.Name = "label17";
            // 
            // _additionalTerminationCondition
            // 
            this._additionalTerminationCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._additionalTerminationCondition.FormattingEnabled = true;
            this._additionalTerminationCondition.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._additionalTerminationCondition, "_additionalTerminationCondition");
            this._additionalTerminationCondition.Name = "_additionalTerminationCondition";
            // 
            // _additionalSupervisionLimit
            // 
            this._additionalSupervisionLimit.DecimalPlaces = 2;
            this._additionalSupervisionLimit.IgnoreMouseWheelWhenNotFocused = false;
            this._additionalSupervisionLimit.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this._additionalSupervisionLimit, "_additionalSupervisionLimit");
            this._additionalSupervisionLimit.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this._additionalSupervisionLimit.Minimum = new decimal(new int[] {
            1000000000,
            0,
            0,
            -2147483648});
            this._additionalSupervisionLimit.Name = "_additionalSupervisionLimit";
            // 
            // _supervisionSensor
            // 
            this._supervisionSensor.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._supervisionSensor.FormattingEnabled = true;
            this._supervisionSensor.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._supervisionSensor, "_supervisionSensor");
            this._supervisionSensor.Name = "_supervisionSensor";
            // 
            // label24
            // 
            resources.ApplyResources(this.label24, "label24");
            this.label24.Name = "label24";
            // 
            // label26
            // 
            resources.ApplyResources(this.label26, "label26");
            this.label26.Name = "label26";
            // 
            // _supervisionLimit
            // 
            this._supervisionLimit.DecimalPlaces = 2;
            this._supervisionLimit.IgnoreMouseWheelWhenNotFocused = false;
            this._supervisionLimit.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
            resources.ApplyResources(this._supervisionLimit, "_supervisionLimit");
            this._supervisionLimit.Maximum = new decimal(new int[] {
            100000000,
            0,
            0,
            0});
            this._supervisionLimit.Minimum = new decimal(new int[] {
            1000000000,
            0,
            0,
            -2147483648});
            this._supervisionLimit.Name = "_supervisionLimit";
            // 
            // label25
            // 
            resources.ApplyResources(this.label25, "label25");
            this.label25.Name = "label25";
            // 
            // _terminationCondition
            // 
            this._terminationCondition.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._terminationCondition.FormattingEnabled = true;
            this._terminationCondition.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._terminationCondition, "_terminationCondition");
            this._terminationCondition.Name = "_terminationCondition";
            // 
            // _enableAdditionalCond
            // 
            resources.ApplyResources(this._enableAdditionalCond, "_enableAdditionalCond");
            this.tableLayoutPanel5.SetColumnSpan(this._enableAdditionalCond, 2);
            this._enableAdditionalCond.Name = "_enableAdditionalCond";
            this._enableAdditionalCond.UseVisualStyleBackColor = true;
            // 
            // $this
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel10);
            this.Name = "TestTerminationPanel";
            this.tableLayoutPanel10.ResumeLayout(false);
            this.tableLayoutPanel10.PerformLayout();
            this._chnlSupervisionParams.ResumeLayout(false);
            this._chnlSupervisionParams.PerformLayout();
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            this._additionalSupervisionCondition.ResumeLayout(false);
            this._additionalSupervisionCondition.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.tableLayoutPanel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._additionalSupervisionLimit)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._supervisionLimit)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel10;
        private System.Windows.Forms.CheckBox _enableChannelSupervision;
        private System.Windows.Forms.GroupBox _chnlSupervisionParams;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.GroupBox _additionalSupervisionCondition;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.Label label16;
        private EvraRen.UI.Controls.AdjustableComboBox _additionalSupervisionSensor;
        private System.Windows.Forms.Label label17;
        private EvraRen.UI.Controls.AdjustableComboBox _additionalTerminationCondition;
        private EvraRen.UI.Controls.NumericUpDownEx _additionalSupervisionLimit;
        private EvraRen.UI.Controls.AdjustableComboBox _supervisionSensor;
        private System.Windows.Forms.Label label24;
        private System.Windows.Forms.Label label26;
        private EvraRen.UI.Controls.NumericUpDownEx _supervisionLimit;
        private System.Windows.Forms.Label label25;
        private EvraRen.UI.Controls.AdjustableComboBox _terminationCondition;
        private System.Windows.Forms.CheckBox _enableAdditionalCond;
    }
}
