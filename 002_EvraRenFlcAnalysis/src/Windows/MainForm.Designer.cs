namespace EvraRen.FlcAnalysis.Windows
{
   partial class MainForm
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
         if(disposing && (components != null))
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
         EvraRen.UI.Controls.ToolStripEx toolStrip1;
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
         this._changeWorkingDir = new System.Windows.Forms.ToolStripButton();
         this._export = new System.Windows.Forms.ToolStripButton();
         this.statusStrip1 = new System.Windows.Forms.StatusStrip();
         this.ProgressBar = new System.Windows.Forms.ToolStripProgressBar();
         this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
         this._folderBrowserDialog = new System.Windows.Forms.FolderBrowserDialog();
         this._saveGraphAsImageDialog = new System.Windows.Forms.SaveFileDialog();
         this._exportFileDialog = new System.Windows.Forms.SaveFileDialog();
         this._splitContainer = new System.Windows.Forms.SplitContainer();
         this._tabControl = new System.Windows.Forms.TabControl();
         this._sectionEditorTabPage = new System.Windows.Forms.TabPage();
         this.crossSectionEditorPanel1 = new EvraRen.FlcAnalysis.Panels.SectionEditorPanel();
         this._sectionGraphTabPage = new System.Windows.Forms.TabPage();
         this._sectionGraphPanel = new EvraRen.FlcAnalysis.Panels.SectionGraphPanel();
         this._flcGraphTabPage = new System.Windows.Forms.TabPage();
         this._flcGraphPanel = new EvraRen.FlcAnalysis.Panels.FlcGraphPanel();
         this._measurementsPanel = new EvraRen.FlcAnalysis.Panels.MeasurementsPanel();
         toolStrip1 = new EvraRen.UI.Controls.ToolStripEx();
         toolStrip1.SuspendLayout();
         this.statusStrip1.SuspendLayout();
         ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
         this._splitContainer.Panel1.SuspendLayout();
         this._splitContainer.Panel2.SuspendLayout();
         this._splitContainer.SuspendLayout();
         this._tabControl.SuspendLayout();
         this._sectionEditorTabPage.SuspendLayout();
         this._sectionGraphTabPage.SuspendLayout();
         this._flcGraphTabPage.SuspendLayout();
         this.SuspendLayout();
         // 
         // toolStrip1
         // 
         toolStrip1.ClickThrough = true;
         toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
         toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._changeWorkingDir,
            this._export});
         resources.ApplyResources(toolStrip1, "toolStrip1");
         toolStrip1.Name = "toolStrip1";
         toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
         // 
         // _changeWorkingDir
         // 
         resources.ApplyResources(this._changeWorkingDir, "_changeWorkingDir");
         this._changeWorkingDir.Name = "_changeWorkingDir";
         // 
         // _export
         // 
         resources.ApplyResources(this._export, "_export");
         this._export.Name = "_export";
         // 
         // statusStrip1
         // 
         this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ProgressBar,
            this.StatusLabel});
         resources.ApplyResources(this.statusStrip1, "statusStrip1");
         this.statusStrip1.Name = "statusStrip1";
         // 
         // ProgressBar
         // 
         this.ProgressBar.Name = "ProgressBar";
         resources.ApplyResources(this.ProgressBar, "ProgressBar");
         // 
         // StatusLabel
         // 
         this.StatusLabel.Name = "StatusLabel";
         resources.ApplyResources(this.StatusLabel, "StatusLabel");
         // 
         // _saveGraphAsImageDialog
         // 
         this._saveGraphAsImageDialog.DefaultExt = "png";
         // 
         // _exportFileDialog
         // 
         this._exportFileDialog.DefaultExt = "csv";
         resources.ApplyResources(this._exportFileDialog, "_exportFileDialog");
         // 
         // _splitContainer
         // 
         resources.ApplyResources(this._splitContainer, "_splitContainer");
         this._splitContainer.FixedPanel = System.Windows.Forms.FixedPanel.Panel2;
         this._splitContainer.Name = "_splitContainer";
         // 
         // _splitContainer.Panel1
         // 
         this._splitContainer.Panel1.Controls.Add(this._tabControl);
         // 
         // _splitContainer.Panel2
         // 
         this._splitContainer.Panel2.Controls.Add(this._measurementsPanel);
         // 
         // _tabControl
         // 
         this._tabControl.Controls.Add(this._sectionEditorTabPage);
         this._tabControl.Controls.Add(this._sectionGraphTabPage);
         this._tabControl.Controls.Add(this._flcGraphTabPage);
         resources.ApplyResources(this._tabControl, "_tabControl");
         this._tabControl.Name = "_tabControl";
         this._tabControl.SelectedIndex = 0;
         // 
         // _sectionEditorTabPage
         // 
         this._sectionEditorTabPage.Controls.Add(this.crossSectionEditorPanel1);
         resources.ApplyResources(this._sectionEditorTabPage, "_sectionEditorTabPage");
         this._sectionEditorTabPage.Name = "_sectionEditorTabPage";
         this._sectionEditorTabPage.UseVisualStyleBackColor = true;
         // 
         // crossSectionEditorPanel1
         // 
         resources.ApplyResources(this.crossSectionEditorPanel1, "crossSectionEditorPanel1");
         this.crossSectionEditorPanel1.Id = null;
         this.crossSectionEditorPanel1.Link = null;
         this.crossSectionEditorPanel1.Name = "crossSectionEditorPanel1";
         this.crossSectionEditorPanel1.VetoWindowClose = false;
         // 
         // _sectionGraphTabPage
         // 
         this._sectionGraphTabPage.Controls.Add(this._sectionGraphPanel);
         resources.ApplyResources(this._sectionGraphTabPage, "_sectionGraphTabPage");
         this._sectionGraphTabPage.Name = "_sectionGraphTabPage";
         this._sectionGraphTabPage.UseVisualStyleBackColor = true;
         // 
         // _sectionGraphPanel
         // 
         resources.ApplyResources(this._sectionGraphPanel, "_sectionGraphPanel");
         this._sectionGraphPanel.Id = null;
         this._sectionGraphPanel.Link = null;
         this._sectionGraphPanel.Name = "_sectionGraphPanel";
         this._sectionGraphPanel.VetoWindowClose = false;
         // 
         // _flcGraphTabPage
         // 
         this._flcGraphTabPage.Controls.Add(this._flcGraphPanel);
         resources.ApplyResources(this._flcGraphTabPage, "_flcGraphTabPage");
         this._flcGraphTabPage.Name = "_flcGraphTabPage";
         this._flcGraphTabPage.UseVisualStyleBackColor = true;
         // 
         // _flcGraphPanel
         // 
         resources.ApplyResources(this._flcGraphPanel, "_flcGraphPanel");
         this._flcGraphPanel.Id = null;
         this._flcGraphPanel.Link = null;
         this._flcGraphPanel.Name = "_flcGraphPanel";
         this._flcGraphPanel.VetoWindowClose = false;
         // 
         // _measurementsPanel
         // 
         resources.ApplyResources(this._measurementsPanel, "_measurementsPanel");
         this._measurementsPanel.Id = null;
         this._measurementsPanel.Link = null;
         this._measurementsPanel.Name = "_measurementsPanel";
         this._measurementsPanel.VetoWindowClose = false;
         // 
         // MainForm
         // 
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.Controls.Add(this._splitContainer);
         this.Controls.Add(toolStrip1);
         this.Controls.Add(this.statusStrip1);
         this.KeyPreview = true;
         this.Name = "MainForm";
         toolStrip1.ResumeLayout(false);
         toolStrip1.PerformLayout();
         this.statusStrip1.ResumeLayout(false);
         this.statusStrip1.PerformLayout();
         this._splitContainer.Panel1.ResumeLayout(false);
         this._splitContainer.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
         this._splitContainer.ResumeLayout(false);
         this._tabControl.ResumeLayout(false);
         this._sectionEditorTabPage.ResumeLayout(false);
         this._sectionGraphTabPage.ResumeLayout(false);
         this._flcGraphTabPage.ResumeLayout(false);
         this.ResumeLayout(false);
         this.PerformLayout();
      }

      #endregion

      private System.Windows.Forms.StatusStrip statusStrip1;
      public System.Windows.Forms.ToolStripStatusLabel StatusLabel;
      public System.Windows.Forms.ToolStripProgressBar ProgressBar;
      private System.Windows.Forms.FolderBrowserDialog _folderBrowserDialog;
      private System.Windows.Forms.SaveFileDialog _saveGraphAsImageDialog;
      private System.Windows.Forms.ToolStripButton _changeWorkingDir;
      private System.Windows.Forms.ToolStripButton _export;
      private System.Windows.Forms.SaveFileDialog _exportFileDialog;
      private EvraRen.FlcAnalysis.Panels.FlcGraphPanel _flcGraphPanel;
      private System.Windows.Forms.SplitContainer _splitContainer;
      private EvraRen.FlcAnalysis.Panels.MeasurementsPanel _measurementsPanel;
      private System.Windows.Forms.TabControl _tabControl;
      private System.Windows.Forms.TabPage _flcGraphTabPage;
      private System.Windows.Forms.TabPage _sectionGraphTabPage;
      private EvraRen.FlcAnalysis.Panels.SectionGraphPanel _sectionGraphPanel;
      private System.Windows.Forms.TabPage _sectionEditorTabPage;
      private EvraRen.FlcAnalysis.Panels.SectionEditorPanel crossSectionEditorPanel1;
   }
}
