using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.Presenter.Base.Services;
using EvraRen.UI.Controls;

namespace EvraRen.UI.Wizards.Controls
{
    partial class CheckableCamerasUnit
    {
        private IContainer components;
        private FlowLayoutPanel _flowPanel;
        private CheckBox _isBlocking;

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
            this._flowPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._isBlocking = new System.Windows.Forms.CheckBox();
            this._flowPanel.SuspendLayout();
            this.SuspendLayout();
            this._flowPanel.AutoSize = true;
            this._flowPanel.Controls.Add(this._isBlocking);
            this._flowPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowPanel.Location = new System.Drawing.Point(0, 0);
            this._flowPanel.Name = "_flowPanel";
            this._flowPanel.Size = new System.Drawing.Size(21, 20);
            this._flowPanel.TabIndex = 0;
            this._isBlocking.AutoSize = true;
            this._isBlocking.Location = new System.Drawing.Point(3, 3);
            this._isBlocking.Name = "_isBlocking";
            this._isBlocking.Size = new System.Drawing.Size(15, 14);
            this._isBlocking.TabIndex = 0;
            this._isBlocking.UseVisualStyleBackColor = true;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this._flowPanel);
            this.Name = "CheckableCamerasUnit";
            this.Size = new System.Drawing.Size(21, 20);
            this._flowPanel.ResumeLayout(false);
            this._flowPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
