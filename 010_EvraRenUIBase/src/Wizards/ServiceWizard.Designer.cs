namespace EvraRen.UI.Base.Wizards
{
    partial class ServiceWizard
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ServiceWizard));
            this._wizard = new AeroWizard.WizardControl();
            this._chooseServicePage = new AeroWizard.WizardPage();
            this._mercuryAPIMobile = new System.Windows.Forms.RadioButton();
            this._mercuryAPIAdapter = new System.Windows.Forms.RadioButton();
            this.label2 = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this._testingMachineOutput = new System.Windows.Forms.RadioButton();
            this._doliSerial = new System.Windows.Forms.RadioButton();
            this._hpVideoBtn = new System.Windows.Forms.RadioButton();
            this._mercuryAPI = new System.Windows.Forms.RadioButton();
            this._digitalOutputBtn = new System.Windows.Forms.RadioButton();
            this._analogOutputBtn = new System.Windows.Forms.RadioButton();
            this._apiConnectionPage = new AeroWizard.WizardPage();
            this._comPortBtn = new System.Windows.Forms.RadioButton();
            this._tcpBtn = new System.Windows.Forms.RadioButton();
            this._serviceParametersPage = new AeroWizard.WizardPage();
            this._servicePropertyGrid = new System.Windows.Forms.PropertyGrid();
            ((System.ComponentModel.ISupportInitialize)(this._wizard)).BeginInit();
            this._chooseServicePage.SuspendLayout();
            this._apiConnectionPage.SuspendLayout();
            this._serviceParametersPage.SuspendLayout();
            this.SuspendLayout();
            // 
            // _wizard
            // 
            this._wizard.BackColor = System.Drawing.Color.White;
            resources.ApplyResources(this._wizard, "_wizard");
            this._wizard.Name = "_wizard";
            this._wizard.Pages.Add(this._chooseServicePage);
            this._wizard.Pages.Add(this._apiConnectionPage);
            this._wizard.Pages.Add(this._serviceParametersPage);
            // 
            // _chooseServicePage
            // 
            this._chooseServicePage.AllowBack = false;
            this._chooseServicePage.Controls.Add(this._mercuryAPIMobile);
            this._chooseServicePage.Controls.Add(this._mercuryAPIAdapter);
            this._chooseServicePage.Controls.Add(this.label2);
            this._chooseServicePage.Controls.Add(this.label1);
            this._chooseServicePage.Controls.Add(this._testingMachineOutput);
            this._chooseServicePage.Controls.Add(this._doliSerial);
            this._chooseServicePage.Controls.Add(this._hpVideoBtn);
            this._chooseServicePage.Controls.Add(this._mercuryAPI);
            this._chooseServicePage.Controls.Add(this._digitalOutputBtn);
            this._chooseServicePage.Controls.Add(this._analogOutputBtn);
            this._chooseServicePage.Name = "_chooseServicePage";
            this._chooseServicePage.NextPage = this._apiConnectionPage;
            resources.ApplyResources(this._chooseServicePage, "_chooseServicePage");
            // 
            // _mercuryAPIMobile
            // 
            resources.ApplyResources(this._mercuryAPIMobile, "_mercuryAPIMobile");
            this._mercuryAPIMobile.Name = "_mercuryAPIMobile";
            this._mercuryAPIMobile.TabStop = true;
            this._mercuryAPIMobile.UseVisualStyleBackColor = true;
            // 
            // _mercuryAPIAdapter
            // 
            resources.ApplyResources(this._mercuryAPIAdapter, "_mercuryAPIAdapter");
            this._mercuryAPIAdapter.Name = "_mercuryAPIAdapter";
            this._mercuryAPIAdapter.TabStop = true;
            this._mercuryAPIAdapter.UseVisualStyleBackColor = true;
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _testingMachineOutput
            // 
            resources.ApplyResources(this._testingMachineOutput, "_testingMachineOutput");
            this._testingMachineOutput.Name = "_testingMachineOutput";
            this._testingMachineOutput.TabStop = true;
            this._testingMachineOutput.UseVisualStyleBackColor = true;
            // 
            // _doliSerial
            // 
            resources.ApplyResources(this._doliSerial, "_doliSerial");
            this._doliSerial.Name = "_doliSerial";
            this._doliSerial.TabStop = true;
            this._doliSerial.UseVisualStyleBackColor = true;
            // 
            // _hpVideoBtn
            // 
            resources.ApplyResources(this._hpVideoBtn, "_hpVideoBtn");
            this._hpVideoBtn.Name = "_hpVideoBtn";
            this._hpVideoBtn.TabStop = true;
            this._hpVideoBtn.UseVisualStyleBackColor = true;
            // 
            // _mercuryAPI
            // 
            resources.ApplyResources(this._mercuryAPI, "_mercuryAPI");
            this._mercuryAPI.Name = "_mercuryAPI";
            this._mercuryAPI.TabStop = true;
            this._mercuryAPI.UseVisualStyleBackColor = true;
            // 
            // _digitalOutputBtn
            // 
            resources.ApplyResources(this._digitalOutputBtn, "_digitalOutputBtn");
            this._digitalOutputBtn.Name = "_digitalOutputBtn";
            this._digitalOutputBtn.TabStop = true;
            this._digitalOutputBtn.UseVisualStyleBackColor = true;
            // 
            // _analogOutputBtn
            // 
            resources.ApplyResources(this._analogOutputBtn, "_analogOutputBtn");
            this._analogOutputBtn.Name = "_analogOutputBtn";
            this._analogOutputBtn.TabStop = true;
            this._analogOutputBtn.UseVisualStyleBackColor = true;
            // 
            // _apiConnectionPage
            // 
            this._apiConnectionPage.Controls.Add(this._comPortBtn);
            this._apiConnectionPage.Controls.Add(this._tcpBtn);
            this._apiConnectionPage.Name = "_apiConnectionPage";
            this._apiConnectionPage.NextPage = this._serviceParametersPage;
            resources.ApplyResources(this._apiConnectionPage, "_apiConnectionPage");
            // 
            // _comPortBtn
            // 
            resources.ApplyResources(this._comPortBtn, "_comPortBtn");
            this._comPortBtn.Name = "_comPortBtn";
            this._comPortBtn.TabStop = true;
            this._comPortBtn.UseVisualStyleBackColor = true;
            // 
            // _tcpBtn
            // 
            resources.ApplyResources(this._tcpBtn, "_tcpBtn");
            this._tcpBtn.Name = "_tcpBtn";
            this._tcpBtn.TabStop = true;
            this._tcpBtn.UseVisualStyleBackColor = true;
            // 
            // _serviceParametersPage
            // 
            this._serviceParametersPage.Controls.Add(this._servicePropertyGrid);
            this._serviceParametersPage.IsFinishPage = true;
            this._serviceParametersPage.Name = "_serviceParametersPage";
            resources.ApplyResources(this._serviceParametersPage, "_serviceParametersPage");
            // 
            // _servicePropertyGrid
            // 
            this._servicePropertyGrid.BackColor = System.Drawing.SystemColors.Control;
            resources.ApplyResources(this._servicePropertyGrid, "_servicePropertyGrid");
            this._servicePropertyGrid.Name = "_servicePropertyGrid";
            this._servicePropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this._servicePropertyGrid.ToolbarVisible = false;
            // 
            // ServiceWizard
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._wizard);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ServiceWizard";
            this.ShowIcon = false;
            ((System.ComponentModel.ISupportInitialize)(this._wizard)).EndInit();
            this._chooseServicePage.ResumeLayout(false);
            this._chooseServicePage.PerformLayout();
            this._apiConnectionPage.ResumeLayout(false);
            this._apiConnectionPage.PerformLayout();
            this._serviceParametersPage.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private AeroWizard.WizardControl _wizard;
        private AeroWizard.WizardPage _chooseServicePage;
        private System.Windows.Forms.RadioButton _doliSerial;
        private System.Windows.Forms.RadioButton _hpVideoBtn;
        private System.Windows.Forms.RadioButton _mercuryAPI;
        private System.Windows.Forms.RadioButton _digitalOutputBtn;
        private System.Windows.Forms.RadioButton _analogOutputBtn;
        private AeroWizard.WizardPage _serviceParametersPage;
        private System.Windows.Forms.PropertyGrid _servicePropertyGrid;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label1;
        private AeroWizard.WizardPage _apiConnectionPage;
        private System.Windows.Forms.RadioButton _comPortBtn;
        private System.Windows.Forms.RadioButton _tcpBtn;
        private System.Windows.Forms.RadioButton _testingMachineOutput;
        private System.Windows.Forms.RadioButton _mercuryAPIAdapter;
        private System.Windows.Forms.RadioButton _mercuryAPIMobile;
    }
}
