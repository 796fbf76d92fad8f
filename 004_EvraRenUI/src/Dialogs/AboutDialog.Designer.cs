namespace EvraRen.UI.Dialogs
{
    internal partial class AboutDialog
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label _version;
        private System.Windows.Forms.Label _buildNumber;
        private System.Windows.Forms.TextBox _company;
        private System.Windows.Forms.CheckedListBox _modulesLicenses;
        private EvraRen.UI.Controls.AdjustableComboBox _licenseDesignation;
        private System.Windows.Forms.Label _productName;
        private System.Windows.Forms.Label _dicRevision;
        private System.Windows.Forms.PictureBox _pictureBox;
        private System.Windows.Forms.TextBox _projectId;
        private FontMercury.Sharp.IconButton _updateBtn;
        private System.Windows.Forms.Label _copyrightLabel;
        private EvraRen.UI.Controls.AdjustableComboBox _boundHardware;
        private FontMercury.Sharp.IconButton _applyChangesBtn;
        private System.Windows.Forms.Label _pleaseRestartLbl;
        private System.Windows.Forms.Label _companyLbl;
        private System.Windows.Forms.TextBox _serialNumber;
        private System.Windows.Forms.Label _vendorLabel;
        private System.Windows.Forms.LinkLabel _homePage;
        private System.Windows.Forms.Label _oemLabel;
        private System.Windows.Forms.Label _updateAvailableLbl;
        private EvraRen.UI.Controls.AdjustableComboBox _additionalFeatures;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources =
                new System.ComponentModel.ComponentResourceManager(typeof(AboutDialog));
            _additionalFeatures = new EvraRen.UI.Controls.AdjustableComboBox();
            _serialNumber = new System.Windows.Forms.TextBox();
            _companyLbl = new System.Windows.Forms.Label();
            _company = new System.Windows.Forms.TextBox();
            _modulesLicenses = new System.Windows.Forms.CheckedListBox();
            _licenseDesignation = new EvraRen.UI.Controls.AdjustableComboBox();
            _applyChangesBtn = new FontMercury.Sharp.IconButton();
            _projectId = new System.Windows.Forms.TextBox();
            _boundHardware = new EvraRen.UI.Controls.AdjustableComboBox();
            _pleaseRestartLbl = new System.Windows.Forms.Label();
            _vendorLabel = new System.Windows.Forms.Label();
            _updateBtn = new FontMercury.Sharp.IconButton();
            _version = new System.Windows.Forms.Label();
            _buildNumber = new System.Windows.Forms.Label();
            _pictureBox = new System.Windows.Forms.PictureBox();
            _dicRevision = new System.Windows.Forms.Label();
            _productName = new System.Windows.Forms.Label();
            _homePage = new System.Windows.Forms.LinkLabel();
            _copyrightLabel = new System.Windows.Forms.Label();
            _oemLabel = new System.Windows.Forms.Label();
            _updateAvailableLbl = new System.Windows.Forms.Label();
            System.Windows.Forms.GroupBox _licenseInfoGroupBox = new System.Windows.Forms.GroupBox();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            System.Windows.Forms.Label _serialLbl = new System.Windows.Forms.Label();
            System.Windows.Forms.Label _boundHwLbl = new System.Windows.Forms.Label();
            System.Windows.Forms.Label _projectIdLbl = new System.Windows.Forms.Label();
            System.Windows.Forms.Label _licenseModulesLbl = new System.Windows.Forms.Label();
            System.Windows.Forms.Label _designationLbl = new System.Windows.Forms.Label();
            System.Windows.Forms.Label label1 = new System.Windows.Forms.Label();
            System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            _licenseInfoGroupBox.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_pictureBox).BeginInit();
            SuspendLayout();
            // 
            // _licenseInfoGroupBox
            // 
            tableLayoutPanel1.SetColumnSpan(_licenseInfoGroupBox, 2);
            _licenseInfoGroupBox.Controls.Add(tableLayoutPanel2);
            resources.ApplyResources(_licenseInfoGroupBox, "_licenseInfoGroupBox");
            _licenseInfoGroupBox.Name = "_licenseInfoGroupBox";
            _licenseInfoGroupBox.TabStop = false;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(_additionalFeatures, 1, 6);
            tableLayoutPanel2.Controls.Add(_serialNumber, 1, 1);
            tableLayoutPanel2.Controls.Add(_serialLbl, 0, 1);
            tableLayoutPanel2.Controls.Add(_boundHwLbl, 0, 8);
            tableLayoutPanel2.Controls.Add(_projectIdLbl, 0, 2);
            tableLayoutPanel2.Controls.Add(_companyLbl, 0, 0);
            tableLayoutPanel2.Controls.Add(_company, 1, 0);
            tableLayoutPanel2.Controls.Add(_licenseModulesLbl, 0, 3);
            tableLayoutPanel2.Controls.Add(_modulesLicenses, 1, 3);
            tableLayoutPanel2.Controls.Add(_designationLbl, 0, 7);
            tableLayoutPanel2.Controls.Add(_licenseDesignation, 1, 7);
            tableLayoutPanel2.Controls.Add(_applyChangesBtn, 0, 4);
            tableLayoutPanel2.Controls.Add(_projectId, 1, 2);
            tableLayoutPanel2.Controls.Add(_boundHardware, 1, 8);
            tableLayoutPanel2.Controls.Add(_pleaseRestartLbl, 0, 5);
            tableLayoutPanel2.Controls.Add(label1, 0, 6);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _additionalFeatures
            // 
            resources.ApplyResources(_additionalFeatures, "_additionalFeatures");
            _additionalFeatures.BorderColor = System.Drawing.Color.Empty;
            _additionalFeatures.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _additionalFeatures.FormattingEnabled = true;
            _additionalFeatures.IgnoreMouseWheelWhenNotFocused = false;
            _additionalFeatures.Name = "_additionalFeatures";
            // 
            // _serialNumber
            // 
            resources.ApplyResources(_serialNumber, "_serialNumber");
            _serialNumber.Name = "_serialNumber";
            _serialNumber.ReadOnly = true;
            // 
            // _serialLbl
            // 
            resources.ApplyResources(_serialLbl, "_serialLbl");
            _serialLbl.Name = "_serialLbl";
            // 
            // _boundHwLbl
            // 
            resources.ApplyResources(_boundHwLbl, "_boundHwLbl");
            _boundHwLbl.Name = "_boundHwLbl";
            // 
            // _projectIdLbl
            // 
            resources.ApplyResources(_projectIdLbl, "_projectIdLbl");
            _projectIdLbl.Name = "_projectIdLbl";
            // 
            // _companyLbl
            // 
            resources.ApplyResources(_companyLbl, "_companyLbl");
            _companyLbl.Name = "_companyLbl";
            // 
            // _company
            // 
            resources.ApplyResources(_company, "_company");
            _company.Name = "_company";
            _company.ReadOnly = true;
            // 
            // _licenseModulesLbl
            // 
            resources.ApplyResources(_licenseModulesLbl, "_licenseModulesLbl");
            _licenseModulesLbl.Name = "_licenseModulesLbl";
            // 
            // _modulesLicenses
            // 
            resources.ApplyResources(_modulesLicenses, "_modulesLicenses");
            _modulesLicenses.FormattingEnabled = true;
            _modulesLicenses.Name = "_modulesLicenses";
            tableLayoutPanel2.SetRowSpan(_modulesLicenses, 3);
            _modulesLicenses.SelectionMode = System.Windows.Forms.SelectionMode.None;
            // 
            // _designationLbl
            // 
            resources.ApplyResources(_designationLbl, "_designationLbl");
            _designationLbl.Name = "_designationLbl";
            // 
            // _licenseDesignation
            // 
            resources.ApplyResources(_licenseDesignation, "_licenseDesignation");
            _licenseDesignation.BorderColor = System.Drawing.Color.Empty;
            _licenseDesignation.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _licenseDesignation.FormattingEnabled = true;
            _licenseDesignation.IgnoreMouseWheelWhenNotFocused = false;
            _licenseDesignation.Name = "_licenseDesignation";
            // 
            // _applyChangesBtn
            // 
            resources.ApplyResources(_applyChangesBtn, "_applyChangesBtn");
            _applyChangesBtn.IconChar = FontMercury.Sharp.IconChar.None;
            _applyChangesBtn.IconColor = System.Drawing.Color.Black;
            _applyChangesBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            _applyChangesBtn.Name = "_applyChangesBtn";
            _applyChangesBtn.UseVisualStyleBackColor = true;
            // 
            // _projectId
            // 
            resources.ApplyResources(_projectId, "_projectId");
            _projectId.Name = "_projectId";
            _projectId.ReadOnly = true;
            // 
            // _boundHardware
            // 
            resources.ApplyResources(_boundHardware, "_boundHardware");
            _boundHardware.BorderColor = System.Drawing.Color.Empty;
            _boundHardware.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            _boundHardware.FormattingEnabled = true;
            _boundHardware.IgnoreMouseWheelWhenNotFocused = false;
            _boundHardware.Name = "_boundHardware";
            // 
            // _pleaseRestartLbl
            // 
            resources.ApplyResources(_pleaseRestartLbl, "_pleaseRestartLbl");
            _pleaseRestartLbl.ForeColor = System.Drawing.Color.Red;
            _pleaseRestartLbl.Name = "_pleaseRestartLbl";
            // 
            // label1
            // 
            resources.ApplyResources(label1, "label1");
            label1.Name = "label1";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_vendorLabel, 0, 2);
            tableLayoutPanel1.Controls.Add(_updateBtn, 2, 7);
            tableLayoutPanel1.Controls.Add(_version, 2, 1);
            tableLayoutPanel1.Controls.Add(_buildNumber, 2, 2);
            tableLayoutPanel1.Controls.Add(_pictureBox, 0, 4);
            tableLayoutPanel1.Controls.Add(_licenseInfoGroupBox, 1, 8);
            tableLayoutPanel1.Controls.Add(_dicRevision, 2, 3);
            tableLayoutPanel1.Controls.Add(_productName, 0, 1);
            tableLayoutPanel1.Controls.Add(_homePage, 0, 3);
            tableLayoutPanel1.Controls.Add(_copyrightLabel, 1, 6);
            tableLayoutPanel1.Controls.Add(_oemLabel, 1, 5);
            tableLayoutPanel1.Controls.Add(_updateAvailableLbl, 1, 7);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _vendorLabel
            // 
            resources.ApplyResources(_vendorLabel, "_vendorLabel");
            tableLayoutPanel1.SetColumnSpan(_vendorLabel, 2);
            _vendorLabel.Name = "_vendorLabel";
            _vendorLabel.UseMnemonic = false;
            // 
            // _updateBtn
            // 
            resources.ApplyResources(_updateBtn, "_updateBtn");
            _updateBtn.IconChar = FontMercury.Sharp.IconChar.None;
            _updateBtn.IconColor = System.Drawing.Color.Black;
            _updateBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            _updateBtn.Name = "_updateBtn";
            _updateBtn.UseVisualStyleBackColor = true;
            // 
            // _version
            // 
            resources.ApplyResources(_version, "_version");
            _version.Name = "_version";
            // 
            // _buildNumber
            // 
            resources.ApplyResources(_buildNumber, "_buildNumber");
            _buildNumber.Name = "_buildNumber";
            // 
            // _pictureBox
            // 
            resources.ApplyResources(_pictureBox, "_pictureBox");
            _pictureBox.Name = "_pictureBox";
            tableLayoutPanel1.SetRowSpan(_pictureBox, 5);
            _pictureBox.TabStop = false;
            // 
            // _dicRevision
            // 
            resources.ApplyResources(_dicRevision, "_dicRevision");
            _dicRevision.Name = "_dicRevision";
            // 
            // _productName
            // 
            resources.ApplyResources(_productName, "_productName");
            tableLayoutPanel1.SetColumnSpan(_productName, 2);
            _productName.Name = "_productName";
            // 
            // _homePage
            // 
            resources.ApplyResources(_homePage, "_homePage");
            tableLayoutPanel1.SetColumnSpan(_homePage, 2);
            _homePage.Name = "_homePage";
            _homePage.TabStop = true;
            // 
            // _copyrightLabel
            // 
            resources.ApplyResources(_copyrightLabel, "_copyrightLabel");
            tableLayoutPanel1.SetColumnSpan(_copyrightLabel, 2);
            _copyrightLabel.Name = "_copyrightLabel";
            // 
            // _oemLabel
            // 
            resources.ApplyResources(_oemLabel, "_oemLabel");
            tableLayoutPanel1.SetColumnSpan(_oemLabel, 2);
            _oemLabel.Name = "_oemLabel";
            // 
            // _updateAvailableLbl
            // 
            resources.ApplyResources(_updateAvailableLbl, "_updateAvailableLbl");
            _updateAvailableLbl.ForeColor = System.Drawing.Color.Red;
            _updateAvailableLbl.Name = "_updateAvailableLbl";
            // 
            // AboutDialog
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.SystemColors.Window;
            Controls.Add(tableLayoutPanel1);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AboutDialog";
            ShowIcon = false;
            ShowInTaskbar = false;
            _licenseInfoGroupBox.ResumeLayout(false);
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)_pictureBox).EndInit();
            ResumeLayout(false);
        }
    }
}
