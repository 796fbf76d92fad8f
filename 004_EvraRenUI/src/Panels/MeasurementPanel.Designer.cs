namespace EvraRen.UI.Panels
{
    partial class MeasurementPanel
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

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasurementPanel));
            this._runContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._runAndNotAppend = new FontMercury.Sharp.IconMenuItem();
            this._runInSnapMode = new FontMercury.Sharp.IconMenuItem();
            this._runWithTimer = new FontMercury.Sharp.IconMenuItem();
            this._runWithoutRecording = new FontMercury.Sharp.IconMenuItem();
            this._recomputeContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._recompute = new FontMercury.Sharp.IconMenuItem();
            this._postProcessOnly = new FontMercury.Sharp.IconMenuItem();
            this._recomputeAllProjects = new FontMercury.Sharp.IconMenuItem();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._recomputeData = new EvraRen.UI.Controls.StateSplitCustomCheckBox(this.components);
            this._timerInterval = new System.Windows.Forms.NumericUpDown();
            this._unlockReference = new FontMercury.Sharp.IconButton();
            this._timerIntervalLbl = new System.Windows.Forms.Label();
            this._batchSize = new System.Windows.Forms.NumericUpDown();
            this._batchSizeLbl = new System.Windows.Forms.Label();
            this._initializeOnly = new FontMercury.Sharp.WinForms.IconStandardCheckBox();
            this._dataComputed = new FontMercury.Sharp.WinForms.IconStandardCheckBox();
            this._savingInterval = new System.Windows.Forms.NumericUpDown();
            this._savingIntervalLbl = new System.Windows.Forms.Label();
            this._testReady = new FontMercury.Sharp.IconButton();
            this._snapFrames = new FontMercury.Sharp.IconButton();
            this._runTest = new EvraRen.UI.Controls.StateSplitCustomCheckBox(this.components);
            this._framesSaved = new FontMercury.Sharp.WinForms.IconStandardCheckBox();
            this._runContextMenu.SuspendLayout();
            this._recomputeContextMenu.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._timerInterval)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._batchSize)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._savingInterval)).BeginInit();
            this.SuspendLayout();
            // 
            // _runContextMenu
            // 
            this._runContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._runAndNotAppend,
            this._runInSnapMode,
            this._runWithTimer,
            this._runWithoutRecording});
            this._runContextMenu.Name = "contextMenuStrip1";
            this._runContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._runContextMenu.ShowImageMargin = false;
            resources.ApplyResources(this._runContextMenu, "_runContextMenu");
            // 
            // _runAndNotAppend
            // 
            this._runAndNotAppend.IconChar = FontMercury.Sharp.IconChar.None;
            this._runAndNotAppend.IconColor = System.Drawing.Color.Black;
            this._runAndNotAppend.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._runAndNotAppend.Name = "_runAndNotAppend";
            resources.ApplyResources(this._runAndNotAppend, "_runAndNotAppend");
            // 
            // _runInSnapMode
            // 
            this._runInSnapMode.IconChar = FontMercury.Sharp.IconChar.None;
            this._runInSnapMode.IconColor = System.Drawing.Color.Black;
            this._runInSnapMode.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._runInSnapMode.Name = "_runInSnapMode";
            resources.ApplyResources(this._runInSnapMode, "_runInSnapMode");
            // 
            // _runWithTimer
            // 
            this._runWithTimer.IconChar = FontMercury.Sharp.IconChar.None;
            this._runWithTimer.IconColor = System.Drawing.Color.Black;
            this._runWithTimer.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._runWithTimer.Name = "_runWithTimer";
            resources.ApplyResources(this._runWithTimer, "_runWithTimer");
            // 
            // _runWithoutRecording
            // 
            this._runWithoutRecording.IconChar = FontMercury.Sharp.IconChar.None;
            this._runWithoutRecording.IconColor = System.Drawing.Color.Black;
            this._runWithoutRecording.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._runWithoutRecording.Name = "_runWithoutRecording";
            resources.ApplyResources(this._runWithoutRecording, "_runWithoutRecording");
            // 
            // _recomputeContextMenu
            // 
            this._recomputeContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._recompute,
            this._postProcessOnly});
            this._recomputeContextMenu.Name = "contextMenuStrip1";
            this._recomputeContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._recomputeContextMenu.ShowImageMargin = false;
            resources.ApplyResources(this._recomputeContextMenu, "_recomputeContextMenu");
            // 
            // _recompute
            // 
            this._recompute.IconChar = FontMercury.Sharp.IconChar.None;
            this._recompute.IconColor = System.Drawing.Color.Black;
            this._recompute.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._recompute.Name = "_recompute";
            resources.ApplyResources(this._recompute, "_recompute");
            // 
            // _postProcessOnly
            // 
            this._postProcessOnly.IconChar = FontMercury.Sharp.IconChar.None;
            this._postProcessOnly.IconColor = System.Drawing.Color.Black;
            this._postProcessOnly.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._postProcessOnly.Name = "_postProcessOnly";
            resources.ApplyResources(this._postProcessOnly, "_postProcessOnly");
            // 
            // _recomputeAllProjects
            // 
            this._recomputeAllProjects.IconChar = FontMercury.Sharp.IconChar.None;
            this._recomputeAllProjects.IconColor = System.Drawing.Color.Black;
            this._recomputeAllProjects.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._recomputeAllProjects.Name = "_recomputeAllProjects";
            resources.ApplyResources(this._recomputeAllProjects, "_recomputeAllProjects");
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._recomputeData, 15, 0);
            this.tableLayoutPanel2.Controls.Add(this._timerInterval, 12, 0);
            this.tableLayoutPanel2.Controls.Add(this._unlockReference, 14, 0);
            this.tableLayoutPanel2.Controls.Add(this._timerIntervalLbl, 11, 0);
            this.tableLayoutPanel2.Controls.Add(this._batchSize, 10, 0);
            this.tableLayoutPanel2.Controls.Add(this._batchSizeLbl, 9, 0);
            this.tableLayoutPanel2.Controls.Add(this._initializeOnly, 8, 0);
            this.tableLayoutPanel2.Controls.Add(this._dataComputed, 7, 0);
            this.tableLayoutPanel2.Controls.Add(this._savingInterval, 6, 0);
            this.tableLayoutPanel2.Controls.Add(this._savingIntervalLbl, 5, 0);
            this.tableLayoutPanel2.Controls.Add(this._testReady, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this._snapFrames, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this._runTest, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._framesSaved, 4, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _recomputeData
            // 
            resources.ApplyResources(this._recomputeData, "_recomputeData");
            this._recomputeData.BackColor = System.Drawing.Color.YellowGreen;
            this._recomputeData.DisableConextMenuOnChecked = true;
            this._recomputeData.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._recomputeData.IconChar = FontMercury.Sharp.IconChar.None;
            this._recomputeData.IconColor = System.Drawing.Color.Black;
            this._recomputeData.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._recomputeData.IconSize = 24;
            this._recomputeData.Name = "_recomputeData";
            this._recomputeData.RealText = "Recompute";
            this._recomputeData.Tag = "MeasurementPanelButton";
            this._recomputeData.UseVisualStyleBackColor = false;
            // 
            // _timerInterval
            // 
            this._timerInterval.DecimalPlaces = 2;
            resources.ApplyResources(this._timerInterval, "_timerInterval");
            this._timerInterval.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
            this._timerInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            131072});
            this._timerInterval.Name = "_timerInterval";
            this._timerInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _unlockReference
            // 
            resources.ApplyResources(this._unlockReference, "_unlockReference");
            this._unlockReference.IconChar = FontMercury.Sharp.IconChar.Lock;
            this._unlockReference.IconColor = System.Drawing.Color.Black;
            this._unlockReference.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._unlockReference.IconSize = 20;
            this._unlockReference.Name = "_unlockReference";
            this._unlockReference.RealText = "";
            this._unlockReference.Tag = "MeasurementPanelButton";
            this._unlockReference.UseVisualStyleBackColor = false;
            this._unlockReference.BackColorChanged += new System.EventHandler(this._unlockReference_BackColorChanged);
            // 
            // _timerIntervalLbl
            // 
            resources.ApplyResources(this._timerIntervalLbl, "_timerIntervalLbl");
            this._timerIntervalLbl.Name = "_timerIntervalLbl";
            // 
            // _batchSize
            // 
            resources.ApplyResources(this._batchSize, "_batchSize");
            this._batchSize.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this._batchSize.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._batchSize.Name = "_batchSize";
            this._batchSize.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // _batchSizeLbl
            // 
            resources.ApplyResources(this._batchSizeLbl, "_batchSizeLbl");
            this._batchSizeLbl.Name = "_batchSizeLbl";
            // 
            // _initializeOnly
            // 
            resources.ApplyResources(this._initializeOnly, "_initializeOnly");
            this._initializeOnly.BackColor = System.Drawing.Color.Transparent;
            this._initializeOnly.FlatAppearance.BorderSize = 0;
            this._initializeOnly.IconChar = FontMercury.Sharp.IconChar.ToggleOff;
            this._initializeOnly.IconColor = System.Drawing.Color.Black;
            this._initializeOnly.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._initializeOnly.IconSize = 24;
            this._initializeOnly.Name = "_initializeOnly";
            this._initializeOnly.RealText = "";
            this._initializeOnly.Tag = "MeasurementPanelCheckBox";
            this._initializeOnly.UseVisualStyleBackColor = false;
            // 
            // _dataComputed
            // 
            resources.ApplyResources(this._dataComputed, "_dataComputed");
            this._dataComputed.BackColor = System.Drawing.Color.Transparent;
            this._dataComputed.Checked = true;
            this._dataComputed.CheckState = System.Windows.Forms.CheckState.Checked;
            this._dataComputed.FlatAppearance.BorderSize = 0;
            this._dataComputed.IconChar = FontMercury.Sharp.IconChar.ToggleOn;
            this._dataComputed.IconColor = System.Drawing.Color.Black;
            this._dataComputed.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._dataComputed.IconSize = 24;
            this._dataComputed.Name = "_dataComputed";
            this._dataComputed.RealText = "";
            this._dataComputed.Tag = "MeasurementPanelCheckBox";
            this._dataComputed.UseVisualStyleBackColor = false;
            // 
            // _savingInterval
            // 
            resources.ApplyResources(this._savingInterval, "_savingInterval");
            this._savingInterval.Maximum = new decimal(new int[] {
            10000,
            0,
            0,
            0});
            this._savingInterval.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this._savingInterval.Name = "_savingInterval";
            this._savingInterval.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // _savingIntervalLbl
            // 
            resources.ApplyResources(this._savingIntervalLbl, "_savingIntervalLbl");
            this._savingIntervalLbl.Name = "_savingIntervalLbl";
            // 
            // _testReady
            // 
            resources.ApplyResources(this._testReady, "_testReady");
            this._testReady.IconChar = FontMercury.Sharp.IconChar.None;
            this._testReady.IconColor = System.Drawing.Color.Black;
            this._testReady.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._testReady.IconSize = 24;
            this._testReady.Name = "_testReady";
            this._testReady.RealText = "";
            this._testReady.Tag = "MeasurementPanelButton";
            this._testReady.UseVisualStyleBackColor = true;
            // 
            // _snapFrames
            // 
            resources.ApplyResources(this._snapFrames, "_snapFrames");
            this._snapFrames.IconChar = FontMercury.Sharp.IconChar.None;
            this._snapFrames.IconColor = System.Drawing.Color.Black;
            this._snapFrames.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._snapFrames.IconSize = 24;
            this._snapFrames.Name = "_snapFrames";
            this._snapFrames.RealText = "";
            this._snapFrames.Tag = "MeasurementPanelButton";
            this._snapFrames.UseVisualStyleBackColor = true;
            // 
            // _runTest
            // 
            resources.ApplyResources(this._runTest, "_runTest");
            this._runTest.BackColor = System.Drawing.Color.SkyBlue;
            this._runTest.DisableConextMenuOnChecked = true;
            this._runTest.DisabledTextColor = System.Drawing.Color.YellowGreen;
            this._runTest.IconChar = FontMercury.Sharp.IconChar.None;
            this._runTest.IconColor = System.Drawing.Color.Black;
            this._runTest.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._runTest.IconSize = 24;
            this._runTest.Name = "_runTest";
            this._runTest.RealText = "Run";
            this._runTest.Tag = "MeasurementPanelButton";
            this._runTest.UseVisualStyleBackColor = false;
            // 
            // _framesSaved
            // 
            resources.ApplyResources(this._framesSaved, "_framesSaved");
            this._framesSaved.IconChar = FontMercury.Sharp.IconChar.ToggleOff;
            this._framesSaved.IconColor = System.Drawing.Color.Black;
            this._framesSaved.IconFont = FontMercury.Sharp.IconFont.Regular;
            this._framesSaved.IconSize = 18;
            this._framesSaved.Name = "_framesSaved";
            this._framesSaved.RealText = "";
            this._framesSaved.Tag = "MeasurementPanelCheckBox";
            this._framesSaved.UseVisualStyleBackColor = false;
            // 
            // MeasurementPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel2);
            this.Name = "MeasurementPanel";
            this._runContextMenu.ResumeLayout(false);
            this._recomputeContextMenu.ResumeLayout(false);
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._timerInterval)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._batchSize)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._savingInterval)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        private System.Windows.Forms.ContextMenuStrip _runContextMenu;
        private System.Windows.Forms.ContextMenuStrip _recomputeContextMenu;
        private FontMercury.Sharp.IconMenuItem _runAndNotAppend;
        private FontMercury.Sharp.IconMenuItem _runInSnapMode;
        private FontMercury.Sharp.IconMenuItem _runWithTimer;
        private FontMercury.Sharp.IconMenuItem _runWithoutRecording;
        private FontMercury.Sharp.IconMenuItem _recompute;
        private FontMercury.Sharp.IconMenuItem _postProcessOnly;
        private FontMercury.Sharp.IconMenuItem _recomputeAllProjects;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private Controls.StateSplitCustomCheckBox _recomputeData;
        private System.Windows.Forms.NumericUpDown _timerInterval;
        private FontMercury.Sharp.IconButton _unlockReference;
        private System.Windows.Forms.Label _timerIntervalLbl;
        private System.Windows.Forms.NumericUpDown _batchSize;
        private System.Windows.Forms.Label _batchSizeLbl;
        private FontMercury.Sharp.WinForms.IconStandardCheckBox _initializeOnly;
        private FontMercury.Sharp.WinForms.IconStandardCheckBox _dataComputed;
        private System.Windows.Forms.NumericUpDown _savingInterval;
        private System.Windows.Forms.Label _savingIntervalLbl;
        private FontMercury.Sharp.IconButton _testReady;
        private FontMercury.Sharp.IconButton _snapFrames;
        private Controls.StateSplitCustomCheckBox _runTest;
        private FontMercury.Sharp.WinForms.IconStandardCheckBox _framesSaved;
    }
}
