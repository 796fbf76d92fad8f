namespace EvraRen.UI.Windows
{
    partial class MeasuredDataImportTool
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MeasuredDataImportTool));
            this._proceedBtn = new FontMercury.Sharp.IconButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._importModeCmb = new EvraRen.UI.Controls.AdjustableComboBox();
            this._measuredDataChart = new EvraRen.UI.Charts.LineChart();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._seriesSelectorLbl = new System.Windows.Forms.Label();
            this._seriesSelectorCmb = new EvraRen.UI.Controls.AdjustableComboBox();
            this._importedDataChart = new EvraRen.UI.Charts.LineChart();
            this._infoLbl = new System.Windows.Forms.Label();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this._measuredDataLbl = new System.Windows.Forms.Label();
            this._measuredDataStartNum = new EvraRen.UI.Controls.NumericUpDownEx();
            this._dash1Lbl = new System.Windows.Forms.Label();
            this._measuredDataEndNum = new EvraRen.UI.Controls.NumericUpDownEx();
            this._importedDataLbl = new System.Windows.Forms.Label();
            this._importedDataStartNum = new EvraRen.UI.Controls.NumericUpDownEx();
            this._dash2Lbl = new System.Windows.Forms.Label();
            this._importedDataEndNum = new EvraRen.UI.Controls.NumericUpDownEx();
            this._frequencyLbl = new System.Windows.Forms.Label();
            this._frequencyNum = new EvraRen.UI.Controls.NumericUpDownEx();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._measuredDataStartNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._measuredDataEndNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._importedDataStartNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._importedDataEndNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._frequencyNum)).BeginInit();
            this.SuspendLayout();
            // 
            // _proceedBtn
            // 
            resources.ApplyResources(this._proceedBtn, "_proceedBtn");
            this._proceedBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._proceedBtn.IconColor = System.Drawing.Color.Black;
            this._proceedBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._proceedBtn.Name = "_proceedBtn";
            this._proceedBtn.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._importModeCmb, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this._measuredDataChart, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._importedDataChart, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._infoLbl, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel2, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this._proceedBtn, 1, 6);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _importModeCmb
            // 
            resources.ApplyResources(this._importModeCmb, "_importModeCmb");
            this._importModeCmb.BorderColor = System.Drawing.Color.White;
            this._importModeCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._importModeCmb.FormattingEnabled = true;
            this._importModeCmb.IgnoreMouseWheelWhenNotFocused = false;
            this._importModeCmb.Name = "_importModeCmb";
            // 
            // _measuredDataChart
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._measuredDataChart, 2);
            resources.ApplyResources(this._measuredDataChart, "_measuredDataChart");
            this._measuredDataChart.HighQualityPointCount = 50000;
            this._measuredDataChart.IsEnabledVPan = false;
            this._measuredDataChart.IsEnabledVZoom = false;
            this._measuredDataChart.Name = "_measuredDataChart";
            this._measuredDataChart.Title = null;
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel1, 2);
            this.flowLayoutPanel1.Controls.Add(this._seriesSelectorLbl);
            this.flowLayoutPanel1.Controls.Add(this._seriesSelectorCmb);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _seriesSelectorLbl
            // 
            resources.ApplyResources(this._seriesSelectorLbl, "_seriesSelectorLbl");
            this._seriesSelectorLbl.Name = "_seriesSelectorLbl";
            // 
            // _seriesSelectorCmb
            // 
            this._seriesSelectorCmb.BorderColor = System.Drawing.Color.White;
            this._seriesSelectorCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._seriesSelectorCmb.FormattingEnabled = true;
            this._seriesSelectorCmb.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._seriesSelectorCmb, "_seriesSelectorCmb");
            this._seriesSelectorCmb.Name = "_seriesSelectorCmb";
            // 
            // _importedDataChart
            // 
            this.tableLayoutPanel1.SetColumnSpan(this._importedDataChart, 2);
            resources.ApplyResources(this._importedDataChart, "_importedDataChart");
            this._importedDataChart.HighQualityPointCount = 50000;
            this._importedDataChart.IsEnabledVPan = false;
            this._importedDataChart.IsEnabledVZoom = false;
            this._importedDataChart.Name = "_importedDataChart";
            this._importedDataChart.Title = null;
            // 
            // _infoLbl
            // 
            resources.ApplyResources(this._infoLbl, "_infoLbl");
            this.tableLayoutPanel1.SetColumnSpan(this._infoLbl, 2);
            this._infoLbl.Name = "_infoLbl";
            // 
            // flowLayoutPanel2
            // 
            resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
            this.tableLayoutPanel1.SetColumnSpan(this.flowLayoutPanel2, 2);
            this.flowLayoutPanel2.Controls.Add(this._measuredDataLbl);
            this.flowLayoutPanel2.Controls.Add(this._measuredDataStartNum);
            this.flowLayoutPanel2.Controls.Add(this._dash1Lbl);
            this.flowLayoutPanel2.Controls.Add(this._measuredDataEndNum);
            this.flowLayoutPanel2.Controls.Add(this._importedDataLbl);
            this.flowLayoutPanel2.Controls.Add(this._importedDataStartNum);
            this.flowLayoutPanel2.Controls.Add(this._dash2Lbl);
            this.flowLayoutPanel2.Controls.Add(this._importedDataEndNum);
            this.flowLayoutPanel2.Controls.Add(this._frequencyLbl);
            this.flowLayoutPanel2.Controls.Add(this._frequencyNum);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            // 
            // _measuredDataLbl
            // 
            resources.ApplyResources(this._measuredDataLbl, "_measuredDataLbl");
            this._measuredDataLbl.Name = "_measuredDataLbl";
            // 
            // _measuredDataStartNum
            // 
            this._measuredDataStartNum.BorderColor = System.Drawing.Color.White;
            this._measuredDataStartNum.DecimalPlaces = 3;
            this._measuredDataStartNum.IgnoreMouseWheelWhenNotFocused = false;
            this._measuredDataStartNum.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this._measuredDataStartNum, "_measuredDataStartNum");
            this._measuredDataStartNum.Name = "_measuredDataStartNum";
            // 
            // _dash1Lbl
            // 
            resources.ApplyResources(this._dash1Lbl, "_dash1Lbl");
            this._dash1Lbl.Name = "_dash1Lbl";
            // 
            // _measuredDataEndNum
            // 
            this._measuredDataEndNum.BorderColor = System.Drawing.Color.White;
            this._measuredDataEndNum.DecimalPlaces = 3;
            this._measuredDataEndNum.IgnoreMouseWheelWhenNotFocused = false;
            this._measuredDataEndNum.Increment = new decimal(new int[] { 1, 0, 0, 65536 });
            resources.ApplyResources(this._measuredDataEndNum, "_measuredDataEndNum");
            this._measuredDataEndNum.Name = "_measuredDataEndNum";
            // 
            // _importedDataLbl
            // 
            resources.ApplyResources(this._importedDataLbl, "_importedDataLbl");
            this._importedDataLbl.Name = "_importedDataLbl";
            // 
            // _importedDataStartNum
            // 
            this._importedDataStartNum.BorderColor = System.Drawing.Color.White;
            this._importedDataStartNum.DecimalPlaces = 3;
            this._importedDataStartNum.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._importedDataStartNum, "_importedDataStartNum");
            this._importedDataStartNum.Name = "_importedDataStartNum";
            // 
            // _dash2Lbl
            // 
            resources.ApplyResources(this._dash2Lbl, "_dash2Lbl");
            this._dash2Lbl.Name = "_dash2Lbl";
            // 
            // _importedDataEndNum
            // 
            this._importedDataEndNum.BorderColor = System.Drawing.Color.White;
            this._importedDataEndNum.DecimalPlaces = 3;
            this._importedDataEndNum.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._importedDataEndNum, "_importedDataEndNum");
            this._importedDataEndNum.Name = "_importedDataEndNum";
            // 
            // _frequencyLbl
            // 
            resources.ApplyResources(this._frequencyLbl, "_frequencyLbl");
            this._frequencyLbl.Name = "_frequencyLbl";
            // 
            // _frequencyNum
            // 
            this._frequencyNum.BorderColor = System.Drawing.Color.White;
            this._frequencyNum.DecimalPlaces = 3;
            this._frequencyNum.IgnoreMouseWheelWhenNotFocused = false;
            resources.ApplyResources(this._frequencyNum, "_frequencyNum");
            this._frequencyNum.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this._frequencyNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._frequencyNum.Name = "_frequencyNum";
            this._frequencyNum.Value = new decimal(new int[] { 1000, 0, 0, 0 });
            // 
            // MeasuredDataImportTool
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MeasuredDataImportTool";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel2.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._measuredDataStartNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._measuredDataEndNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._importedDataStartNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._importedDataEndNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._frequencyNum)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private FontMercury.Sharp.IconButton _proceedBtn;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private EvraRen.UI.Charts.LineChart _measuredDataChart;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Label _seriesSelectorLbl;
        private EvraRen.UI.Controls.AdjustableComboBox _seriesSelectorCmb;
        private EvraRen.UI.Charts.LineChart _importedDataChart;
        private System.Windows.Forms.Label _infoLbl;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private EvraRen.UI.Controls.AdjustableComboBox _importModeCmb;
        private System.Windows.Forms.Label _measuredDataLbl;
        private EvraRen.UI.Controls.NumericUpDownEx _measuredDataStartNum;
        private System.Windows.Forms.Label _dash1Lbl;
        private EvraRen.UI.Controls.NumericUpDownEx _measuredDataEndNum;
        private System.Windows.Forms.Label _importedDataLbl;
        private EvraRen.UI.Controls.NumericUpDownEx _importedDataStartNum;
        private System.Windows.Forms.Label _dash2Lbl;
        private EvraRen.UI.Controls.NumericUpDownEx _importedDataEndNum;
        private System.Windows.Forms.Label _frequencyLbl;
        private EvraRen.UI.Controls.NumericUpDownEx _frequencyNum;
    }
}
