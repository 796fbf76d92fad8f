using System.ComponentModel;
using System.Windows.Forms;

namespace EvraRen.UI.Wizards.Controls
{
    partial class CameraPreview
    {
        private IContainer? components;
        private PictureBox? _pictureBox;
        private TableLayoutPanel _tableLayoutPanel;
        private Label _description;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                _pictureBox!.Image?.Dispose(); // Not called by the container
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraPreview));
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._description = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this._tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            this._pictureBox.BackColor = System.Drawing.SystemColors.ActiveBorder;
            this._pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this._pictureBox.Image = ((System.Drawing.Image)(resources.GetObject("_pictureBox.Image")));
            this._pictureBox.Location = new System.Drawing.Point(0, 0);
            this._pictureBox.Margin = new System.Windows.Forms.Padding(0);
            this._pictureBox.Name = "_pictureBox";
            this._pictureBox.Size = new System.Drawing.Size(150, 102);
            this._pictureBox.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
            this._pictureBox.TabIndex = 0;
            this._pictureBox.TabStop = false;
            this._tableLayoutPanel.ColumnCount = 1;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.Controls.Add(this._pictureBox, 0, 0);
            this._tableLayoutPanel.Controls.Add(this._description, 0, 1);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 2;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this._tableLayoutPanel.Size = new System.Drawing.Size(150, 121);
            this._tableLayoutPanel.TabIndex = 1;
            this._description.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this._description.AutoSize = true;
            this._description.Location = new System.Drawing.Point(3, 105);
            this._description.Margin = new System.Windows.Forms.Padding(3);
            this._description.Name = "_text";
            this._description.Size = new System.Drawing.Size(144, 13);
            this._description.TabIndex = 1;
            this._description.Text = "Camera Name";
            this._description.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._tableLayoutPanel);
            this.Name = "WizardCameraPreview";
            this.Size = new System.Drawing.Size(150, 121);
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
