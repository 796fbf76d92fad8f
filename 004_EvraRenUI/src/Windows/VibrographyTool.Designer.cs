namespace EvraRen.UI.Windows
{
    partial class VibrographyTool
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VibrographyTool));
            this._splitContainer = new System.Windows.Forms.SplitContainer();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._displayOdsBtn = new FontMercury.Sharp.IconButton();
            this._closeBtn = new FontMercury.Sharp.IconButton();
            this._settingsBtn = new FontMercury.Sharp.IconButton();
            this._subsetRangeSlider = new EvraRen.UI.Controls.RangeSlider();
            this._subsetSizeLbl = new System.Windows.Forms.Label();
            this._subsetSizeNum = new EvraRen.UI.Controls.NumericUpDownEx();
            this._subsetChb = new System.Windows.Forms.CheckBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._exportFileDialog = new System.Windows.Forms.SaveFileDialog();
            this._vibrographyGraphs = new EvraRen.UI.Controls.VibrographyGraphsControl();
            this._vibrographyCanvases = new EvraRen.UI.Panels.VibrographyCanvasesPanel();
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).BeginInit();
            this._splitContainer.Panel1.SuspendLayout();
            this._splitContainer.Panel2.SuspendLayout();
            this._splitContainer.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._subsetSizeNum)).BeginInit();
            this.SuspendLayout();
            // 
            // _splitContainer
            // 
            resources.ApplyResources(this._splitContainer, "_splitContainer");
            this._splitContainer.Name = "_splitContainer";
            // 
            // _splitContainer.Panel1
            // 
            this._splitContainer.Panel1.Controls.Add(this.tableLayoutPanel1);
            // 
            // _splitContainer.Panel2
            // 
            this._splitContainer.Panel2.Controls.Add(this._vibrographyCanvases);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._vibrographyGraphs, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._displayOdsBtn, 5, 0);
            this.tableLayoutPanel2.Controls.Add(this._closeBtn, 7, 0);
            this.tableLayoutPanel2.Controls.Add(this._settingsBtn, 6, 0);
            this.tableLayoutPanel2.Controls.Add(this._subsetRangeSlider, 1, 0);
            this.tableLayoutPanel2.Controls.Add(this._subsetSizeLbl, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this._subsetSizeNum, 3, 0);
            this.tableLayoutPanel2.Controls.Add(this._subsetChb, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _displayOdsBtn
            // 
            resources.ApplyResources(this._displayOdsBtn, "_displayOdsBtn");
            this._displayOdsBtn.Name = "_displayOdsBtn";
            this._displayOdsBtn.UseVisualStyleBackColor = true;
            // 
            // _closeBtn
            // 
            resources.ApplyResources(this._closeBtn, "_closeBtn");
            this._closeBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._closeBtn.Name = "_closeBtn";
            this._closeBtn.UseVisualStyleBackColor = true;
            // 
            // _settingsBtn
            // 
            resources.ApplyResources(this._settingsBtn, "_settingsBtn");
            this._settingsBtn.Name = "_settingsBtn";
            this._settingsBtn.UseVisualStyleBackColor = true;
            // 
            // _subsetRangeSlider
            // 
            resources.ApplyResources(this._subsetRangeSlider, "_subsetRangeSlider");
            this._subsetRangeSlider.RangeCrossingEnabled = true;
            this._subsetRangeSlider.IsRangeDefinedBySlider = true;
            this._subsetRangeSlider.Name = "_subsetRangeSlider";
            this._subsetRangeSlider.RangeEndFixed = true;
            this._subsetRangeSlider.RangeStartFixed = true;
            this._subsetRangeSlider.ShowRangeEnd = false;
            this._subsetRangeSlider.ShowRangeStart = false;
            // 
            // _subsetSizeLbl
            // 
            resources.ApplyResources(this._subsetSizeLbl, "_subsetSizeLbl");
            this._subsetSizeLbl.Name = "_subsetSizeLbl";
            // 
            // _subsetSizeNum
            // 
            resources.ApplyResources(this._subsetSizeNum, "_subsetSizeNum");
            this._subsetSizeNum.Increment = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this._subsetSizeNum.Minimum = new decimal(new int[] {
            4,
            0,
            0,
            0});
            this._subsetSizeNum.Name = "_subsetSizeNum";
            this._subsetSizeNum.Value = new decimal(new int[] {
            4,
            0,
            0,
            0});
            // 
            // _subsetChb
            // 
            resources.ApplyResources(this._subsetChb, "_subsetChb");
            this._subsetChb.Name = "_subsetChb";
            this._subsetChb.UseVisualStyleBackColor = true;
            // 
            // _exportFileDialog
            // 
            this._exportFileDialog.DefaultExt = "csv";
            resources.ApplyResources(this._exportFileDialog, "_exportFileDialog");
            // 
            // _vibrographyGraphs
            // 
            resources.ApplyResources(this._vibrographyGraphs, "_vibrographyGraphs");
            this._vibrographyGraphs.LowestDecibelValue = 0D;
            this._vibrographyGraphs.Name = "_vibrographyGraphs";
            // 
            // _vibrographyCanvases
            // 
            this._vibrographyCanvases.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            resources.ApplyResources(this._vibrographyCanvases, "_vibrographyCanvases");
            this._vibrographyCanvases.Id = null;
            this._vibrographyCanvases.Link = null;
            this._vibrographyCanvases.Name = "_vibrographyCanvases";
            this._vibrographyCanvases.VetoWindowClose = false;
            // 
            // VibrographyTool
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this._splitContainer);
            this.MinimizeBox = false;
            this.Name = "VibrographyTool";
            this._splitContainer.Panel1.ResumeLayout(false);
            this._splitContainer.Panel1.PerformLayout();
            this._splitContainer.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._splitContainer)).EndInit();
            this._splitContainer.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._subsetSizeNum)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private EvraRen.UI.Controls.VibrographyGraphsControl _vibrographyGraphs;
        private System.Windows.Forms.SplitContainer _splitContainer;
        private FontMercury.Sharp.IconButton _closeBtn;
        private EvraRen.UI.Panels.VibrographyCanvasesPanel _vibrographyCanvases;
        private FontMercury.Sharp.IconButton _settingsBtn;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private EvraRen.UI.Controls.NumericUpDownEx _subsetSizeNum;
        private System.Windows.Forms.Label _subsetSizeLbl;
        private EvraRen.UI.Controls.RangeSlider _subsetRangeSlider;
        private System.Windows.Forms.CheckBox _subsetChb;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.SaveFileDialog _exportFileDialog;
        private FontMercury.Sharp.IconButton _displayOdsBtn;
    }
}
