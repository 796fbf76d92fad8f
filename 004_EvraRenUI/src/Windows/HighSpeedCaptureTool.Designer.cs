namespace EvraRen.UI.Windows
{
    partial class HighSpeedCaptureTool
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(HighSpeedCaptureTool));
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this._downloadBtn = new FontMercury.Sharp.IconButton();
            this._closeBtn = new FontMercury.Sharp.IconButton();
            this._readyChb = new FontMercury.Sharp.IconCheckBox();
            this._setAsBeginBtn = new FontMercury.Sharp.IconButton();
            this._seekToBeginBtn = new FontMercury.Sharp.IconButton();
            this._stepBackwardsBtn = new FontMercury.Sharp.IconButton();
            this._stepForwardsBtn = new FontMercury.Sharp.IconButton();
            this._seekToEndBtn = new FontMercury.Sharp.IconButton();
            this._setAsEndBtn = new FontMercury.Sharp.IconButton();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._triggerChb = new FontMercury.Sharp.IconCheckBox();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._fpsNum = new EvraRen.UI.Controls.NumericUpDownEx();
            this._sequenceLengthNum = new EvraRen.UI.Controls.NumericUpDownEx();
            this._sequenceLengthUnitCmb = new EvraRen.UI.Controls.AdjustableComboBox();
            this._preTriggerLengthCmb = new EvraRen.UI.Controls.AdjustableComboBox();
            this._setShadingBtn = new FontMercury.Sharp.IconButton();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._rangeSlider = new EvraRen.UI.Controls.RangeSlider();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._seekNavigatorFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this._stepSizeCmb = new EvraRen.UI.Controls.AdjustableComboBox();
            this._triggeredLbl = new System.Windows.Forms.Label();
            this._glCanvas = new OpenGLCanvas2DLib.OpenGLCanvas2D();
            this._subsetNote = new System.Windows.Forms.Label();
            this._cameraSelectorFlowLayout = new System.Windows.Forms.FlowLayoutPanel();
            this.label1 = new System.Windows.Forms.Label();
            this._cameraCmbbox = new EvraRen.UI.Controls.AdjustableComboBox();
            this.panel1 = new System.Windows.Forms.Panel();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fpsNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._sequenceLengthNum)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this._seekNavigatorFlowLayout.SuspendLayout();
            this._cameraSelectorFlowLayout.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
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
            // _downloadBtn
            // 
            resources.ApplyResources(this._downloadBtn, "_downloadBtn");
            this._downloadBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._downloadBtn.IconColor = System.Drawing.Color.Black;
            this._downloadBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._downloadBtn.IconSize = 24;
            this._downloadBtn.Name = "_downloadBtn";
            this._downloadBtn.UseVisualStyleBackColor = true;
            // 
            // _closeBtn
            // 
            resources.ApplyResources(this._closeBtn, "_closeBtn");
            this._closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._closeBtn.IconColor = System.Drawing.Color.Black;
            this._closeBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._closeBtn.IconSize = 24;
            this._closeBtn.Name = "_closeBtn";
            this._closeBtn.UseVisualStyleBackColor = true;
            // 
            // _readyChb
            // 
            resources.ApplyResources(this._readyChb, "_readyChb");
            this._readyChb.IconChar = FontMercury.Sharp.IconChar.None;
            this._readyChb.IconColor = System.Drawing.Color.Black;
            this._readyChb.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._readyChb.IconSize = 18;
            this._readyChb.Name = "_readyChb";
            this._readyChb.UseVisualStyleBackColor = true;
            // 
            // _setAsBeginBtn
            // 
            resources.ApplyResources(this._setAsBeginBtn, "_setAsBeginBtn");
            this._setAsBeginBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._setAsBeginBtn.IconColor = System.Drawing.Color.Black;
            this._setAsBeginBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._setAsBeginBtn.IconSize = 24;
            this._setAsBeginBtn.Name = "_setAsBeginBtn";
            this._setAsBeginBtn.UseVisualStyleBackColor = true;
            // 
            // _seekToBeginBtn
            // 
            resources.ApplyResources(this._seekToBeginBtn, "_seekToBeginBtn");
            this._seekToBeginBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._seekToBeginBtn.IconColor = System.Drawing.Color.Black;
            this._seekToBeginBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._seekToBeginBtn.IconSize = 24;
            this._seekToBeginBtn.Name = "_seekToBeginBtn";
            this._seekToBeginBtn.UseVisualStyleBackColor = true;
            // 
            // _stepBackwardsBtn
            // 
            resources.ApplyResources(this._stepBackwardsBtn, "_stepBackwardsBtn");
            this._stepBackwardsBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._stepBackwardsBtn.IconColor = System.Drawing.Color.Black;
            this._stepBackwardsBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._stepBackwardsBtn.IconSize = 24;
            this._stepBackwardsBtn.Name = "_stepBackwardsBtn";
            this._stepBackwardsBtn.UseVisualStyleBackColor = true;
            // 
            // _stepForwardsBtn
            // 
            resources.ApplyResources(this._stepForwardsBtn, "_stepForwardsBtn");
            this._stepForwardsBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._stepForwardsBtn.IconColor = System.Drawing.Color.Black;
            this._stepForwardsBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._stepForwardsBtn.IconSize = 24;
            this._stepForwardsBtn.Name = "_stepForwardsBtn";
            this._stepForwardsBtn.UseVisualStyleBackColor = true;
            // 
            // _seekToEndBtn
            // 
            resources.ApplyResources(this._seekToEndBtn, "_seekToEndBtn");
            this._seekToEndBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._seekToEndBtn.IconColor = System.Drawing.Color.Black;
            this._seekToEndBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._seekToEndBtn.IconSize = 24;
            this._seekToEndBtn.Name = "_seekToEndBtn";
            this._seekToEndBtn.UseVisualStyleBackColor = true;
            // 
            // _setAsEndBtn
            // 
            resources.ApplyResources(this._setAsEndBtn, "_setAsEndBtn");
            this._setAsEndBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._setAsEndBtn.IconColor = System.Drawing.Color.Black;
            this._setAsEndBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._setAsEndBtn.IconSize = 24;
            this._setAsEndBtn.Name = "_setAsEndBtn";
            this._setAsEndBtn.UseVisualStyleBackColor = true;
            // 
            // _triggerChb
            // 
            resources.ApplyResources(this._triggerChb, "_triggerChb");
            this._triggerChb.ForeColor = System.Drawing.Color.Red;
            this._triggerChb.IconChar = (FontMercury.Sharp.IconChar)0xE903;
            this._triggerChb.IconColor = System.Drawing.Color.Red;
            this._triggerChb.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._triggerChb.IconSize = 18;
            this._triggerChb.Name = "_triggerChb";
            this._toolTip.SetToolTip(this._triggerChb, resources.GetString("_triggerChb.ToolTip"));
            this._triggerChb.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._fpsNum, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label3, 4, 1);
            this.tableLayoutPanel1.Controls.Add(this._sequenceLengthNum, 5, 1);
            this.tableLayoutPanel1.Controls.Add(this._sequenceLengthUnitCmb, 6, 1);
            this.tableLayoutPanel1.Controls.Add(this.label4, 7, 1);
            this.tableLayoutPanel1.Controls.Add(this._preTriggerLengthCmb, 8, 1);
            this.tableLayoutPanel1.Controls.Add(this._setShadingBtn, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.panel1, 0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _fpsNum
            // 
            resources.ApplyResources(this._fpsNum, "_fpsNum");
            this._fpsNum.BorderColor = System.Drawing.Color.White;
            this._fpsNum.IgnoreMouseWheelWhenNotFocused = false;
            this._fpsNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._fpsNum.Name = "_fpsNum";
            this._fpsNum.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _sequenceLengthNum
            // 
            resources.ApplyResources(this._sequenceLengthNum, "_sequenceLengthNum");
            this._sequenceLengthNum.BorderColor = System.Drawing.Color.White;
            this._sequenceLengthNum.IgnoreMouseWheelWhenNotFocused = false;
            this._sequenceLengthNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._sequenceLengthNum.Name = "_sequenceLengthNum";
            this._sequenceLengthNum.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _sequenceLengthUnitCmb
            // 
            resources.ApplyResources(this._sequenceLengthUnitCmb, "_sequenceLengthUnitCmb");
            this._sequenceLengthUnitCmb.BorderColor = System.Drawing.Color.White;
            this._sequenceLengthUnitCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._sequenceLengthUnitCmb.FormattingEnabled = true;
            this._sequenceLengthUnitCmb.IgnoreMouseWheelWhenNotFocused = false;
            this._sequenceLengthUnitCmb.Name = "_sequenceLengthUnitCmb";
            // 
            // _preTriggerLengthCmb
            // 
            resources.ApplyResources(this._preTriggerLengthCmb, "_preTriggerLengthCmb");
            this._preTriggerLengthCmb.BorderColor = System.Drawing.Color.White;
            this._preTriggerLengthCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._preTriggerLengthCmb.FormattingEnabled = true;
            this._preTriggerLengthCmb.IgnoreMouseWheelWhenNotFocused = false;
            this._preTriggerLengthCmb.Name = "_preTriggerLengthCmb";
            // 
            // _setShadingBtn
            // 
            resources.ApplyResources(this._setShadingBtn, "_setShadingBtn");
            this._setShadingBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._setShadingBtn.IconColor = System.Drawing.Color.Black;
            this._setShadingBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._setShadingBtn.IconSize = 24;
            this._setShadingBtn.Name = "_setShadingBtn";
            this._setShadingBtn.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._rangeSlider, 0, 3);
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel3, 0, 4);
            this.tableLayoutPanel2.Controls.Add(this._glCanvas, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this._subsetNote, 0, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _rangeSlider
            // 
            resources.ApplyResources(this._rangeSlider, "_rangeSlider");
            this._rangeSlider.Name = "_rangeSlider";
            this._rangeSlider.RangeBoundariesConnection = EvraRen.UI.Controls.RangeBoundariesConnection.Inner;
            this._rangeSlider.SliderMark = null;
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this._closeBtn, 6, 0);
            this.tableLayoutPanel3.Controls.Add(this._downloadBtn, 5, 0);
            this.tableLayoutPanel3.Controls.Add(this._triggerChb, 1, 0);
            this.tableLayoutPanel3.Controls.Add(this._readyChb, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._seekNavigatorFlowLayout, 3, 0);
            this.tableLayoutPanel3.Controls.Add(this._triggeredLbl, 2, 0);
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // _seekNavigatorFlowLayout
            // 
            resources.ApplyResources(this._seekNavigatorFlowLayout, "_seekNavigatorFlowLayout");
            this.tableLayoutPanel3.SetColumnSpan(this._seekNavigatorFlowLayout, 2);
            this._seekNavigatorFlowLayout.Controls.Add(this._setAsBeginBtn);
            this._seekNavigatorFlowLayout.Controls.Add(this._seekToBeginBtn);
            this._seekNavigatorFlowLayout.Controls.Add(this._stepBackwardsBtn);
            this._seekNavigatorFlowLayout.Controls.Add(this._stepSizeCmb);
            this._seekNavigatorFlowLayout.Controls.Add(this._stepForwardsBtn);
            this._seekNavigatorFlowLayout.Controls.Add(this._seekToEndBtn);
            this._seekNavigatorFlowLayout.Controls.Add(this._setAsEndBtn);
            this._seekNavigatorFlowLayout.Name = "_seekNavigatorFlowLayout";
            // 
            // _stepSizeCmb
            // 
            resources.ApplyResources(this._stepSizeCmb, "_stepSizeCmb");
            this._stepSizeCmb.BorderColor = System.Drawing.Color.White;
            this._stepSizeCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._stepSizeCmb.FormattingEnabled = true;
            this._stepSizeCmb.IgnoreMouseWheelWhenNotFocused = false;
            this._stepSizeCmb.Items.AddRange(new object[] {
            resources.GetString("_stepSizeCmb.Items"),
            resources.GetString("_stepSizeCmb.Items1"),
            resources.GetString("_stepSizeCmb.Items2"),
            resources.GetString("_stepSizeCmb.Items3")});
            this._stepSizeCmb.Name = "_stepSizeCmb";
            // 
            // _triggeredLbl
            // 
            resources.ApplyResources(this._triggeredLbl, "_triggeredLbl");
            this._triggeredLbl.Name = "_triggeredLbl";
            // 
            // _glCanvas
            // 
            this._glCanvas.AutoRefresh = false;
            this._glCanvas.BackColor = System.Drawing.Color.Silver;
            this._glCanvas.BackgroundColor = System.Drawing.Color.DarkGray;
            this._glCanvas.BorderRelativeSize = 0F;
            this._glCanvas.ClipBackground = false;
            resources.ApplyResources(this._glCanvas, "_glCanvas");
            this._glCanvas.EventHandlingDisabled = false;
            this._glCanvas.FlipHorizontally = false;
            this._glCanvas.FlipVertically = false;
            this._glCanvas.HideComponentOverlays = false;
            this._glCanvas.HideLabels = false;
            this._glCanvas.MultisamplingEnabled = false;
            this._glCanvas.Name = "_glCanvas";
            this._glCanvas.RotateLeft = false;
            this._glCanvas.RotateRight = false;
            this._glCanvas.SubpixelModeEnabled = false;
            this._glCanvas.TemplateOrientation = ((System.Drawing.PointF)(resources.GetObject("_glCanvas.TemplateOrientation")));
            this._glCanvas.VectorMultiplier = 1F;
            // 
            // _subsetNote
            // 
            resources.ApplyResources(this._subsetNote, "_subsetNote");
            this._subsetNote.Name = "_subsetNote";
            // 
            // _cameraSelectorFlowLayout
            // 
            resources.ApplyResources(this._cameraSelectorFlowLayout, "_cameraSelectorFlowLayout");
            this._cameraSelectorFlowLayout.Controls.Add(this.label1);
            this._cameraSelectorFlowLayout.Controls.Add(this._cameraCmbbox);
            this._cameraSelectorFlowLayout.Name = "_cameraSelectorFlowLayout";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _cameraCmbbox
            // 
            this._cameraCmbbox.BorderColor = System.Drawing.Color.White;
            this._cameraCmbbox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this._cameraCmbbox, "_cameraCmbbox");
            this._cameraCmbbox.FormattingEnabled = true;
            this._cameraCmbbox.IgnoreMouseWheelWhenNotFocused = false;
            this._cameraCmbbox.Name = "_cameraCmbbox";
            // 
            // panel1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.panel1, 9);
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // HighSpeedCaptureTool
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._closeBtn;
            this.Controls.Add(this._cameraSelectorFlowLayout);
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MinimizeBox = false;
            this.Name = "HighSpeedCaptureTool";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._fpsNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._sequenceLengthNum)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this._seekNavigatorFlowLayout.ResumeLayout(false);
            this._cameraSelectorFlowLayout.ResumeLayout(false);
            this._cameraSelectorFlowLayout.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label2;
        private EvraRen.UI.Controls.NumericUpDownEx _fpsNum;
        private System.Windows.Forms.Label label3;
        private EvraRen.UI.Controls.NumericUpDownEx _sequenceLengthNum;
        private System.Windows.Forms.Label label4;
        private EvraRen.UI.Controls.RangeSlider _rangeSlider;
        private FontMercury.Sharp.IconButton _downloadBtn;
        private FontMercury.Sharp.IconButton _closeBtn;
        private EvraRen.UI.Controls.AdjustableComboBox _preTriggerLengthCmb;
        private EvraRen.UI.Controls.AdjustableComboBox _sequenceLengthUnitCmb;
        private FontMercury.Sharp.IconCheckBox _readyChb;
        private FontMercury.Sharp.IconButton _setAsBeginBtn;
        private FontMercury.Sharp.IconButton _seekToBeginBtn;
        private EvraRen.UI.Controls.AdjustableComboBox _stepSizeCmb;
        private FontMercury.Sharp.IconButton _stepBackwardsBtn;
        private FontMercury.Sharp.IconButton _stepForwardsBtn;
        private FontMercury.Sharp.IconButton _seekToEndBtn;
        private FontMercury.Sharp.IconButton _setAsEndBtn;
        private System.Windows.Forms.ToolTip _toolTip;
        private FontMercury.Sharp.IconCheckBox _triggerChb;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.FlowLayoutPanel _seekNavigatorFlowLayout;
        private OpenGLCanvas2DLib.OpenGLCanvas2D _glCanvas;
        private System.Windows.Forms.FlowLayoutPanel _cameraSelectorFlowLayout;
        private System.Windows.Forms.Label label1;
        private EvraRen.UI.Controls.AdjustableComboBox _cameraCmbbox;
        private System.Windows.Forms.Label _subsetNote;
        private FontMercury.Sharp.IconButton _setShadingBtn;
        private System.Windows.Forms.Label _triggeredLbl;
        private System.Windows.Forms.Panel panel1;
    }
}
