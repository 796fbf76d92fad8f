using System.ComponentModel;
using System.Windows.Forms;

namespace EvraRen.UI.Controls.Triggers
{
    partial class EffectItem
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(EffectItem));
            this._valueNum = new NumericUpDownEx();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._sceneNum = new NumericUpDownEx();
            this._sceneLbl = new System.Windows.Forms.Label();
            this._toLbl = new System.Windows.Forms.Label();
            this._targetCmb = new System.Windows.Forms.ComboBox();
            this._setLbl = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._valueNum)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._sceneNum)).BeginInit();
            this.SuspendLayout();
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
            this._valueNum.Name = "_valueNum";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._sceneNum, 5, 0);
            this.tableLayoutPanel1.Controls.Add(this._sceneLbl, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this._valueNum, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this._toLbl, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._targetCmb, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._setLbl, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _sceneNum
            // 
            this._sceneNum.IgnoreMouseWheelWhenNotFocused = true;
            resources.ApplyResources(this._sceneNum, "_sceneNum");
            this._sceneNum.Name = "_sceneNum";
            // 
            // _sceneLbl
            // 
            resources.ApplyResources(this._sceneLbl, "_sceneLbl");
            this._sceneLbl.Name = "_sceneLbl";
            // 
            // _toLbl
            // 
            resources.ApplyResources(this._toLbl, "_toLbl");
            this._toLbl.Name = "_toLbl";
            // 
            // _targetCmb
            // 
            this._targetCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._targetCmb.FormattingEnabled = true;
            this._targetCmb.Items.AddRange(new object[] {
            resources.GetString("_targetCmb.Items"),
            resources.GetString("_targetCmb.Items1")});
            resources.ApplyResources(this._targetCmb, "_targetCmb");
            this._targetCmb.Name = "_targetCmb";
            // 
            // _setLbl
            // 
            resources.ApplyResources(this._setLbl, "_setLbl");
            this._setLbl.Name = "_setLbl";
            // 
            // EffectItem
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "EffectItem";
            ((System.ComponentModel.ISupportInitialize)(this._valueNum)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._sceneNum)).EndInit();
            this.ResumeLayout(false);

        }

        private NumericUpDownEx _valueNum;
        private TableLayoutPanel tableLayoutPanel1;
        private Label _toLbl;
        private ComboBox _targetCmb;
        private Label _setLbl;
        private NumericUpDownEx _sceneNum;
        private Label _sceneLbl;
    }
}
