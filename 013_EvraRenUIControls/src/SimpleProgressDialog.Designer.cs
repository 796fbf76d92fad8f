namespace EvraRen.UI.Controls
{
    partial class SimpleProgressDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Component Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this._progressDescription = new System.Windows.Forms.Label();
            this._textBoxLog = new System.Windows.Forms.TextBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._progressBar = new ColorProgressBar2();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _progressDescription
            // 
            this._progressDescription.AutoSize = true;
            this._progressDescription.Location = new System.Drawing.Point(12, 12);
            this._progressDescription.Margin = new System.Windows.Forms.Padding(3);
            this._progressDescription.Name = "_progressDescription";
            this._progressDescription.Size = new System.Drawing.Size(68, 13);
            this._progressDescription.TabIndex = 0;
            this._progressDescription.Text = "CustomLabel";
            this._progressDescription.Visible = false;
            // 
            // _textBoxLog
            // 
            this._textBoxLog.Location = new System.Drawing.Point(12, 62);
            this._textBoxLog.Multiline = true;
            this._textBoxLog.Name = "_textBoxLog";
            this._textBoxLog.ReadOnly = true;
            this._textBoxLog.Size = new System.Drawing.Size(360, 122);
            this._textBoxLog.TabIndex = 2;
            this._textBoxLog.Visible = false;
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this._progressDescription);
            this.flowLayoutPanel1.Controls.Add(this._progressBar);
            this.flowLayoutPanel1.Controls.Add(this._textBoxLog);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Padding = new System.Windows.Forms.Padding(9);
            this.flowLayoutPanel1.Size = new System.Drawing.Size(384, 198);
            this.flowLayoutPanel1.TabIndex = 3;
            this.flowLayoutPanel1.WrapContents = false;
            // 
            // _progressBar
            // 
            this._progressBar.BarColor = System.Drawing.Color.Silver;
            this._progressBar.BorderColor = System.Drawing.Color.Black;
            this._progressBar.FillStyle = ColorProgressBar2.FillStyles.Marquee;
            this._progressBar.Location = new System.Drawing.Point(12, 31);
            this._progressBar.Maximum = 100;
            this._progressBar.Minimum = 0;
            this._progressBar.Name = "_progressBar";
            this._progressBar.Size = new System.Drawing.Size(360, 25);
            this._progressBar.Step = 10;
            this._progressBar.TabIndex = 1;
            this._progressBar.Value = 0;
            // 
            // SimpleProgressDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(384, 198);
            this.ControlBox = false;
            this.Controls.Add(this.flowLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SimpleProgressDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SimpleProgressDialog_FormClosing);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private ColorProgressBar2 _progressBar;
        private System.Windows.Forms.TextBox _textBoxLog;
        private System.Windows.Forms.Label _progressDescription;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    }
}
