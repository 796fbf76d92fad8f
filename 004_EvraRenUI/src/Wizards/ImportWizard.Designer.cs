namespace EvraRen.UI.Wizards
{
    partial class ImportWizard
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportWizard));
            this._wizardControl = new AeroWizard.WizardControl();
            this._externallyMeasuredDataPage = new AeroWizard.WizardPage();
            this._csvFilePreview = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label7 = new System.Windows.Forms.Label();
            this._measuredValuesCol = new EvraRen.UI.Controls.NumericUpDownEx();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._selectedMeasuredType = new EvraRen.UI.Controls.AdjustableComboBox();
            this._csvFieldSeparator = new EvraRen.UI.Controls.AdjustableComboBox();
            this._browseUserMeasuredData = new FontMercury.Sharp.IconButton();
            this._inputMeasuredDataFile = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this._inputVideoFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.label2 = new System.Windows.Forms.Label();
            this._outputProjectFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._inputImageFilesDialog = new System.Windows.Forms.OpenFileDialog();
            this._inputTimestampFile = new System.Windows.Forms.OpenFileDialog();
            this._inputMercuryProject = new System.Windows.Forms.OpenFileDialog();
            this._inputMeasuredData = new System.Windows.Forms.OpenFileDialog();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            ((System.ComponentModel.ISupportInitialize)(this._wizardControl)).BeginInit();
            this._externallyMeasuredDataPage.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._measuredValuesCol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _wizardControl
            // 
            this._wizardControl.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._wizardControl, "_wizardControl");
            this._wizardControl.Name = "_wizardControl";
            this._wizardControl.Pages.Add(this._externallyMeasuredDataPage);
            // 
            // _externallyMeasuredDataPage
            // 
            this._externallyMeasuredDataPage.Controls.Add(this._csvFilePreview);
            this._externallyMeasuredDataPage.Controls.Add(this.groupBox1);
            this._externallyMeasuredDataPage.Controls.Add(this._browseUserMeasuredData);
            this._externallyMeasuredDataPage.Controls.Add(this._inputMeasuredDataFile);
            this._externallyMeasuredDataPage.Controls.Add(this.label5);
            this._externallyMeasuredDataPage.IsFinishPage = true;
            this._externallyMeasuredDataPage.Name = "_externallyMeasuredDataPage";
            resources.ApplyResources(this._externallyMeasuredDataPage, "_externallyMeasuredDataPage");
            // 
            // _csvFilePreview
            // 
            resources.ApplyResources(this._csvFilePreview, "_csvFilePreview");
            this._csvFilePreview.Name = "_csvFilePreview";
            this._csvFilePreview.Tag = "CsvFilePreview";
            this._csvFilePreview.ReadOnly = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.tableLayoutPanel1);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label7, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._measuredValuesCol, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._selectedMeasuredType, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this._csvFieldSeparator, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // _measuredValuesCol
            // 
            this._measuredValuesCol.BorderColor = System.Drawing.Color.White;
            this._measuredValuesCol.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._measuredValuesCol, "_measuredValuesCol");
            this._measuredValuesCol.Name = "_measuredValuesCol";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // _selectedMeasuredType
            // 
            resources.ApplyResources(this._selectedMeasuredType, "_selectedMeasuredType");
            this._selectedMeasuredType.BorderColor = System.Drawing.Color.Empty;
            this._selectedMeasuredType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._selectedMeasuredType.FormattingEnabled = true;
            this._selectedMeasuredType.IgnoreMouseWheelWhenNotFocused = false;
            this._selectedMeasuredType.Name = "_selectedMeasuredType";
            // 
            // _csvFieldSeparator
            // 
            this._csvFieldSeparator.BorderColor = System.Drawing.Color.Empty;
            this._csvFieldSeparator.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._csvFieldSeparator.FormattingEnabled = true;
            this._csvFieldSeparator.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._csvFieldSeparator, "_csvFieldSeparator");
            this._csvFieldSeparator.Name = "_csvFieldSeparator";
            // 
            // _browseUserMeasuredData
            // 
            resources.ApplyResources(this._browseUserMeasuredData, "_browseUserMeasuredData");
            this._browseUserMeasuredData.Name = "_browseUserMeasuredData";
            this._browseUserMeasuredData.UseVisualStyleBackColor = true;
            // 
            // _inputMeasuredDataFile
            // 
            resources.ApplyResources(this._inputMeasuredDataFile, "_inputMeasuredDataFile");
            this._inputMeasuredDataFile.Name = "_inputMeasuredDataFile";
            this._inputMeasuredDataFile.Tag = "InputMeasuredDataFile";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // _inputVideoFileDialog
            // 
            this._inputVideoFileDialog.DefaultExt = "avi";
            resources.ApplyResources(this._inputVideoFileDialog, "_inputVideoFileDialog");
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _outputProjectFileDialog
            // 
            this._outputProjectFileDialog.DefaultExt = "mpr";
            this._outputProjectFileDialog.FileName = "project_v2.4.mpr";
            resources.ApplyResources(this._outputProjectFileDialog, "_outputProjectFileDialog");
            // 
            // _inputImageFilesDialog
            // 
            resources.ApplyResources(this._inputImageFilesDialog, "_inputImageFilesDialog");
            this._inputImageFilesDialog.Multiselect = true;
            // 
            // _inputTimestampFile
            // 
            resources.ApplyResources(this._inputTimestampFile, "_inputTimestampFile");
            // 
            // _inputMercuryProject
            // 
            resources.ApplyResources(this._inputMercuryProject, "_inputMercuryProject");
            // 
            // _inputMeasuredData
            // 
            resources.ApplyResources(this._inputMeasuredData, "_inputMeasuredData");
            // 
            // _errorProvider
            // 
            this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
            this._errorProvider.ContainerControl = this;
            // 
            // ImportWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._wizardControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImportWizard";
            ((System.ComponentModel.ISupportInitialize)(this._wizardControl)).EndInit();
            this._externallyMeasuredDataPage.ResumeLayout(false);
            this._externallyMeasuredDataPage.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._measuredValuesCol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private AeroWizard.WizardControl _wizardControl;
        private System.Windows.Forms.OpenFileDialog _inputVideoFileDialog;
        private System.Windows.Forms.Label label2;
        private AeroWizard.WizardPage _externallyMeasuredDataPage;
        private FontMercury.Sharp.IconButton _browseUserMeasuredData;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.SaveFileDialog _outputProjectFileDialog;
        private System.Windows.Forms.OpenFileDialog _inputImageFilesDialog;
        private System.Windows.Forms.OpenFileDialog _inputTimestampFile;
        private System.Windows.Forms.OpenFileDialog _inputMercuryProject;
        private System.Windows.Forms.OpenFileDialog _inputMeasuredData;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label7;
        private EvraRen.UI.Controls.NumericUpDownEx _measuredValuesCol;
        private System.Windows.Forms.TextBox _inputMeasuredDataFile;
        private System.Windows.Forms.Label label4;
        private EvraRen.UI.Controls.AdjustableComboBox _selectedMeasuredType;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.TextBox _csvFilePreview;
        private UI.Controls.AdjustableComboBox _csvFieldSeparator;
    }
}
