namespace EvraRen.UI.Dialogs
{
    partial class SettingsDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsDialog));
            this._close = new FontMercury.Sharp.IconButton();
            this._computationSettingsSaveAsDefaultsBtn = new FontMercury.Sharp.IconButton();
            this._settingsTabControl = new EvraRen.UI.Controls.EnhancedTabControl();
            this._systemSettingsTab = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._systemSettingsFactoryResetBtn = new FontMercury.Sharp.IconButton();
            this._systemSettingsDisplay = new EvraRen.UI.Controls.RichPropertyDisplay();
            this._presentationSettingsTab = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._presentationSettingsDisplay = new EvraRen.UI.Controls.RichPropertyDisplay();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._presentationSettingsFactoryResetBtn = new FontMercury.Sharp.IconButton();
            this._presentationSettingsSaveAsDefaultsBtn = new FontMercury.Sharp.IconButton();
            this._presentationSettingsLoadDefaultsBtn = new FontMercury.Sharp.IconButton();
            this._presentationSettingsNotAvailableLbl = new System.Windows.Forms.Label();
            this._computationSettingsTab = new System.Windows.Forms.TabPage();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._computationSettingsDisplay = new EvraRen.UI.Controls.RichPropertyDisplay();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this._computationSettingsFactoryResetBtn = new FontMercury.Sharp.IconButton();
            this._computationSettingsLoadDefaultsBtn = new FontMercury.Sharp.IconButton();
            this._computationSettingsNotAvailableLbl = new System.Windows.Forms.Label();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this._settingsTabControl.SuspendLayout();
            this._systemSettingsTab.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this._presentationSettingsTab.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this._computationSettingsTab.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // _close
            // 
            resources.ApplyResources(this._close, "_close");
            this._close.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._close.IconChar = FontMercury.Sharp.IconChar.None;
            this._close.IconColor = System.Drawing.Color.Black;
            this._close.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._close.Name = "_close";
            this._close.UseVisualStyleBackColor = false;
            // 
            // _computationSettingsSaveAsDefaultsBtn
            // 
            resources.ApplyResources(this._computationSettingsSaveAsDefaultsBtn, "_computationSettingsSaveAsDefaultsBtn");
            this._computationSettingsSaveAsDefaultsBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._computationSettingsSaveAsDefaultsBtn.IconColor = System.Drawing.Color.Black;
            this._computationSettingsSaveAsDefaultsBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._computationSettingsSaveAsDefaultsBtn.Name = "_computationSettingsSaveAsDefaultsBtn";
            this._computationSettingsSaveAsDefaultsBtn.UseVisualStyleBackColor = false;
            // 
            // _settingsTabControl
            // 
            this._settingsTabControl.ActiveText = System.Drawing.Color.FromArgb(255, 255, 255);
            resources.ApplyResources(this._settingsTabControl, "_settingsTabControl");
            this._settingsTabControl.AutoSelectTabWhenShown = false;
            this._settingsTabControl.Background = System.Drawing.Color.Gray;
            this._settingsTabControl.BackgroundTab = System.Drawing.Color.DarkGray;
            this._settingsTabControl.Border = System.Drawing.Color.DarkGray;
            this._settingsTabControl.BorderSize = 0;
            this._settingsTabControl.Controls.Add(this._systemSettingsTab);
            this._settingsTabControl.Controls.Add(this._presentationSettingsTab);
            this._settingsTabControl.Controls.Add(this._computationSettingsTab);
            this._settingsTabControl.DividerSize = 1;
            this._settingsTabControl.InActiveTab = System.Drawing.Color.FromArgb(0, 0, 0);
            this._settingsTabControl.InActiveText = System.Drawing.Color.FromArgb(255, 255, 255);
            this._settingsTabControl.Name = "_settingsTabControl";
            this._settingsTabControl.SelectedIndex = 0;
            // 
            // _systemSettingsTab
            // 
            this._systemSettingsTab.Controls.Add(this.tableLayoutPanel1);
            resources.ApplyResources(this._systemSettingsTab, "_systemSettingsTab");
            this._systemSettingsTab.Name = "_systemSettingsTab";
            this._systemSettingsTab.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._systemSettingsFactoryResetBtn, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._systemSettingsDisplay, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _systemSettingsFactoryResetBtn
            // 
            resources.ApplyResources(this._systemSettingsFactoryResetBtn, "_systemSettingsFactoryResetBtn");
            this._systemSettingsFactoryResetBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._systemSettingsFactoryResetBtn.IconColor = System.Drawing.Color.Black;
            this._systemSettingsFactoryResetBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._systemSettingsFactoryResetBtn.Name = "_systemSettingsFactoryResetBtn";
            this._systemSettingsFactoryResetBtn.UseVisualStyleBackColor = false;
            // 
            // _systemSettingsDisplay
            // 
            resources.ApplyResources(this._systemSettingsDisplay, "_systemSettingsDisplay");
            this._systemSettingsDisplay.Name = "_systemSettingsDisplay";
            // 
            // _presentationSettingsTab
            // 
            this._presentationSettingsTab.Controls.Add(this.tableLayoutPanel2);
            resources.ApplyResources(this._presentationSettingsTab, "_presentationSettingsTab");
            this._presentationSettingsTab.Name = "_presentationSettingsTab";
            this._presentationSettingsTab.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._presentationSettingsDisplay, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.flowLayoutPanel1, 0, 1);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _presentationSettingsDisplay
            // 
            resources.ApplyResources(this._presentationSettingsDisplay, "_presentationSettingsDisplay");
            this._presentationSettingsDisplay.Name = "_presentationSettingsDisplay";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this._presentationSettingsFactoryResetBtn);
            this.flowLayoutPanel1.Controls.Add(this._presentationSettingsSaveAsDefaultsBtn);
            this.flowLayoutPanel1.Controls.Add(this._presentationSettingsLoadDefaultsBtn);
            this.flowLayoutPanel1.Controls.Add(this._presentationSettingsNotAvailableLbl);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _presentationSettingsFactoryResetBtn
            // 
            resources.ApplyResources(this._presentationSettingsFactoryResetBtn, "_presentationSettingsFactoryResetBtn");
            this._presentationSettingsFactoryResetBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._presentationSettingsFactoryResetBtn.IconColor = System.Drawing.Color.Black;
            this._presentationSettingsFactoryResetBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._presentationSettingsFactoryResetBtn.Name = "_presentationSettingsFactoryResetBtn";
            this._presentationSettingsFactoryResetBtn.UseVisualStyleBackColor = false;
            // 
            // _presentationSettingsSaveAsDefaultsBtn
            // 
            resources.ApplyResources(this._presentationSettingsSaveAsDefaultsBtn, "_presentationSettingsSaveAsDefaultsBtn");
            this._presentationSettingsSaveAsDefaultsBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._presentationSettingsSaveAsDefaultsBtn.IconColor = System.Drawing.Color.Black;
            this._presentationSettingsSaveAsDefaultsBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._presentationSettingsSaveAsDefaultsBtn.Name = "_presentationSettingsSaveAsDefaultsBtn";
            this._presentationSettingsSaveAsDefaultsBtn.UseVisualStyleBackColor = false;
            // 
            // _presentationSettingsLoadDefaultsBtn
            // 
            resources.ApplyResources(this._presentationSettingsLoadDefaultsBtn, "_presentationSettingsLoadDefaultsBtn");
            this._presentationSettingsLoadDefaultsBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._presentationSettingsLoadDefaultsBtn.IconColor = System.Drawing.Color.Black;
            this._presentationSettingsLoadDefaultsBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._presentationSettingsLoadDefaultsBtn.Name = "_presentationSettingsLoadDefaultsBtn";
            this._presentationSettingsLoadDefaultsBtn.UseVisualStyleBackColor = true;
            // 
            // _presentationSettingsNotAvailableLbl
            // 
            resources.ApplyResources(this._presentationSettingsNotAvailableLbl, "_presentationSettingsNotAvailableLbl");
            this._presentationSettingsNotAvailableLbl.Name = "_presentationSettingsNotAvailableLbl";
            // 
            // _computationSettingsTab
            // 
            this._computationSettingsTab.Controls.Add(this.tableLayoutPanel3);
            resources.ApplyResources(this._computationSettingsTab, "_computationSettingsTab");
            this._computationSettingsTab.Name = "_computationSettingsTab";
            this._computationSettingsTab.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this._computationSettingsDisplay, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel2, 0, 1);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // _computationSettingsDisplay
            // 
            resources.ApplyResources(this._computationSettingsDisplay, "_computationSettingsDisplay");
            this._computationSettingsDisplay.Name = "_computationSettingsDisplay";
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.flowLayoutPanel2.Controls.Add(this._computationSettingsFactoryResetBtn);
            this.flowLayoutPanel2.Controls.Add(this._computationSettingsSaveAsDefaultsBtn);
            this.flowLayoutPanel2.Controls.Add(this._computationSettingsLoadDefaultsBtn);
            this.flowLayoutPanel2.Controls.Add(this._computationSettingsNotAvailableLbl);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // _computationSettingsFactoryResetBtn
            // 
            resources.ApplyResources(this._computationSettingsFactoryResetBtn, "_computationSettingsFactoryResetBtn");
            this._computationSettingsFactoryResetBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._computationSettingsFactoryResetBtn.IconColor = System.Drawing.Color.Black;
            this._computationSettingsFactoryResetBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._computationSettingsFactoryResetBtn.Name = "_computationSettingsFactoryResetBtn";
            this._computationSettingsFactoryResetBtn.UseVisualStyleBackColor = false;
            // 
            // _computationSettingsLoadDefaultsBtn
            // 
            resources.ApplyResources(this._computationSettingsLoadDefaultsBtn, "_computationSettingsLoadDefaultsBtn");
            this._computationSettingsLoadDefaultsBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._computationSettingsLoadDefaultsBtn.IconColor = System.Drawing.Color.Black;
            this._computationSettingsLoadDefaultsBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._computationSettingsLoadDefaultsBtn.Name = "_computationSettingsLoadDefaultsBtn";
            this._computationSettingsLoadDefaultsBtn.UseVisualStyleBackColor = true;
            // 
            // _computationSettingsNotAvailableLbl
            // 
            resources.ApplyResources(this._computationSettingsNotAvailableLbl, "_computationSettingsNotAvailableLbl");
            this._computationSettingsNotAvailableLbl.Name = "_computationSettingsNotAvailableLbl";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this._close, 0, 2);
            this.tableLayoutPanel4.Controls.Add(this._settingsTabControl, 0, 1);
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // SettingsDialog
            // 
            this.AcceptButton = this._close;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._close;
            this.Controls.Add(this.tableLayoutPanel4);
            this.Name = "SettingsDialog";
            this._settingsTabControl.ResumeLayout(false);
            this._systemSettingsTab.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this._presentationSettingsTab.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this._computationSettingsTab.ResumeLayout(false);
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private FontMercury.Sharp.IconButton _close;
        private FontMercury.Sharp.IconButton _computationSettingsSaveAsDefaultsBtn;
        private EvraRen.UI.Controls.EnhancedTabControl _settingsTabControl;
        private System.Windows.Forms.TabPage _systemSettingsTab;
        private System.Windows.Forms.TabPage _computationSettingsTab;
        private EvraRen.UI.Controls.RichPropertyDisplay _systemSettingsDisplay;
        private EvraRen.UI.Controls.RichPropertyDisplay _computationSettingsDisplay;
        private FontMercury.Sharp.IconButton _computationSettingsLoadDefaultsBtn;
        private FontMercury.Sharp.IconButton _computationSettingsFactoryResetBtn;
        private FontMercury.Sharp.IconButton _systemSettingsFactoryResetBtn;
        private System.Windows.Forms.TabPage _presentationSettingsTab;
        private FontMercury.Sharp.IconButton _presentationSettingsLoadDefaultsBtn;
        private FontMercury.Sharp.IconButton _presentationSettingsFactoryResetBtn;
        private FontMercury.Sharp.IconButton _presentationSettingsSaveAsDefaultsBtn;
        private EvraRen.UI.Controls.RichPropertyDisplay _presentationSettingsDisplay;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Label _presentationSettingsNotAvailableLbl;
        private System.Windows.Forms.Label _computationSettingsNotAvailableLbl;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
    }
}
