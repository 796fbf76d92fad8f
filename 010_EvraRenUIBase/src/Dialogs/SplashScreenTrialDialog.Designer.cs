namespace EvraRen.UI.Base.Dialogs
{
    partial class SplashScreenTrialDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private FontMercury.Sharp.IconButton _insertLicenseFile;
        private System.Windows.Forms.Label _label;
        private System.Windows.Forms.TextBox _textboxDaysLeft;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private System.Windows.Forms.PictureBox _pictureBox;
        private FontMercury.Sharp.IconButton _licenseRequestBtn;
        private FontMercury.Sharp.IconButton _continue;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplashScreenTrialDialog));
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._label = new System.Windows.Forms.Label();
            this._pictureBox = new System.Windows.Forms.PictureBox();
            this._insertLicenseFile = new FontMercury.Sharp.IconButton();
            this._licenseRequestBtn = new FontMercury.Sharp.IconButton();
            this._textboxDaysLeft = new System.Windows.Forms.TextBox();
            this._continue = new FontMercury.Sharp.IconButton();
            this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
            tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(this._label, 1, 1);
            tableLayoutPanel2.Controls.Add(this._pictureBox, 0, 1);
            tableLayoutPanel2.Controls.Add(this._insertLicenseFile, 1, 3);
            tableLayoutPanel2.Controls.Add(this._licenseRequestBtn, 1, 2);
            tableLayoutPanel2.Controls.Add(this._textboxDaysLeft, 2, 1);
            tableLayoutPanel2.Controls.Add(this._continue, 1, 4);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _label
            // 
            resources.ApplyResources(this._label, "_label");
            this._label.Name = "_label";
            // 
            // _pictureBox
            // 
            resources.ApplyResources(this._pictureBox, "_pictureBox");
            this._pictureBox.Name = "_pictureBox";
            tableLayoutPanel2.SetRowSpan(this._pictureBox, 3);
            this._pictureBox.TabStop = false;
            // 
            // _insertLicenseFile
            // 
            resources.ApplyResources(this._insertLicenseFile, "_insertLicenseFile");
            tableLayoutPanel2.SetColumnSpan(this._insertLicenseFile, 2);
            this._insertLicenseFile.IconChar = FontMercury.Sharp.IconChar.None;
            this._insertLicenseFile.IconColor = System.Drawing.Color.Black;
            this._insertLicenseFile.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._insertLicenseFile.Name = "_insertLicenseFile";
            this._insertLicenseFile.UseVisualStyleBackColor = true;
            // 
            // _licenseRequestBtn
            // 
            resources.ApplyResources(this._licenseRequestBtn, "_licenseRequestBtn");
            tableLayoutPanel2.SetColumnSpan(this._licenseRequestBtn, 2);
            this._licenseRequestBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._licenseRequestBtn.IconColor = System.Drawing.Color.Black;
            this._licenseRequestBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._licenseRequestBtn.Name = "_licenseRequestBtn";
            this._licenseRequestBtn.UseVisualStyleBackColor = true;
            // 
            // _textboxDaysLeft
            // 
            resources.ApplyResources(this._textboxDaysLeft, "_textboxDaysLeft");
            this._textboxDaysLeft.Name = "_textboxDaysLeft";
            this._textboxDaysLeft.ReadOnly = true;
            // 
            // _continue
            // 
            resources.ApplyResources(this._continue, "_continue");
            tableLayoutPanel2.SetColumnSpan(this._continue, 2);
            this._continue.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._continue.IconChar = FontMercury.Sharp.IconChar.None;
            this._continue.IconColor = System.Drawing.Color.Black;
            this._continue.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._continue.Name = "_continue";
            this._continue.UseVisualStyleBackColor = true;
            // 
            // _openFileDialog
            // 
            this._openFileDialog.DefaultExt = "lic";
            resources.ApplyResources(this._openFileDialog, "_openFileDialog");
            // 
            // SplashScreenTrialDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(tableLayoutPanel2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SplashScreenTrialDialog";
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
