using System.ComponentModel;
using System.Windows.Forms;

namespace EvraRen.UI.Wizards.Controls
{
    partial class CamerasUnit
    {
        private IContainer components;
        private FlowLayoutPanel _flowPreviewPanel;
        private PictureBox _addCameraPreviewIcon;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CamerasUnit));
            this._flowPreviewPanel = new System.Windows.Forms.FlowLayoutPanel();
            this._addCameraPreviewIcon = new System.Windows.Forms.PictureBox();
            this._flowPreviewPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._addCameraPreviewIcon)).BeginInit();
            this.SuspendLayout();
            this._flowPreviewPanel.AllowDrop = true;
            this._flowPreviewPanel.AutoSize = true;
            this._flowPreviewPanel.Controls.Add(this._addCameraPreviewIcon);
            this._flowPreviewPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._flowPreviewPanel.Location = new System.Drawing.Point(0, 0);
            this._flowPreviewPanel.Name = "_flowPreviewPanel";
            this._flowPreviewPanel.Size = new System.Drawing.Size(70, 70);
            this._flowPreviewPanel.TabIndex = 0;
            this._addCameraPreviewIcon.Image = ((System.Drawing.Image)(resources.GetObject("_addCameraPreviewIcon.Image")));
            this._addCameraPreviewIcon.Location = new System.Drawing.Point(10, 10);
            this._addCameraPreviewIcon.Margin = new System.Windows.Forms.Padding(10);
            this._addCameraPreviewIcon.Name = "_addCameraPreviewIcon";
            this._addCameraPreviewIcon.Size = new System.Drawing.Size(50, 50);
            this._addCameraPreviewIcon.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._addCameraPreviewIcon.TabIndex = 1;
            this._addCameraPreviewIcon.TabStop = false;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this._flowPreviewPanel);
            this.Name = "WizardCamerasUnit";
            this.Size = new System.Drawing.Size(70, 70);
            this._flowPreviewPanel.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._addCameraPreviewIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
