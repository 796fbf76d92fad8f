namespace EvraRen.UI.Dialogs
{
    partial class TestingProceduresDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TestingProceduresDialog));
            _createBtn = new System.Windows.Forms.Button();
            _importBtn = new System.Windows.Forms.Button();
            _closeBtn = new System.Windows.Forms.Button();
            groupBox1 = new System.Windows.Forms.GroupBox();
            _proceduresList = new System.Windows.Forms.ListBox();
            _deleteBtn = new System.Windows.Forms.Button();
            _openFileDialog = new System.Windows.Forms.OpenFileDialog();
            _testingMachineSettingsPanel = new EvraRen.UI.Panels.TestControl.TestProcedurePanel();
            groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // _createBtn
            // 
            resources.ApplyResources(_createBtn, "_createBtn");
            _createBtn.Name = "_createBtn";
            _createBtn.UseVisualStyleBackColor = true;
            // 
            // _importBtn
            // 
            resources.ApplyResources(_importBtn, "_importBtn");
            _importBtn.Name = "_importBtn";
            _importBtn.UseVisualStyleBackColor = true;
            // 
            // _closeBtn
            // 
            resources.ApplyResources(_closeBtn, "_closeBtn");
            _closeBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            _closeBtn.Name = "_closeBtn";
            _closeBtn.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            resources.ApplyResources(groupBox1, "groupBox1");
            groupBox1.Controls.Add(_proceduresList);
            groupBox1.Name = "groupBox1";
            groupBox1.TabStop = false;
            // 
            // _proceduresList
            // 
            resources.ApplyResources(_proceduresList, "_proceduresList");
            _proceduresList.FormattingEnabled = true;
            _proceduresList.Name = "_proceduresList";
            // 
            // _deleteBtn
            // 
            resources.ApplyResources(_deleteBtn, "_deleteBtn");
            _deleteBtn.Name = "_deleteBtn";
            _deleteBtn.UseVisualStyleBackColor = true;
            // 
            // _testingMachineSettingsPanel
            // 
            resources.ApplyResources(_testingMachineSettingsPanel, "_testingMachineSettingsPanel");
            _testingMachineSettingsPanel.Name = "_testingMachineSettingsPanel";
            _testingMachineSettingsPanel.ProcedureName = "";
            // 
            // TestingProceduresDialog
            // 
            AcceptButton = _closeBtn;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            Controls.Add(_testingMachineSettingsPanel);
            Controls.Add(_importBtn);
            Controls.Add(_deleteBtn);
            Controls.Add(groupBox1);
            Controls.Add(_createBtn);
            Controls.Add(_closeBtn);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "TestingProceduresDialog";
            groupBox1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Button _createBtn;
        private System.Windows.Forms.Button _importBtn;
        private System.Windows.Forms.Button _closeBtn;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button _deleteBtn;
        private System.Windows.Forms.OpenFileDialog _openFileDialog;
        private System.Windows.Forms.ListBox _proceduresList;
        private Panels.TestControl.TestProcedurePanel _testingMachineSettingsPanel;
    }
}
