namespace EvraRen.UI.Dialogs
{
    partial class SaveVideoDialog
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SaveVideoDialog));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._cancelBtn = new FontMercury.Sharp.IconButton();
            this._okBtn = new FontMercury.Sharp.IconButton();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._recordBackwardsChb = new FontMercury.Sharp.WinForms.IconStandardCheckBox();
            this._chooseVideoFile = new FontMercury.Sharp.IconButton();
            this._videoFileTxt = new System.Windows.Forms.TextBox();
            this._videoFileLbl = new System.Windows.Forms.Label();
            this._fpsLbl = new System.Windows.Forms.Label();
            this._fpsNum = new System.Windows.Forms.NumericUpDown();
            this._selectedRangeLbl = new System.Windows.Forms.Label();
            this._selectedRangeSlider = new EvraRen.UI.Controls.RangeSlider();
            this._stepLbl = new System.Windows.Forms.Label();
            this._stepNum = new System.Windows.Forms.NumericUpDown();
            this._setStartBtn = new FontMercury.Sharp.IconButton();
            this._setEndBtn = new FontMercury.Sharp.IconButton();
            this._onlyComputedFramesChb = new FontMercury.Sharp.WinForms.IconStandardCheckBox();
            this._formatLbl = new System.Windows.Forms.Label();
            this._formatChb = new System.Windows.Forms.ComboBox();
            this._lengthLbl = new System.Windows.Forms.Label();
            this._lengthNum = new System.Windows.Forms.NumericUpDown();
            this._saveVideoDialog = new System.Windows.Forms.SaveFileDialog();
            this.flowLayoutPanel1.SuspendLayout();
            this._tableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fpsNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._stepNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._lengthNum)).BeginInit();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.BackColor = System.Drawing.SystemColors.Control;
            this.flowLayoutPanel1.Controls.Add(this._cancelBtn);
            this.flowLayoutPanel1.Controls.Add(this._okBtn);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _cancelBtn
            // 
            this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelBtn, "_cancelBtn");
            this._cancelBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._cancelBtn.IconColor = System.Drawing.Color.Black;
            this._cancelBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._cancelBtn.Name = "_cancelBtn";
            this._cancelBtn.RealText = "";
            this._cancelBtn.UseVisualStyleBackColor = true;
            // 
            // _okBtn
            // 
            resources.ApplyResources(this._okBtn, "_okBtn");
            this._okBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._okBtn.IconColor = System.Drawing.Color.Black;
            this._okBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._okBtn.Name = "_okBtn";
            this._okBtn.RealText = "";
            this._okBtn.UseVisualStyleBackColor = true;
            // 
            // _tableLayoutPanel
            // 
            resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
            this._tableLayoutPanel.Controls.Add(this._recordBackwardsChb, 0, 13);
            this._tableLayoutPanel.Controls.Add(this._chooseVideoFile, 4, 3);
            this._tableLayoutPanel.Controls.Add(this._videoFileTxt, 0, 3);
            this._tableLayoutPanel.Controls.Add(this._videoFileLbl, 0, 2);
            this._tableLayoutPanel.Controls.Add(this._fpsLbl, 0, 9);
            this._tableLayoutPanel.Controls.Add(this._fpsNum, 1, 9);
            this._tableLayoutPanel.Controls.Add(this._selectedRangeLbl, 0, 4);
            this._tableLayoutPanel.Controls.Add(this._selectedRangeSlider, 0, 5);
            this._tableLayoutPanel.Controls.Add(this._stepLbl, 0, 10);
            this._tableLayoutPanel.Controls.Add(this._stepNum, 1, 10);
            this._tableLayoutPanel.Controls.Add(this._setStartBtn, 0, 6);
            this._tableLayoutPanel.Controls.Add(this._setEndBtn, 1, 6);
            this._tableLayoutPanel.Controls.Add(this._onlyComputedFramesChb, 0, 12);
            this._tableLayoutPanel.Controls.Add(this._formatLbl, 0, 8);
            this._tableLayoutPanel.Controls.Add(this._formatChb, 1, 8);
            this._tableLayoutPanel.Controls.Add(this._lengthLbl, 0, 11);
            this._tableLayoutPanel.Controls.Add(this._lengthNum, 1, 11);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            // 
            // _recordBackwardsChb
            // 
            resources.ApplyResources(this._recordBackwardsChb, "_recordBackwardsChb");
            this._tableLayoutPanel.SetColumnSpan(this._recordBackwardsChb, 5);
            this._recordBackwardsChb.IconChar = (FontMercury.Sharp.IconChar)59859;
            this._recordBackwardsChb.IconColor = System.Drawing.Color.Black;
            this._recordBackwardsChb.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._recordBackwardsChb.IconSize = 18;
            this._recordBackwardsChb.Name = "_recordBackwardsChb";
            this._recordBackwardsChb.RealText = "";
            this._recordBackwardsChb.UseVisualStyleBackColor = true;
            // 
            // _chooseVideoFile
            // 
            resources.ApplyResources(this._chooseVideoFile, "_chooseVideoFile");
            this._chooseVideoFile.IconChar = FontMercury.Sharp.IconChar.None;
            this._chooseVideoFile.IconColor = System.Drawing.Color.Black;
            this._chooseVideoFile.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._chooseVideoFile.Name = "_chooseVideoFile";
            this._chooseVideoFile.RealText = "";
            this._chooseVideoFile.UseVisualStyleBackColor = true;
            // 
            // _videoFileTxt
            // 
            this._tableLayoutPanel.SetColumnSpan(this._videoFileTxt, 4);
            resources.ApplyResources(this._videoFileTxt, "_videoFileTxt");
            this._videoFileTxt.Name = "_videoFileTxt";
            this._videoFileTxt.ReadOnly = true;
            this._videoFileTxt.Tag = "VideoFilePath";
            // 
            // _videoFileLbl
            // 
            resources.ApplyResources(this._videoFileLbl, "_videoFileLbl");
            this._tableLayoutPanel.SetColumnSpan(this._videoFileLbl, 5);
            this._videoFileLbl.Name = "_videoFileLbl";
            // 
            // _fpsLbl
            // 
            resources.ApplyResources(this._fpsLbl, "_fpsLbl");
            this._fpsLbl.Name = "_fpsLbl";
            // 
            // _fpsNum
            // 
            resources.ApplyResources(this._fpsNum, "_fpsNum");
            this._fpsNum.DecimalPlaces = 2;
            this._fpsNum.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this._fpsNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._fpsNum.Name = "_fpsNum";
            this._fpsNum.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _selectedRangeLbl
            // 
            resources.ApplyResources(this._selectedRangeLbl, "_selectedRangeLbl");
            this._tableLayoutPanel.SetColumnSpan(this._selectedRangeLbl, 5);
            this._selectedRangeLbl.Name = "_selectedRangeLbl";
            // 
            // _selectedRangeSlider
            // 
            this._tableLayoutPanel.SetColumnSpan(this._selectedRangeSlider, 5);
            resources.ApplyResources(this._selectedRangeSlider, "_selectedRangeSlider");
            this._selectedRangeSlider.Name = "_selectedRangeSlider";
            this._selectedRangeSlider.SliderMark = null;
            // 
            // _stepLbl
            // 
            resources.ApplyResources(this._stepLbl, "_stepLbl");
            this._stepLbl.Name = "_stepLbl";
            // 
            // _stepNum
            // 
            resources.ApplyResources(this._stepNum, "_stepNum");
            this._stepNum.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this._stepNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._stepNum.Name = "_stepNum";
            this._stepNum.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _setStartBtn
            // 
            resources.ApplyResources(this._setStartBtn, "_setStartBtn");
            this._setStartBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._setStartBtn.IconColor = System.Drawing.Color.Black;
            this._setStartBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._setStartBtn.Name = "_setStartBtn";
            this._setStartBtn.RealText = "";
            this._setStartBtn.UseVisualStyleBackColor = true;
            // 
            // _setEndBtn
            // 
            resources.ApplyResources(this._setEndBtn, "_setEndBtn");
            this._tableLayoutPanel.SetColumnSpan(this._setEndBtn, 4);
            this._setEndBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._setEndBtn.IconColor = System.Drawing.Color.Black;
            this._setEndBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._setEndBtn.Name = "_setEndBtn";
            this._setEndBtn.RealText = "";
            this._setEndBtn.UseVisualStyleBackColor = true;
            // 
            // _onlyComputedFramesChb
            // 
            resources.ApplyResources(this._onlyComputedFramesChb, "_onlyComputedFramesChb");
            this._tableLayoutPanel.SetColumnSpan(this._onlyComputedFramesChb, 5);
            this._onlyComputedFramesChb.IconChar = (FontMercury.Sharp.IconChar)59859;
            this._onlyComputedFramesChb.IconColor = System.Drawing.Color.Black;
            this._onlyComputedFramesChb.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._onlyComputedFramesChb.IconSize = 18;
            this._onlyComputedFramesChb.Name = "_onlyComputedFramesChb";
            this._onlyComputedFramesChb.RealText = "";
            this._onlyComputedFramesChb.UseVisualStyleBackColor = true;
            // 
            // _formatLbl
            // 
            resources.ApplyResources(this._formatLbl, "_formatLbl");
            this._formatLbl.Name = "_formatLbl";
            // 
            // _formatChb
            // 
            this._tableLayoutPanel.SetColumnSpan(this._formatChb, 2);
            this._formatChb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._formatChb.FormattingEnabled = true;
            resources.ApplyResources(this._formatChb, "_formatChb");
            this._formatChb.Name = "_formatChb";
            // 
            // _lengthLbl
            // 
            resources.ApplyResources(this._lengthLbl, "_lengthLbl");
            this._lengthLbl.Name = "_lengthLbl";
            // 
            // _lengthNum
            // 
            resources.ApplyResources(this._lengthNum, "_lengthNum");
            this._lengthNum.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this._lengthNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._lengthNum.Name = "_lengthNum";
            this._lengthNum.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _saveVideoDialog
            // 
            this._saveVideoDialog.DefaultExt = "avi";
            resources.ApplyResources(this._saveVideoDialog, "_saveVideoDialog");
            // 
            // SaveVideoDialog
            // 
            this.AcceptButton = this._okBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.CancelButton = this._cancelBtn;
            this.Controls.Add(this._tableLayoutPanel);
            this.Controls.Add(this.flowLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SaveVideoDialog";
            this.ShowInTaskbar = false;
            this.flowLayoutPanel1.ResumeLayout(false);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fpsNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._stepNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._lengthNum)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private FontMercury.Sharp.IconButton _cancelBtn;
        private FontMercury.Sharp.IconButton _okBtn;
        private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
        private System.Windows.Forms.Label _videoFileLbl;
        private System.Windows.Forms.TextBox _videoFileTxt;
        private FontMercury.Sharp.IconButton _chooseVideoFile;
        private FontMercury.Sharp.WinForms.IconStandardCheckBox _onlyComputedFramesChb;
        private System.Windows.Forms.Label _fpsLbl;
        private System.Windows.Forms.NumericUpDown _fpsNum;
        private System.Windows.Forms.Label _selectedRangeLbl;
        private EvraRen.UI.Controls.RangeSlider _selectedRangeSlider;
        private System.Windows.Forms.Label _stepLbl;
        private System.Windows.Forms.NumericUpDown _stepNum;
        private FontMercury.Sharp.IconButton _setStartBtn;
        private System.Windows.Forms.SaveFileDialog _saveVideoDialog;
        private FontMercury.Sharp.WinForms.IconStandardCheckBox _recordBackwardsChb;
        private System.Windows.Forms.Label _lengthLbl;
        private FontMercury.Sharp.IconButton _setEndBtn;
        private System.Windows.Forms.NumericUpDown _lengthNum;
        private System.Windows.Forms.Label _formatLbl;
        private System.Windows.Forms.ComboBox _formatChb;
    }
}
