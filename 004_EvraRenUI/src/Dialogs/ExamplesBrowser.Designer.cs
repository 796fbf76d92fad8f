namespace EvraRen.UI.Dialogs
{
   partial class ExamplesBrowser
   {
      private System.ComponentModel.IContainer components;

      private void InitializeComponent()
      {
         this.components = new System.ComponentModel.Container();
         System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ExamplesBrowser));
         this.splitContainer1 = new System.Windows.Forms.SplitContainer();
         this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
         this.groupBox1 = new System.Windows.Forms.GroupBox();
         this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
         this.label2 = new System.Windows.Forms.Label();
         this._selectedExampleName = new System.Windows.Forms.TextBox();
         this._descriptionRTF = new System.Windows.Forms.RichTextBox();
         this.label3 = new System.Windows.Forms.Label();
         this._downloadBtn = new FontMercury.Sharp.IconButton();
         this._openSelectedBtn = new FontMercury.Sharp.IconButton();
         this._deleteSelected = new FontMercury.Sharp.IconButton();
         this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
         this.label1 = new System.Windows.Forms.Label();
         this._remoteSource = new System.Windows.Forms.TextBox();
         this._sourcesContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
         this._resetSourceToDefault = new System.Windows.Forms.ToolStripMenuItem();
         this._exampleList = new System.Windows.Forms.TreeView();
         this._iconList = new System.Windows.Forms.ImageList(this.components);
         this._refreshBtn = new FontMercury.Sharp.IconButton();
         this.label4 = new System.Windows.Forms.Label();
         this._localSource = new System.Windows.Forms.TextBox();
         this._chooseLocalSource = new FontMercury.Sharp.IconButton();
         this._cancel = new FontMercury.Sharp.IconButton();
         this._extractFileBgrWorker = new System.ComponentModel.BackgroundWorker();
         this._initializeBgrWorker = new System.ComponentModel.BackgroundWorker();
         this._localSourceFolderBrowser = new System.Windows.Forms.FolderBrowserDialog();
         this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
         ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
         this.splitContainer1.Panel1.SuspendLayout();
         this.splitContainer1.Panel2.SuspendLayout();
         this.splitContainer1.SuspendLayout();
         this.tableLayoutPanel2.SuspendLayout();
         this.groupBox1.SuspendLayout();
         this.tableLayoutPanel3.SuspendLayout();
         this.tableLayoutPanel1.SuspendLayout();
         this._sourcesContextMenu.SuspendLayout();
         this.tableLayoutPanel4.SuspendLayout();
         this.SuspendLayout();
         // 
         // splitContainer1
         // 
         resources.ApplyResources(this.splitContainer1, "splitContainer1");
         this.splitContainer1.Name = "splitContainer1";
         this.splitContainer1.Panel1.Controls.Add(this.tableLayoutPanel2);
         this.splitContainer1.Panel2.Controls.Add(this.tableLayoutPanel1);
         // 
         // tableLayoutPanel2
         // 
         resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
         this.tableLayoutPanel2.Controls.Add(this.groupBox1, 0, 0);
         this.tableLayoutPanel2.Controls.Add(this._downloadBtn, 0, 2);
         this.tableLayoutPanel2.Controls.Add(this._openSelectedBtn, 0, 1);
         this.tableLayoutPanel2.Controls.Add(this._deleteSelected, 2, 2);
         this.tableLayoutPanel2.Name = "tableLayoutPanel2";
         this.tableLayoutPanel2.SetColumnSpan(this.groupBox1, 3);
         // 
         // groupBox1
         // 
         this.groupBox1.Controls.Add(this.tableLayoutPanel3);
         resources.ApplyResources(this.groupBox1, "groupBox1");
         this.groupBox1.Name = "groupBox1";
         this.groupBox1.TabStop = false;
         // 
         // tableLayoutPanel3
         // 
         resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
         this.tableLayoutPanel3.Controls.Add(this.label2, 0, 0);
         this.tableLayoutPanel3.Controls.Add(this._selectedExampleName, 1, 0);
         this.tableLayoutPanel3.Controls.Add(this._descriptionRTF, 0, 2);
         this.tableLayoutPanel3.Controls.Add(this.label3, 0, 1);
         this.tableLayoutPanel3.Name = "tableLayoutPanel3";
         // 
         // label2
         // 
         resources.ApplyResources(this.label2, "label2");
         this.label2.Name = "label2";
         // 
         // _selectedExampleName
         // 
         resources.ApplyResources(this._selectedExampleName, "_selectedExampleName");
         this._selectedExampleName.Name = "_selectedExampleName";
         this._selectedExampleName.ReadOnly = true;
         // 
         // _descriptionRTF
         // 
         this._descriptionRTF.BorderStyle = System.Windows.Forms.BorderStyle.None;
         this.tableLayoutPanel3.SetColumnSpan(this._descriptionRTF, 2);
         resources.ApplyResources(this._descriptionRTF, "_descriptionRTF");
         this._descriptionRTF.Name = "_descriptionRTF";
         this._descriptionRTF.ReadOnly = true;
         this._descriptionRTF.Tag = "ExampleBrowser";
         // 
         // label3
         // 
         resources.ApplyResources(this.label3, "label3");
         this.label3.Name = "label3";
         // 
         // _downloadBtn
         // 
         resources.ApplyResources(this._downloadBtn, "_downloadBtn");
         this._downloadBtn.IconChar = FontMercury.Sharp.IconChar.None;
         this._downloadBtn.IconColor = System.Drawing.Color.Black;
         this._downloadBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
         this._downloadBtn.IconSize = 20;
         this._downloadBtn.Name = "_downloadBtn";
         this._downloadBtn.RealText = "";
         this._downloadBtn.UseVisualStyleBackColor = true;
         // 
         // _openSelectedBtn
         // 
         resources.ApplyResources(this._openSelectedBtn, "_openSelectedBtn");
         this.tableLayoutPanel2.SetColumnSpan(this._openSelectedBtn, 3);
         this._openSelectedBtn.IconChar = FontMercury.Sharp.IconChar.None;
         this._openSelectedBtn.IconColor = System.Drawing.Color.Black;
         this._openSelectedBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
         this._openSelectedBtn.Name = "_openSelectedBtn";
         this._openSelectedBtn.RealText = "";
         this._openSelectedBtn.UseVisualStyleBackColor = true;
         // 
         // _deleteSelected
         // 
         resources.ApplyResources(this._deleteSelected, "_deleteSelected");
         this._deleteSelected.IconChar = FontMercury.Sharp.IconChar.None;
         this._deleteSelected.IconColor = System.Drawing.Color.Black;
         this._deleteSelected.IconFont = FontMercury.Sharp.IconFont.Auto;
         this._deleteSelected.IconSize = 20;
         this._deleteSelected.Name = "_deleteSelected";
         this._deleteSelected.RealText = "";
         this._deleteSelected.UseVisualStyleBackColor = true;
         // 
         // tableLayoutPanel1
         // 
         resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
         this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
         this.tableLayoutPanel1.Controls.Add(this._remoteSource, 1, 0);
         this.tableLayoutPanel1.Controls.Add(this._exampleList, 0, 2);
         this.tableLayoutPanel1.Controls.Add(this._refreshBtn, 3, 0);
         this.tableLayoutPanel1.Controls.Add(this.label4, 0, 1);
         this.tableLayoutPanel1.Controls.Add(this._localSource, 1, 1);
         this.tableLayoutPanel1.Controls.Add(this._chooseLocalSource, 2, 1);
         this.tableLayoutPanel1.Controls.Add(this._cancel, 3, 3);
         this.tableLayoutPanel1.Name = "tableLayoutPanel1";
         // 
         // label1
         // 
         resources.ApplyResources(this.label1, "label1");
         this.label1.Name = "label1";
         // 
         // _remoteSource
         // 
         resources.ApplyResources(this._remoteSource, "_remoteSource");
         this.tableLayoutPanel1.SetColumnSpan(this._remoteSource, 2);
         this._remoteSource.ContextMenuStrip = this._sourcesContextMenu;
         this._remoteSource.Name = "_remoteSource";
         // 
         // _sourcesContextMenu
         // 
         this._sourcesContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._resetSourceToDefault});
         this._sourcesContextMenu.Name = "_sourcesContextMenu";
         this._sourcesContextMenu.ShowImageMargin = false;
         resources.ApplyResources(this._sourcesContextMenu, "_sourcesContextMenu");
         // 
         // _resetSourceToDefault
         // 
         this._resetSourceToDefault.Name = "_resetSourceToDefault";
         resources.ApplyResources(this._resetSourceToDefault, "_resetSourceToDefault");
         // 
         // _exampleList
         // 
         this.tableLayoutPanel1.SetColumnSpan(this._exampleList, 5);
         resources.ApplyResources(this._exampleList, "_exampleList");
         this._exampleList.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
         this._exampleList.ImageList = this._iconList;
         this._exampleList.Name = "_exampleList";
         // 
         // _iconList
         // 
         this._iconList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("_iconList.ImageStream")));
         this._iconList.TransparentColor = System.Drawing.Color.Transparent;
         this._iconList.Images.SetKeyName(0, "exampleDwnldNo.ico");
         this._iconList.Images.SetKeyName(1, "exampleDwnldYes.ico");
         // 
         // _refreshBtn
         // 
         this.tableLayoutPanel1.SetColumnSpan(this._refreshBtn, 2);
         resources.ApplyResources(this._refreshBtn, "_refreshBtn");
         this._refreshBtn.IconChar = FontMercury.Sharp.IconChar.None;
         this._refreshBtn.IconColor = System.Drawing.Color.Black;
         this._refreshBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
         this._refreshBtn.Name = "_refreshBtn";
         this._refreshBtn.RealText = "";
         this.tableLayoutPanel1.SetRowSpan(this._refreshBtn, 2);
         this._refreshBtn.UseVisualStyleBackColor = true;
         // 
         // label4
         // 
         resources.ApplyResources(this.label4, "label4");
         this.label4.Name = "label4";
         // 
         // _localSource
         // 
         resources.ApplyResources(this._localSource, "_localSource");
         this._localSource.ContextMenuStrip = this._sourcesContextMenu;
         this._localSource.Name = "_localSource";
         this._localSource.ReadOnly = true;
         // 
         // _chooseLocalSource
         // 
         resources.ApplyResources(this._chooseLocalSource, "_chooseLocalSource");
         this._chooseLocalSource.IconChar = FontMercury.Sharp.IconChar.None;
         this._chooseLocalSource.IconColor = System.Drawing.Color.Black;
         this._chooseLocalSource.IconFont = FontMercury.Sharp.IconFont.Auto;
         this._chooseLocalSource.Name = "_chooseLocalSource";
         this._chooseLocalSource.RealText = "";
         this._chooseLocalSource.UseVisualStyleBackColor = true;
         // 
         // _cancel
         // 
         this.tableLayoutPanel1.SetColumnSpan(this._cancel, 2);
         this._cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
         resources.ApplyResources(this._cancel, "_cancel");
         this._cancel.IconChar = FontMercury.Sharp.IconChar.None;
         this._cancel.IconColor = System.Drawing.Color.Black;
         this._cancel.IconFont = FontMercury.Sharp.IconFont.Auto;
         this._cancel.Name = "_cancel";
         this._cancel.RealText = "";
         this._cancel.UseVisualStyleBackColor = true;
         // 
         // tableLayoutPanel4
         // 
         resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
         this.tableLayoutPanel4.Controls.Add(this.splitContainer1, 0, 1);
         this.tableLayoutPanel4.Name = "tableLayoutPanel4";
         // 
         // ExamplesBrowser
         // 
         this.AcceptButton = this._openSelectedBtn;
         resources.ApplyResources(this, "$this");
         this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
         this.CancelButton = this._cancel;
         this.Controls.Add(this.tableLayoutPanel4);
         this.MinimizeBox = false;
         this.Name = "ExamplesBrowser";
         this.splitContainer1.Panel1.ResumeLayout(false);
         this.splitContainer1.Panel2.ResumeLayout(false);
         ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
         this.splitContainer1.ResumeLayout(false);
         this.tableLayoutPanel2.ResumeLayout(false);
         this.tableLayoutPanel2.PerformLayout();
         this.groupBox1.ResumeLayout(false);
         this.tableLayoutPanel3.ResumeLayout(false);
         this.tableLayoutPanel3.PerformLayout();
         this.tableLayoutPanel1.ResumeLayout(false);
         this.tableLayoutPanel1.PerformLayout();
         this._sourcesContextMenu.ResumeLayout(false);
         this.tableLayoutPanel4.ResumeLayout(false);
         this.ResumeLayout(false);
      }

      private System.Windows.Forms.SplitContainer splitContainer1;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
      private System.Windows.Forms.Label label1;
      private System.Windows.Forms.TextBox _remoteSource;
      private System.Windows.Forms.GroupBox groupBox1;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
      private System.Windows.Forms.Label label2;
      private System.Windows.Forms.TextBox _selectedExampleName;
      private System.Windows.Forms.RichTextBox _descriptionRTF;
      private System.Windows.Forms.Label label3;
      private System.ComponentModel.BackgroundWorker _extractFileBgrWorker;
      private System.ComponentModel.BackgroundWorker _initializeBgrWorker;
      private System.Windows.Forms.ImageList _iconList;
      private System.Windows.Forms.TreeView _exampleList;
      private System.Windows.Forms.Label label4;
      private System.Windows.Forms.TextBox _localSource;
      private System.Windows.Forms.FolderBrowserDialog _localSourceFolderBrowser;
      private System.Windows.Forms.ContextMenuStrip _sourcesContextMenu;
      private System.Windows.Forms.ToolStripMenuItem _resetSourceToDefault;
      private FontMercury.Sharp.IconButton _openSelectedBtn;
      private FontMercury.Sharp.IconButton _refreshBtn;
      private FontMercury.Sharp.IconButton _cancel;
      private FontMercury.Sharp.IconButton _downloadBtn;
      private FontMercury.Sharp.IconButton _deleteSelected;
      private FontMercury.Sharp.IconButton _chooseLocalSource;
      private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
   }
}
