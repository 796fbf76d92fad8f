using System.ComponentModel;
using System.Windows.Forms;

namespace EvraRen.UI.Controls.Triggers
{
    partial class ConditionItem
    {
        private IContainer components;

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
            this.components = new System.ComponentModel.Container();
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ConditionItem));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._graphDataCmb = new System.Windows.Forms.ComboBox();
            this._removeConditionBtn = new System.Windows.Forms.Button();
            this._valueNum = new NumericUpDownEx();
            this._comparisonTypeCmb = new System.Windows.Forms.ComboBox();
            this._ifLbl = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._valueNum)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._graphDataCmb, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._removeConditionBtn, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this._valueNum, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this._comparisonTypeCmb, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._ifLbl, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _graphDataCmb
            // 
            this._graphDataCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._graphDataCmb.FormattingEnabled = true;
            resources.ApplyResources(this._graphDataCmb, "_graphDataCmb");
            this._graphDataCmb.Name = "_graphDataCmb";
            // 
            // _removeConditionBtn
            // 
            resources.ApplyResources(this._removeConditionBtn, "_removeConditionBtn");
            this._removeConditionBtn.Name = "_removeConditionBtn";
            this.toolTip1.SetToolTip(this._removeConditionBtn, resources.GetString("_removeConditionBtn.ToolTip"));
            this._removeConditionBtn.UseVisualStyleBackColor = true;
            // 
            // _valueNum
            // 
            this._valueNum.DecimalPlaces = 3;
            this._valueNum.IgnoreMouseWheelWhenNotFocused = true;
            resources.ApplyResources(this._valueNum, "_valueNum");
            this._valueNum.Maximum = new decimal(new int[] {
            999999,
            0,
            0,
            0});
            this._valueNum.Minimum = new decimal(new int[] {
            999999,
            0,
            0,
            -2147483648});
            this._valueNum.Name = "_valueNum";
            // 
            // _comparisonTypeCmb
            // 
            this._comparisonTypeCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._comparisonTypeCmb.FormattingEnabled = true;
            this._comparisonTypeCmb.Items.AddRange(new object[] {
            resources.GetString("_comparisonTypeCmb.Items"),
            resources.GetString("_comparisonTypeCmb.Items1")});
            resources.ApplyResources(this._comparisonTypeCmb, "_comparisonTypeCmb");
            this._comparisonTypeCmb.Name = "_comparisonTypeCmb";
            // 
            // _ifLbl
            // 
            resources.ApplyResources(this._ifLbl, "_ifLbl");
            this._ifLbl.Name = "_ifLbl";
            // 
            // ConditionItem
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ConditionItem";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._valueNum)).EndInit();
            this.ResumeLayout(false);
        }

        private TableLayoutPanel tableLayoutPanel1;
        private Label _ifLbl;
        private ComboBox _comparisonTypeCmb;
        private NumericUpDownEx _valueNum;
        private Button _removeConditionBtn;
        private ToolTip toolTip1;
        private ComboBox _graphDataCmb;
    }
}
