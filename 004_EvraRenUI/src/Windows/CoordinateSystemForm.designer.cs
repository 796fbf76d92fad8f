using FontMercury.Sharp;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;

// ReSharper disable RedundantBlankLines
// ReSharper disable IdentifierTypo
namespace EvraRen.UI.Windows
{
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using OpenGLCanvas2DLib;
    using UI.Properties;

    partial class CoordinateSystemForm
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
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
            this.components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CoordinateSystemForm));
            this._loadDataFromFile = new IconToolStripButton();
            this._saveToFile = new IconToolStripButton();
            this._loadSaveSeparator = new ToolStripSeparator();
            this._loadImageFromFile = new IconToolStripButton();
            this._customImageSeparator = new ToolStripSeparator();
            this._addPoint = new IconToolStripButton();
            this._editCoordinates = new IconToolStripButton();
            this._clearAll = new IconToolStripButton();
            this._pointSeparator = new ToolStripSeparator();
            this._planeOffsetLbl = new ToolStripLabel();
            this._planeOffsetMm = new ToolStripNumericUpDown();
            this._planeOffsetSeparator = new ToolStripSeparator();
            this._planeComboBox = new ToolStripComboBox();
            this._planeRemove = new IconToolStripButton();
            this._planeAdd = new IconToolStripButton();
            this._planeSeparator = new ToolStripSeparator();
            this._detectGrid = new IconToolStripButton();
            this._refreshAndDetectFrame = new IconToolStripButton();
            this._originPosPanel = new FlowLayoutPanel();
            Label xOriginLabel = new Label();
            this._originXmm = new NumericUpDown();
            System.Windows.Forms.Label yOriginLabel = new Label();
            this._originYmm = new NumericUpDown();
            this._openGLCanvas = new OpenGLCanvas2D();
            this._openImageDialog = new OpenFileDialog();
            this._openDataDialog = new OpenFileDialog();
            this._saveDataDialog = new SaveFileDialog();
            this._errorProvider = new ErrorProvider(this.components);
            this._coordXmm = new NumericUpDown();
            this._originPosLbl = new Label();
            this._coordYmm = new NumericUpDown();
            this._applyButton = new IconButton();
            this._statusLayoutPanel = new FlowLayoutPanel();
            this._detectionStatusBtn = new IconButton();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.tableLayoutPanel2 = new TableLayoutPanel();
            this._applyBtn = new IconButton();
            this._cancelBtn = new IconButton();
            this._resetBtn = new IconButton();
            ToolStripEx toolStrip1 = new ToolStripEx();
            ToolStripLabel planeLbl = new ToolStripLabel();
            toolStrip1.SuspendLayout();
            this._originPosPanel.SuspendLayout();
            ((ISupportInitialize) (this._originXmm)).BeginInit();
            ((ISupportInitialize) (this._originYmm)).BeginInit();
            ((ISupportInitialize) (this._errorProvider)).BeginInit();
            ((ISupportInitialize) (this._coordXmm)).BeginInit();
            ((ISupportInitialize) (this._coordYmm)).BeginInit();
            this._statusLayoutPanel.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(xOriginLabel, "label2");
            xOriginLabel.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(yOriginLabel, "label3");
            yOriginLabel.Name = "label3";
            // 
            // toolStrip1
            // 
            toolStrip1.ClickThrough = true;
            this.tableLayoutPanel1.SetColumnSpan(toolStrip1, 2);
            toolStrip1.GripStyle = ToolStripGripStyle.Hidden;
            toolStrip1.Items.AddRange(new ToolStripItem[] {
            this._loadDataFromFile,
            this._saveToFile,
            this._loadSaveSeparator,
            this._loadImageFromFile,
            this._customImageSeparator,
            this._addPoint,
            this._editCoordinates,
            this._clearAll,
            this._pointSeparator,
            this._planeOffsetLbl,
            this._planeOffsetMm,
            this._planeOffsetSeparator,
            planeLbl,
            this._planeComboBox,
            this._planeRemove,
            this._planeAdd,
            this._planeSeparator,
            this._detectGrid,
            this._refreshAndDetectFrame});
            resources.ApplyResources(toolStrip1, "toolStrip1");
            toolStrip1.Name = "toolStrip1";
            toolStrip1.RenderMode = ToolStripRenderMode.System;
            // 
            // _loadDataFromFile
            // 
            this._loadDataFromFile.IconChar = IconChar.Folder;
            this._loadDataFromFile.IconColor = Color.Black;
            this._loadDataFromFile.IconFont = IconFont.Auto;
            resources.ApplyResources(this._loadDataFromFile, "_loadDataFromFile");
            this._loadDataFromFile.Name = "_loadDataFromFile";
            // 
            // _saveToFile
            // 
            this._saveToFile.IconChar = IconChar.Save;
            this._saveToFile.IconColor = Color.Black;
            this._saveToFile.IconFont = IconFont.Auto;
            resources.ApplyResources(this._saveToFile, "_saveToFile");
            this._saveToFile.Name = "_saveToFile";
            // 
            // _loadSaveSeparator
            // 
            this._loadSaveSeparator.Name = "_loadSaveSeparator";
            resources.ApplyResources(this._loadSaveSeparator, "_loadSaveSeparator");
            // 
            // _loadImageFromFile
            // 
            this._loadImageFromFile.IconChar = IconChar.Image;
            this._loadImageFromFile.IconColor = Color.Black;
            this._loadImageFromFile.IconFont = IconFont.Auto;
            resources.ApplyResources(this._loadImageFromFile, "_loadImageFromFile");
            this._loadImageFromFile.Name = "_loadImageFromFile";
            // 
            // _customImageSeparator
            // 
            this._customImageSeparator.Name = "_customImageSeparator";
            resources.ApplyResources(this._customImageSeparator, "_customImageSeparator");
            // 
            // _addPoint
            // 
            this._addPoint.CheckOnClick = true;
            this._addPoint.IconChar = IconChar.MapMarkedAlt;
            this._addPoint.IconColor = Color.Black;
            this._addPoint.IconFont = IconFont.Auto;
            resources.ApplyResources(this._addPoint, "_addPoint");
            this._addPoint.Name = "_addPoint";
            // 
            // _editCoordinates
            // 
            this._editCoordinates.IconChar = IconChar.PencilAlt;
            this._editCoordinates.IconColor = Color.Black;
            this._editCoordinates.IconFont = IconFont.Auto;
            resources.ApplyResources(this._editCoordinates, "_editCoordinates");
            this._editCoordinates.Name = "_editCoordinates";
            // 
            // _clearAll
            // 
            this._clearAll.IconChar = IconChar.Trash;
            this._clearAll.IconColor = Color.Black;
            this._clearAll.IconFont = IconFont.Auto;
            resources.ApplyResources(this._clearAll, "_clearAll");
            this._clearAll.Name = "_clearAll";
            // 
            // _pointSeparator
            // 
            this._pointSeparator.Name = "_pointSeparator";
            resources.ApplyResources(this._pointSeparator, "_pointSeparator");
            // 
            // _planeOffsetLbl
            // 
            this._planeOffsetLbl.Name = "_planeOffsetLbl";
            this._planeOffsetLbl.Overflow = ToolStripItemOverflow.Never;
            resources.ApplyResources(this._planeOffsetLbl, "_planeOffsetLbl");
            // 
            // _planeOffsetMm
            // 
            resources.ApplyResources(this._planeOffsetMm, "_planeOffsetMm");
            this._planeOffsetMm.DecimalPlaces = 2;
            this._planeOffsetMm.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._planeOffsetMm.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._planeOffsetMm.Name = "_planeOffsetMm";
            this._planeOffsetMm.Overflow = ToolStripItemOverflow.Never;
            this._planeOffsetMm.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
            // 
            // _planeOffsetSeparator
            // 
            this._planeOffsetSeparator.Name = "_planeOffsetSeparator";
            resources.ApplyResources(this._planeOffsetSeparator, "_planeOffsetSeparator");
            // 
            // planeLbl
            // 
            planeLbl.Name = "_planeLbl";
            resources.ApplyResources(planeLbl, "_planeLbl");
            // 
            // _planeComboBox
            // 
            this._planeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this._planeComboBox.DropDownWidth = 20;
            this._planeComboBox.Items.AddRange(new object[] {
            resources.GetString("_planeComboBox.Items"),
            resources.GetString("_planeComboBox.Items1"),
            resources.GetString("_planeComboBox.Items2")});
            this._planeComboBox.Name = "_planeComboBox";
            resources.ApplyResources(this._planeComboBox, "_planeComboBox");
            // 
            // _planeRemove
            // 
            this._planeRemove.IconChar = IconChar.Trash;
            this._planeRemove.IconColor = Color.Black;
            this._planeRemove.IconFont = IconFont.Auto;
            resources.ApplyResources(this._planeRemove, "_planeRemove");
            this._planeRemove.Name = "_planeRemove";
            // 
            // _planeAdd
            // 
            this._planeAdd.IconChar = IconChar.PlusSquare;
            this._planeAdd.IconColor = Color.Black;
            this._planeAdd.IconFont = IconFont.Auto;
            resources.ApplyResources(this._planeAdd, "_planeAdd");
            this._planeAdd.Name = "_planeAdd";
            // 
            // _planeSeparator
            // 
            this._planeSeparator.Name = "_planeSeparator";
            resources.ApplyResources(this._planeSeparator, "_planeSeparator");
            // 
            // _detectGrid
            // 
            this._detectGrid.IconChar = IconChar.Search;
            this._detectGrid.IconColor = Color.Black;
            this._detectGrid.IconFont = IconFont.Auto;
            resources.ApplyResources(this._detectGrid, "_detectGrid");
            this._detectGrid.Name = "_detectGrid";
            // 
            // _refreshAndDetectFrame
            // 
            this._refreshAndDetectFrame.IconChar = IconChar.Spinner;
            this._refreshAndDetectFrame.IconColor = Color.Black;
            this._refreshAndDetectFrame.IconFont = IconFont.Auto;
            resources.ApplyResources(this._refreshAndDetectFrame, "_refreshAndDetectFrame");
            this._refreshAndDetectFrame.Name = "_refreshAndDetectFrame";
            // 
            // _originPosPanel
            // 
            resources.ApplyResources(this._originPosPanel, "_originPosPanel");
            this._originPosPanel.Controls.Add(xOriginLabel);
            this._originPosPanel.Controls.Add(this._originXmm);
            this._originPosPanel.Controls.Add(yOriginLabel);
            this._originPosPanel.Controls.Add(this._originYmm);
            this._originPosPanel.Name = "_originPosPanel";
            // 
            // _originXmm
            // 
            resources.ApplyResources(this._originXmm, "_originXmm");
            this._originXmm.DecimalPlaces = 3;
            this._originXmm.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._originXmm.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._originXmm.Name = "_originXmm";
            // 
            // _originYmm
            // 
            resources.ApplyResources(this._originYmm, "_originYmm");
            this._originYmm.DecimalPlaces = 3;
            this._originYmm.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._originYmm.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._originYmm.Name = "_originYmm";
            // 
            // _openGLCanvas
            // 
            this._openGLCanvas.AutoRefresh = true;
            this._openGLCanvas.BackgroundColor = Color.DarkGray;
            this._openGLCanvas.BorderRelativeSize = 0.02F;
            this._openGLCanvas.ClipBackground = false;
            this.tableLayoutPanel1.SetColumnSpan(this._openGLCanvas, 4);
            this._openGLCanvas.Cursor = Cursors.Hand;
            resources.ApplyResources(this._openGLCanvas, "_openGLCanvas");
            this._openGLCanvas.EventHandlingDisabled = false;
            this._openGLCanvas.FlipHorizontally = false;
            this._openGLCanvas.FlipVertically = false;
            this._openGLCanvas.HideComponentOverlays = false;
            this._openGLCanvas.HideLabels = false;
            this._openGLCanvas.MultisamplingEnabled = false;
            this._openGLCanvas.Name = "_openGLCanvas";
            this._openGLCanvas.RotateLeft = false;
            this._openGLCanvas.RotateRight = false;
            this._openGLCanvas.SubpixelModeEnabled = false;
            this._openGLCanvas.TemplateOrientation = ((PointF) (resources.GetObject("_openGLCanvas.TemplateOrientation")));
            this._openGLCanvas.VectorMultiplier = 1F;
            // 
            // _openImageDialog
            // 
            resources.ApplyResources(this._openImageDialog, "_openImageDialog");
            // 
            // _openDataDialog
            // 
            this._openDataDialog.DefaultExt = "csv";
            resources.ApplyResources(this._openDataDialog, "_openDataDialog");
            // 
            // _saveDataDialog
            // 
            this._saveDataDialog.DefaultExt = "csv";
            resources.ApplyResources(this._saveDataDialog, "_saveDataDialog");
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _coordXmm
            // 
            resources.ApplyResources(this._coordXmm, "_coordXmm");
            this._coordXmm.DecimalPlaces = 3;
            this._coordXmm.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._coordXmm.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._coordXmm.Name = "_coordXmm";
            // 
            // _originPosLbl
            // 
            resources.ApplyResources(this._originPosLbl, "_originPosLbl");
            this._originPosLbl.Name = "_originPosLbl";
            // 
            // _coordYmm
            // 
            resources.ApplyResources(this._coordYmm, "_coordYmm");
            this._coordYmm.DecimalPlaces = 3;
            this._coordYmm.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._coordYmm.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
            this._coordYmm.Name = "_coordYmm";
            // 
            // _applyButton
            // 
            resources.ApplyResources(this._applyButton, "_applyButton");
            this._applyButton.DialogResult = DialogResult.OK;
            this._applyButton.IconChar = IconChar.None;
            this._applyButton.IconColor = Color.Black;
            this._applyButton.IconFont = IconFont.Auto;
            this._applyButton.IconSize = 24;
            this._applyButton.Name = "_applyButton";
            this._applyButton.RealText = "";
            this._applyButton.UseVisualStyleBackColor = true;
            // 
            // _statusLayoutPanel
            // 
            resources.ApplyResources(this._statusLayoutPanel, "_statusLayoutPanel");
            this._statusLayoutPanel.Controls.Add(this._detectionStatusBtn);
            this._statusLayoutPanel.Name = "_statusLayoutPanel";
            // 
            // _detectionStatusBtn
            // 
            this._detectionStatusBtn.BackColor = SystemColors.Control;
            resources.ApplyResources(this._detectionStatusBtn, "_detectionStatusBtn");
            this._detectionStatusBtn.IconChar = IconChar.None;
            this._detectionStatusBtn.IconColor = Color.Black;
            this._detectionStatusBtn.IconFont = IconFont.Auto;
            this._detectionStatusBtn.IconSize = 20;
            this._detectionStatusBtn.Name = "_detectionStatusBtn";
            this._detectionStatusBtn.RealText = "";
            this._detectionStatusBtn.UseVisualStyleBackColor = false;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._originPosLbl, 0, 3);
            this.tableLayoutPanel1.Controls.Add(toolStrip1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._statusLayoutPanel, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this._openGLCanvas, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._originPosPanel, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 1, 4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.tableLayoutPanel2, 3);
            this.tableLayoutPanel2.Controls.Add(this._applyBtn, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._cancelBtn, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this._resetBtn, 2, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _applyBtn
            // 
            resources.ApplyResources(this._applyBtn, "_applyBtn");
            this._applyBtn.IconChar = IconChar.None;
            this._applyBtn.IconColor = Color.Black;
            this._applyBtn.IconFont = IconFont.Auto;
            this._applyBtn.IconSize = 24;
            this._applyBtn.Name = "_applyBtn";
            this._applyBtn.RealText = "";
            this._applyBtn.UseVisualStyleBackColor = true;
            // 
            // _cancelBtn
            // 
            resources.ApplyResources(this._cancelBtn, "_cancelBtn");
            this._cancelBtn.DialogResult = DialogResult.Cancel;
            this._cancelBtn.IconChar = IconChar.None;
            this._cancelBtn.IconColor = Color.Black;
            this._cancelBtn.IconFont = IconFont.Auto;
            this._cancelBtn.IconSize = 24;
            this._cancelBtn.Name = "_cancelBtn";
            this._cancelBtn.RealText = "";
            this._cancelBtn.UseVisualStyleBackColor = true;
            // 
            // _resetBtn
            // 
            resources.ApplyResources(this._resetBtn, "_resetBtn");
            this._resetBtn.IconChar = IconChar.None;
            this._resetBtn.IconColor = Color.Black;
            this._resetBtn.IconFont = IconFont.Auto;
            this._resetBtn.IconSize = 24;
            this._resetBtn.Name = "_resetBtn";
            this._resetBtn.RealText = "";
            this._resetBtn.UseVisualStyleBackColor = true;
            // 
            // CoordinateSystemForm
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.KeyPreview = true;
            this.Name = "CoordinateSystemForm";
            this.SizeGripStyle = SizeGripStyle.Show;
            toolStrip1.ResumeLayout(false);
            toolStrip1.PerformLayout();
            this._originPosPanel.ResumeLayout(false);
            this._originPosPanel.PerformLayout();
            ((ISupportInitialize) (this._originXmm)).EndInit();
            ((ISupportInitialize) (this._originYmm)).EndInit();
            ((ISupportInitialize) (this._errorProvider)).EndInit();
            ((ISupportInitialize) (this._coordXmm)).EndInit();
            ((ISupportInitialize) (this._coordYmm)).EndInit();
            this._statusLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        
        #endregion

        private OpenGLCanvas2D _openGLCanvas;
        private NumericUpDown _originXmm;
        private NumericUpDown _originYmm;
        private OpenFileDialog _openImageDialog;
        private OpenFileDialog _openDataDialog;
        private SaveFileDialog _saveDataDialog;
        private IconToolStripButton _addPoint;
        private IconToolStripButton _loadDataFromFile;
        private IconToolStripButton _saveToFile;
        private IconToolStripButton _loadImageFromFile;
        private ToolStripNumericUpDown _planeOffsetMm;
        private IconToolStripButton _detectGrid;
        private ErrorProvider _errorProvider;
        private IconToolStripButton _refreshAndDetectFrame;
        private ToolStripSeparator _loadSaveSeparator;
        private ToolStripSeparator _customImageSeparator;
        private ToolStripSeparator _pointSeparator;
        private ToolStripLabel _planeOffsetLbl;
        private ToolStripSeparator _planeOffsetSeparator;
        private NumericUpDown _coordXmm;
        private Label _originPosLbl;
        private NumericUpDown _coordYmm;
        private IconButton _applyButton;
        private FlowLayoutPanel _originPosPanel;
        private FlowLayoutPanel _statusLayoutPanel;
        private IconButton _detectionStatusBtn;
        private IconToolStripButton _clearAll;
        private IconToolStripButton _editCoordinates;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private IconButton _applyBtn;
        private IconButton _cancelBtn;
        private IconButton _resetBtn;
        private ToolStripSeparator _planeSeparator;
        private ToolStripComboBox _planeComboBox;
        private IconToolStripButton _planeRemove;
        private IconToolStripButton _planeAdd;
    }
}
