namespace EvraRen.UI.Dialogs
{
    partial class TensoampSettingsDialog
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TensoampSettingsDialog));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._apply = new FontMercury.Sharp.IconButton();
            this._cancel = new FontMercury.Sharp.IconButton();
            this._tensoampSettingsPanel = new EvraRen.UI.Panels.TensoampSettingsPanel();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this._apply);
            this.flowLayoutPanel1.Controls.Add(this._cancel);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _apply
            // 
            this._apply.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._apply, "_apply");
            this._apply.IconChar = FontMercury.Sharp.IconChar.None;
            this._apply.IconColor = System.Drawing.Color.Black;
            this._apply.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._apply.Name = "_apply";
            this._apply.UseVisualStyleBackColor = true;
            // 
            // _cancel
            // 
            this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancel, "_cancel");
            this._cancel.IconChar = FontMercury.Sharp.IconChar.None;
            this._cancel.IconColor = System.Drawing.Color.Black;
            this._cancel.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._cancel.Name = "_cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _tensoampSettingsPanel
            // 
            resources.ApplyResources(this._tensoampSettingsPanel, "_tensoampSettingsPanel");
            this._tensoampSettingsPanel.Name = "_tensoampSettingsPanel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._tensoampSettingsPanel, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // TensoampSettingsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancel;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TensoampSettingsDialog";
            this.ShowIcon = false;
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private EvraRen.UI.Panels.TensoampSettingsPanel _tensoampSettingsPanel;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private FontMercury.Sharp.IconButton _apply;
        private FontMercury.Sharp.IconButton _cancel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
    }
}
