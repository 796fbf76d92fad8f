using System.ComponentModel;
using System.Windows.Forms;

namespace EvraRen.UI.Controls.Triggers
{
    partial class AndOrItem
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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(AndOrItem));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._andBtn = new System.Windows.Forms.RadioButton();
            this._orBtn = new System.Windows.Forms.RadioButton();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._andBtn, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._orBtn, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _andBtn
            // 
            resources.ApplyResources(this._andBtn, "_andBtn");
            this._andBtn.Checked = true;
            this._andBtn.Name = "_andBtn";
            this._andBtn.TabStop = true;
            this._andBtn.UseVisualStyleBackColor = true;
            // 
            // _orBtn
            // 
            resources.ApplyResources(this._orBtn, "_orBtn");
            this._orBtn.Name = "_orBtn";
            this._orBtn.UseVisualStyleBackColor = true;
            // 
            // AndOrItem
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "AndOrItem";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        private TableLayoutPanel tableLayoutPanel1;
        private RadioButton _andBtn;
        private RadioButton _orBtn;
    }
}
