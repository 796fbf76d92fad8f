namespace EvraRen.UI.Dialogs
{
    partial class VibrographySettingsDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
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
        [System.CodeDom.Compiler.GeneratedCode("WinFormsDesigner", "1.0.0.0")]
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(VibrographySettingsDialog));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._octaveFractionNum = new System.Windows.Forms.NumericUpDown();
            this._lastBandNum = new System.Windows.Forms.NumericUpDown();
            this._windowSizeNum = new System.Windows.Forms.NumericUpDown();
            this._windowTypeCmb = new EvraRen.UI.Controls.AdjustableComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this._dataStepLbl = new System.Windows.Forms.Label();
            this._windowSizeLbl = new System.Windows.Forms.Label();
            this._methodCmb = new EvraRen.UI.Controls.AdjustableComboBox();
            this._dataStepNum = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this._firstBandNum = new System.Windows.Forms.NumericUpDown();
            this._cancelBtn = new FontMercury.Sharp.IconButton();
            this._acceptBtn = new FontMercury.Sharp.IconButton();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._octaveFractionNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._lastBandNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._windowSizeNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._dataStepNum)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._firstBandNum)).BeginInit();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel2.SetColumnSpan(this.tableLayoutPanel1, 3);
            this.tableLayoutPanel1.Controls.Add(this._octaveFractionNum, 1, 7);
            this.tableLayoutPanel1.Controls.Add(this._lastBandNum, 1, 6);
            this.tableLayoutPanel1.Controls.Add(this._windowSizeNum, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._windowTypeCmb, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.label1, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._dataStepLbl, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._windowSizeLbl, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this._methodCmb, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this._dataStepNum, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this.label3, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this.label4, 0, 5);
            this.tableLayoutPanel1.Controls.Add(this.label5, 0, 6);
            this.tableLayoutPanel1.Controls.Add(this.label6, 0, 7);
            this.tableLayoutPanel1.Controls.Add(this._firstBandNum, 1, 5);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _octaveFractionNum
            // 
            resources.ApplyResources(this._octaveFractionNum, "_octaveFractionNum");
            this._octaveFractionNum.Maximum = new decimal(new int[] { 99, 0, 0, 0 });
            this._octaveFractionNum.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this._octaveFractionNum.Name = "_octaveFractionNum";
            this._octaveFractionNum.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // _lastBandNum
            // 
            resources.ApplyResources(this._lastBandNum, "_lastBandNum");
            this._lastBandNum.DecimalPlaces = 3;
            this._lastBandNum.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this._lastBandNum.Name = "_lastBandNum";
            // 
            // _windowSizeNum
            // 
            resources.ApplyResources(this._windowSizeNum, "_windowSizeNum");
            this._windowSizeNum.Increment = new decimal(new int[] { 2, 0, 0, 0 });
            this._windowSizeNum.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this._windowSizeNum.Name = "_windowSizeNum";
            // 
            // _windowTypeCmb
            // 
            resources.ApplyResources(this._windowTypeCmb, "_windowTypeCmb");
            this._windowTypeCmb.BorderColor = System.Drawing.Color.Empty;
            this._windowTypeCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._windowTypeCmb.FormattingEnabled = true;
            this._windowTypeCmb.IgnoreMouseWheelWhenNotFocused = false;
            this._windowTypeCmb.Name = "_windowTypeCmb";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // _dataStepLbl
            // 
            resources.ApplyResources(this._dataStepLbl, "_dataStepLbl");
            this._dataStepLbl.Name = "_dataStepLbl";
            // 
            // _windowSizeLbl
            // 
            resources.ApplyResources(this._windowSizeLbl, "_windowSizeLbl");
            this._windowSizeLbl.Name = "_windowSizeLbl";
            // 
            // _methodCmb
            // 
            resources.ApplyResources(this._methodCmb, "_methodCmb");
            this._methodCmb.BorderColor = System.Drawing.Color.Empty;
            this._methodCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._methodCmb.FormattingEnabled = true;
            this._methodCmb.IgnoreMouseWheelWhenNotFocused = false;
            this._methodCmb.Name = "_methodCmb";
            // 
            // _dataStepNum
            // 
            resources.ApplyResources(this._dataStepNum, "_dataStepNum");
            this._dataStepNum.Maximum = new decimal(new int[] { 10000, 0, 0, 0 });
            this._dataStepNum.Name = "_dataStepNum";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.tableLayoutPanel1.SetColumnSpan(this.label3, 2);
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // _firstBandNum
            // 
            resources.ApplyResources(this._firstBandNum, "_firstBandNum");
            this._firstBandNum.DecimalPlaces = 3;
            this._firstBandNum.Maximum = new decimal(new int[] { 1000000, 0, 0, 0 });
            this._firstBandNum.Name = "_firstBandNum";
            // 
            // _cancelBtn
            // 
            resources.ApplyResources(this._cancelBtn, "_cancelBtn");
            this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._cancelBtn.IconColor = System.Drawing.Color.Black;
            this._cancelBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._cancelBtn.Name = "_cancelBtn";
            this._cancelBtn.UseVisualStyleBackColor = true;
            // 
            // _acceptBtn
            // 
            resources.ApplyResources(this._acceptBtn, "_acceptBtn");
            this._acceptBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._acceptBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._acceptBtn.IconColor = System.Drawing.Color.Black;
            this._acceptBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._acceptBtn.Name = "_acceptBtn";
            this._acceptBtn.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this.tableLayoutPanel1, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this._acceptBtn, 1, 2);
            this.tableLayoutPanel2.Controls.Add(this._cancelBtn, 2, 2);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // VibrographySettingsDialog
            // 
            this.AcceptButton = this._acceptBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._cancelBtn;
            this.Controls.Add(this.tableLayoutPanel2);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VibrographySettingsDialog";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._octaveFractionNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._lastBandNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._windowSizeNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._dataStepNum)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._firstBandNum)).EndInit();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label _dataStepLbl;
        private EvraRen.UI.Controls.AdjustableComboBox _methodCmb;
        private EvraRen.UI.Controls.AdjustableComboBox _windowTypeCmb;
        private System.Windows.Forms.NumericUpDown _dataStepNum;
        private System.Windows.Forms.NumericUpDown _windowSizeNum;
        private System.Windows.Forms.Label _windowSizeLbl;
        private FontMercury.Sharp.IconButton _cancelBtn;
        private FontMercury.Sharp.IconButton _acceptBtn;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.NumericUpDown _octaveFractionNum;
        private System.Windows.Forms.NumericUpDown _lastBandNum;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.NumericUpDown _firstBandNum;
        private System.Windows.Forms.ToolTip _toolTip;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
    }
}
