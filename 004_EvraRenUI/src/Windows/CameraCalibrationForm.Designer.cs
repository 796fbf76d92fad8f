namespace EvraRen.UI.Windows
{
	partial class CameraCalibrationForm
	{
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.Label _reprojectionErrorLbl;
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraCalibrationForm));
			this._captureImage = new FontMercury.Sharp.IconToolStripButton();
			this._loadImagesFromDisk = new FontMercury.Sharp.IconToolStripButton();
			this._parametersCalibration = new FontMercury.Sharp.IconToolStripButton();
			this._computeCalibration = new FontMercury.Sharp.IconToolStripButton();
			this._toggleCalibrationGuide = new FontMercury.Sharp.IconToolStripButton();
			this._loadCalibrationFile = new FontMercury.Sharp.IconToolStripButton();
			this._saveCalibrationToFile = new FontMercury.Sharp.IconToolStripButton();
			this._saveCalibrationInfo = new FontMercury.Sharp.IconToolStripButton();
			this._averageErrorpx = new System.Windows.Forms.Label();
			this._columnHeaderCustomCheckBox = new System.Windows.Forms.ColumnHeader();
			this._columnHeaderShowPreview = new System.Windows.Forms.ColumnHeader();
			this._columnHeaderFrameId = new System.Windows.Forms.ColumnHeader();
			this._columnHeaderDescription = new System.Windows.Forms.ColumnHeader();
			this._columnHeaderTime = new System.Windows.Forms.ColumnHeader();
			this._columnHeaderReprojection = new System.Windows.Forms.ColumnHeader();
			this._columnHeaderSpacingMm = new System.Windows.Forms.ColumnHeader();
			this._frameListView = new System.Windows.Forms.ListView();
			this._openFileDialog = new System.Windows.Forms.OpenFileDialog();
			this._openCalibrationDialog = new System.Windows.Forms.OpenFileDialog();
			this._saveCalibrationDialog = new System.Windows.Forms.SaveFileDialog();
			this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this._statusLayoutPanel = new System.Windows.Forms.FlowLayoutPanel();
			this._cancelButton = new FontMercury.Sharp.IconButton();
			this._toolTip = new System.Windows.Forms.ToolTip(this.components);
			this._saveInfoDialog = new System.Windows.Forms.SaveFileDialog();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.toolStripEx1 = new EvraRen.UI.Controls.ToolStripEx();
			this._captureImageMode = new System.Windows.Forms.ToolStripComboBox();
			this.splitContainer1 = new System.Windows.Forms.SplitContainer();
			this._calibrationResultTextBox = new System.Windows.Forms.TextBox();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this._cancelBtn = new FontMercury.Sharp.IconButton();
			this._applyBtn = new FontMercury.Sharp.IconButton();
			this.toolStripEx2 = new EvraRen.UI.Controls.ToolStripEx();
			this._startNewCalibration = new FontMercury.Sharp.IconToolStripButton();
			_reprojectionErrorLbl = new System.Windows.Forms.Label();
			System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			EvraRen.UI.Controls.ToolStripEx toolStrip1 = new EvraRen.UI.Controls.ToolStripEx();
			System.Windows.Forms.ToolStripSeparator toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			System.Windows.Forms.ToolStripSeparator toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			toolStrip1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
			this.tableLayoutPanel3.SuspendLayout();
			this.toolStripEx1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
			this.splitContainer1.Panel1.SuspendLayout();
			this.splitContainer1.Panel2.SuspendLayout();
			this.splitContainer1.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.tableLayoutPanel4.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.toolStripEx2.SuspendLayout();
			this.SuspendLayout();
			// 
			// _reprojectionErrorLbl
			// 
			resources.ApplyResources(_reprojectionErrorLbl, "_reprojectionErrorLbl");
			_reprojectionErrorLbl.Name = "_reprojectionErrorLbl";
			// 
			// flowLayoutPanel1
			// 
			resources.ApplyResources(flowLayoutPanel1, "flowLayoutPanel1");
			flowLayoutPanel1.Name = "flowLayoutPanel1";
			// 
			// toolStrip1
			// 
			toolStrip1.ClickThrough = true;
			this.tableLayoutPanel3.SetColumnSpan(toolStrip1, 2);
			toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			toolStrip1.ImageScalingSize = new System.Drawing.Size(20, 20);
			toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._captureImage,
			this._loadImagesFromDisk,
			this._parametersCalibration,
			this._computeCalibration,
			this._toggleCalibrationGuide,
			toolStripSeparator2,
			this._loadCalibrationFile,
			this._saveCalibrationToFile,
			toolStripSeparator1,
			this._saveCalibrationInfo});
			resources.ApplyResources(toolStrip1, "toolStrip1");
			toolStrip1.Name = "toolStrip1";
			toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
			// 
			// _captureImage
			// 
			this._captureImage.IconChar = FontMercury.Sharp.IconChar.Camera;
			this._captureImage.IconColor = System.Drawing.Color.Black;
			this._captureImage.IconFont = FontMercury.Sharp.IconFont.Auto;
			resources.ApplyResources(this._captureImage, "_captureImage");
			this._captureImage.Name = "_captureImage";
			// 
			// _loadImagesFromDisk
			// 
			this._loadImagesFromDisk.IconChar = FontMercury.Sharp.IconChar.FolderOpen;
			this._loadImagesFromDisk.IconColor = System.Drawing.Color.Black;
			this._loadImagesFromDisk.IconFont = FontMercury.Sharp.IconFont.Auto;
			resources.ApplyResources(this._loadImagesFromDisk, "_loadImagesFromDisk");
			this._loadImagesFromDisk.Name = "_loadImagesFromDisk";
			// 
			// _parametersCalibration
			// 
			this._parametersCalibration.IconChar = FontMercury.Sharp.IconChar.Cog;
			this._parametersCalibration.IconColor = System.Drawing.Color.Black;
			this._parametersCalibration.IconFont = FontMercury.Sharp.IconFont.Auto;
			resources.ApplyResources(this._parametersCalibration, "_parametersCalibration");
			this._parametersCalibration.Name = "_parametersCalibration";
			// 
			// _computeCalibration
			// 
			this._computeCalibration.IconChar = FontMercury.Sharp.IconChar.Calculator;
			this._computeCalibration.IconColor = System.Drawing.Color.Black;
			this._computeCalibration.IconFont = FontMercury.Sharp.IconFont.Auto;
			resources.ApplyResources(this._computeCalibration, "_computeCalibration");
			this._computeCalibration.Name = "_computeCalibration";
			// 
			// _toggleCalibrationGuide
			// 
			this._toggleCalibrationGuide.CheckOnClick = true;
			this._toggleCalibrationGuide.IconChar = FontMercury.Sharp.IconChar.QuestionCircle;
			this._toggleCalibrationGuide.IconColor = System.Drawing.Color.Black;
			this._toggleCalibrationGuide.IconFont = FontMercury.Sharp.IconFont.Auto;
			resources.ApplyResources(this._toggleCalibrationGuide, "_toggleCalibrationGuide");
			this._toggleCalibrationGuide.Name = "_toggleCalibrationGuide";
			// 
			// toolStripSeparator2
			// 
			toolStripSeparator2.Name = "toolStripSeparator2";
			resources.ApplyResources(toolStripSeparator2, "toolStripSeparator2");
			// 
			// _loadCalibrationFile
			// 
			this._loadCalibrationFile.IconChar = FontMercury.Sharp.IconChar.FileImport;
			this._loadCalibrationFile.IconColor = System.Drawing.Color.Black;
			this._loadCalibrationFile.IconFont = FontMercury.Sharp.IconFont.Auto;
			resources.ApplyResources(this._loadCalibrationFile, "_loadCalibrationFile");
			this._loadCalibrationFile.Name = "_loadCalibrationFile";
			// 
			// _saveCalibrationToFile
			// 
			resources.ApplyResources(this._saveCalibrationToFile, "_saveCalibrationToFile");
			this._saveCalibrationToFile.IconChar = FontMercury.Sharp.IconChar.Save;
			this._saveCalibrationToFile.IconColor = System.Drawing.Color.Black;
			this._saveCalibrationToFile.IconFont = FontMercury.Sharp.IconFont.Auto;
			this._saveCalibrationToFile.Name = "_saveCalibrationToFile";
			// 
			// toolStripSeparator1
			// 
			toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
			// 
			// _saveCalibrationInfo
			// 
			resources.ApplyResources(this._saveCalibrationInfo, "_saveCalibrationInfo");
			this._saveCalibrationInfo.IconChar = FontMercury.Sharp.IconChar.FileExport;
			this._saveCalibrationInfo.IconColor = System.Drawing.Color.Black;
			this._saveCalibrationInfo.IconFont = FontMercury.Sharp.IconFont.Auto;
			this._saveCalibrationInfo.Name = "_saveCalibrationInfo";
			// 
			// _averageErrorpx
			// 
			resources.ApplyResources(this._averageErrorpx, "_averageErrorpx");
			this._averageErrorpx.Name = "_averageErrorpx";
			// 
			// _columnHeaderCustomCheckBox
			// 
			resources.ApplyResources(this._columnHeaderCustomCheckBox, "_columnHeaderCustomCheckBox");
			// 
			// _columnHeaderShowPreview
			// 
			resources.ApplyResources(this._columnHeaderShowPreview, "_columnHeaderShowPreview");
			// 
			// _columnHeaderFrameId
			// 
			resources.ApplyResources(this._columnHeaderFrameId, "_columnHeaderFrameId");
			// 
			// _columnHeaderDescription
			// 
			resources.ApplyResources(this._columnHeaderDescription, "_columnHeaderDescription");
			// 
			// _columnHeaderTime
			// 
			resources.ApplyResources(this._columnHeaderTime, "_columnHeaderTime");
			// 
			// _columnHeaderReprojection
			// 
			resources.ApplyResources(this._columnHeaderReprojection, "_columnHeaderReprojection");
			// 
			// _columnHeaderSpacingMm
			// 
			resources.ApplyResources(this._columnHeaderSpacingMm, "_columnHeaderSpacingMm");
			// 
			// _frameListView
			// 
			this._frameListView.CheckBoxes = true;
			this._frameListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
			this._columnHeaderCustomCheckBox,
			this._columnHeaderShowPreview,
			this._columnHeaderFrameId,
			this._columnHeaderDescription,
			this._columnHeaderTime,
			this._columnHeaderReprojection,
			this._columnHeaderSpacingMm});
			resources.ApplyResources(this._frameListView, "_frameListView");
			this._frameListView.FullRowSelect = true;
			this._frameListView.GridLines = true;
			this._frameListView.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.Nonclickable;
			this._frameListView.HideSelection = false;
			this._frameListView.MultiSelect = false;
			this._frameListView.Name = "_frameListView";
			this._frameListView.UseCompatibleStateImageBehavior = false;
			this._frameListView.View = System.Windows.Forms.View.Details;
			// 
			// _openFileDialog
			// 
			resources.ApplyResources(this._openFileDialog, "_openFileDialog");
			this._openFileDialog.Multiselect = true;
			// 
			// _openCalibrationDialog
			// 
			this._openCalibrationDialog.DefaultExt = "xml";
			resources.ApplyResources(this._openCalibrationDialog, "_openCalibrationDialog");
			// 
			// _saveCalibrationDialog
			// 
			this._saveCalibrationDialog.DefaultExt = "xml";
			resources.ApplyResources(this._saveCalibrationDialog, "_saveCalibrationDialog");
			// 
			// _errorProvider
			// 
			this._errorProvider.ContainerControl = this;
			// 
			// _statusLayoutPanel
			// 
			resources.ApplyResources(this._statusLayoutPanel, "_statusLayoutPanel");
			this._errorProvider.SetIconAlignment(this._statusLayoutPanel, ((System.Windows.Forms.ErrorIconAlignment)(resources.GetObject("_statusLayoutPanel.IconAlignment"))));
			this._statusLayoutPanel.Name = "_statusLayoutPanel";
			// 
			// _cancelButton
			// 
			resources.ApplyResources(this._cancelButton, "_cancelButton");
			this._cancelButton.IconChar = FontMercury.Sharp.IconChar.None;
			this._cancelButton.IconColor = System.Drawing.Color.Black;
			this._cancelButton.IconFont = FontMercury.Sharp.IconFont.Auto;
			this._cancelButton.IconSize = 24;
			this._cancelButton.Name = "_cancelButton";
			this._cancelButton.RealText = "";
			this._cancelButton.UseVisualStyleBackColor = true;
			// 
			// _saveInfoDialog
			// 
			this._saveInfoDialog.DefaultExt = "txt";
			resources.ApplyResources(this._saveInfoDialog, "_saveInfoDialog");
			// 
			// tableLayoutPanel3
			// 
			resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
			this.tableLayoutPanel3.Controls.Add(toolStrip1, 2, 0);
			this.tableLayoutPanel3.Controls.Add(flowLayoutPanel1, 2, 2);
			this.tableLayoutPanel3.Controls.Add(this._statusLayoutPanel, 5, 0);
			this.tableLayoutPanel3.Controls.Add(this.toolStripEx1, 1, 0);
			this.tableLayoutPanel3.Controls.Add(this.splitContainer1, 0, 1);
			this.tableLayoutPanel3.Controls.Add(this.tableLayoutPanel1, 2, 2);
			this.tableLayoutPanel3.Controls.Add(this.toolStripEx2, 0, 0);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			// 
			// toolStripEx1
			// 
			this.toolStripEx1.ClickThrough = false;
			this.toolStripEx1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._captureImageMode});
			resources.ApplyResources(this.toolStripEx1, "toolStripEx1");
			this.toolStripEx1.Name = "toolStripEx1";
			// 
			// _captureImageMode
			// 
			this._captureImageMode.Items.AddRange(new object[] {
			resources.GetString("_captureImageMode.Items"),
			resources.GetString("_captureImageMode.Items1")});
			this._captureImageMode.Name = "_captureImageMode";
			resources.ApplyResources(this._captureImageMode, "_captureImageMode");
			// 
			// splitContainer1
			// 
			this.tableLayoutPanel3.SetColumnSpan(this.splitContainer1, 7);
			resources.ApplyResources(this.splitContainer1, "splitContainer1");
			this.splitContainer1.Name = "splitContainer1";
			// 
			// splitContainer1.Panel1
			// 
			this.splitContainer1.Panel1.Controls.Add(this._frameListView);
			// 
			// splitContainer1.Panel2
			// 
			this.splitContainer1.Panel2.Controls.Add(this._calibrationResultTextBox);
			// 
			// _calibrationResultTextBox
			// 
			resources.ApplyResources(this._calibrationResultTextBox, "_calibrationResultTextBox");
			this._calibrationResultTextBox.Name = "_calibrationResultTextBox";
			this._calibrationResultTextBox.ReadOnly = true;
			this._calibrationResultTextBox.Tag = "CameraCalibration";
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel3.SetColumnSpan(this.tableLayoutPanel1, 7);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 2, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// tableLayoutPanel4
			// 
			resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
			this.tableLayoutPanel4.Controls.Add(this._averageErrorpx, 1, 0);
			this.tableLayoutPanel4.Controls.Add(_reprojectionErrorLbl, 0, 0);
			this.tableLayoutPanel4.Name = "tableLayoutPanel4";
			// 
			// tableLayoutPanel2
			// 
			resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
			this.tableLayoutPanel2.Controls.Add(this._cancelBtn, 2, 0);
			this.tableLayoutPanel2.Controls.Add(this._applyBtn, 1, 0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			// 
			// _cancelBtn
			// 
			resources.ApplyResources(this._cancelBtn, "_cancelBtn");
			this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this._cancelBtn.IconChar = FontMercury.Sharp.IconChar.None;
			this._cancelBtn.IconColor = System.Drawing.Color.Black;
			this._cancelBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
			this._cancelBtn.IconSize = 24;
			this._cancelBtn.Name = "_cancelBtn";
			this._cancelBtn.RealText = "";
			this._cancelBtn.UseVisualStyleBackColor = true;
			// 
			// _applyBtn
			// 
			resources.ApplyResources(this._applyBtn, "_applyBtn");
			this._applyBtn.IconChar = FontMercury.Sharp.IconChar.None;
			this._applyBtn.IconColor = System.Drawing.Color.Black;
			this._applyBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
			this._applyBtn.IconSize = 24;
			this._applyBtn.Name = "_applyBtn";
			this._applyBtn.RealText = "";
			this._applyBtn.UseVisualStyleBackColor = true;
			// 
			// toolStripEx2
			// 
			this.toolStripEx2.ClickThrough = false;
			this.toolStripEx2.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this._startNewCalibration});
			resources.ApplyResources(this.toolStripEx2, "toolStripEx2");
			this.toolStripEx2.Name = "toolStripEx2";
			// 
			// _startNewCalibration
			// 
			this._startNewCalibration.IconChar = FontMercury.Sharp.IconChar.File;
			this._startNewCalibration.IconColor = System.Drawing.Color.Black;
			this._startNewCalibration.IconFont = FontMercury.Sharp.IconFont.Auto;
			resources.ApplyResources(this._startNewCalibration, "_startNewCalibration");
			this._startNewCalibration.Name = "_startNewCalibration";
			// 
			// CameraCalibrationForm
			// 
			this.AcceptButton = this._applyBtn;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this._cancelBtn;
			this.ControlBox = false;
			this.Controls.Add(this.tableLayoutPanel3);
			this.KeyPreview = true;
			this.Name = "CameraCalibrationForm";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CameraCalibrationForm_FormClosing);
			toolStrip1.ResumeLayout(false);
			toolStrip1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.toolStripEx1.ResumeLayout(false);
			this.toolStripEx1.PerformLayout();
			this.splitContainer1.Panel1.ResumeLayout(false);
			this.splitContainer1.Panel2.ResumeLayout(false);
			this.splitContainer1.Panel2.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
			this.splitContainer1.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tableLayoutPanel4.ResumeLayout(false);
			this.tableLayoutPanel4.PerformLayout();
			this.tableLayoutPanel2.ResumeLayout(false);
			this.tableLayoutPanel2.PerformLayout();
			this.toolStripEx2.ResumeLayout(false);
			this.toolStripEx2.PerformLayout();
			this.ResumeLayout(false);
		}

		#endregion

		private System.Windows.Forms.ListView _frameListView;
		private System.Windows.Forms.ColumnHeader _columnHeaderCustomCheckBox;
		private System.Windows.Forms.ColumnHeader _columnHeaderShowPreview;
		private System.Windows.Forms.ColumnHeader _columnHeaderFrameId;
		private System.Windows.Forms.ColumnHeader _columnHeaderDescription;
		private System.Windows.Forms.ColumnHeader _columnHeaderTime;
		private System.Windows.Forms.ColumnHeader _columnHeaderReprojection;
		private System.Windows.Forms.ColumnHeader _columnHeaderSpacingMm;
		private System.Windows.Forms.OpenFileDialog _openFileDialog;
		private System.Windows.Forms.OpenFileDialog _openCalibrationDialog;
		private System.Windows.Forms.SaveFileDialog _saveCalibrationDialog;
		private System.Windows.Forms.ErrorProvider _errorProvider;
		private System.Windows.Forms.Label _averageErrorpx;
		private FontMercury.Sharp.IconButton _cancelButton;
		private System.Windows.Forms.ToolTip _toolTip;
		private System.Windows.Forms.SaveFileDialog _saveInfoDialog;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
		private FontMercury.Sharp.IconToolStripButton _captureImage;
		private FontMercury.Sharp.IconToolStripButton _loadImagesFromDisk;
		private FontMercury.Sharp.IconToolStripButton _parametersCalibration;
		private FontMercury.Sharp.IconToolStripButton _computeCalibration;
		private FontMercury.Sharp.IconToolStripButton _toggleCalibrationGuide;
		private FontMercury.Sharp.IconToolStripButton _loadCalibrationFile;
		private FontMercury.Sharp.IconToolStripButton _saveCalibrationToFile;
		private FontMercury.Sharp.IconToolStripButton _saveCalibrationInfo;
		private System.Windows.Forms.FlowLayoutPanel _statusLayoutPanel;
		private EvraRen.UI.Controls.ToolStripEx toolStripEx1;
		private System.Windows.Forms.ToolStripComboBox _captureImageMode;
		private FontMercury.Sharp.IconButton _applyBtn;
		private FontMercury.Sharp.IconButton _cancelBtn;
		private System.Windows.Forms.TextBox _calibrationResultTextBox;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
		private System.Windows.Forms.SplitContainer splitContainer1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
		private EvraRen.UI.Controls.ToolStripEx toolStripEx2;
		private FontMercury.Sharp.IconToolStripButton _startNewCalibration;
	}
}
