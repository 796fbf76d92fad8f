namespace EvraRen.UI.Dialogs
{
    partial class ScaleFactorCalculationDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ScaleFactorCalculationDialog));
            this._measuredLengthLbl = new System.Windows.Forms.Label();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._measuredLength = new System.Windows.Forms.NumericUpDown();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this._okButton = new FontMercury.Sharp.IconButton();
            this._cancelButton = new FontMercury.Sharp.IconButton();
            this._realLengthLbl = new System.Windows.Forms.Label();
            this._realLength = new System.Windows.Forms.NumericUpDown();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._measuredLength)).BeginInit();
            this.tableLayoutPanel1.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._realLength)).BeginInit();
            this.SuspendLayout();
            // 
            // _measuredLengthLbl
            // 
            resources.ApplyResources(this._measuredLengthLbl, "_measuredLengthLbl");
            this._measuredLengthLbl.Name = "_measuredLengthLbl";
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // _measuredLength
            // 
            resources.ApplyResources(this._measuredLength, "_measuredLength");
            this._measuredLength.BackColor = System.Drawing.Color.LightSkyBlue;
            this._measuredLength.DecimalPlaces = 3;
            this._measuredLength.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this._measuredLength.Name = "_measuredLength";
            this._measuredLength.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._measuredLengthLbl, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this._measuredLength, 1, 1);
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._realLengthLbl, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._realLength, 1, 2);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this._okButton);
            this.flowLayoutPanel1.Controls.Add(this._cancelButton);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.IconChar = FontMercury.Sharp.IconChar.None;
            this._okButton.IconColor = System.Drawing.Color.Black;
            this._okButton.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._okButton.Name = "_okButton";
            this._okButton.UseVisualStyleBackColor = true;
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.IconChar = FontMercury.Sharp.IconChar.None;
            this._cancelButton.IconColor = System.Drawing.Color.Black;
            this._cancelButton.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._cancelButton.Name = "_cancelButton";
            this._cancelButton.UseVisualStyleBackColor = true;
            // 
            // _realLengthLbl
            // 
            resources.ApplyResources(this._realLengthLbl, "_realLengthLbl");
            this._realLengthLbl.Name = "_realLengthLbl";
            // 
            // _realLength
            // 
            resources.ApplyResources(this._realLength, "_realLength");
            this._realLength.BackColor = System.Drawing.Color.LightSkyBlue;
            this._realLength.DecimalPlaces = 3;
            this._realLength.Maximum = new decimal(new int[] {
            -1,
            -1,
            -1,
            0});
            this._realLength.Name = "_realLength";
            this._realLength.Value = new decimal(new int[] {
            5,
            0,
            0,
            0});
            // 
            // ScaleFactorCalculationDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ScaleFactorCalculationDialog";
            this.ShowInTaskbar = false;
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._measuredLength)).EndInit();
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.flowLayoutPanel1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this._realLength)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.NumericUpDown _measuredLength;
        private System.Windows.Forms.ErrorProvider _errorProvider;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label _measuredLengthLbl;
        private FontMercury.Sharp.IconButton _okButton;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private FontMercury.Sharp.IconButton _cancelButton;
        private System.Windows.Forms.Label _realLengthLbl;
        private System.Windows.Forms.NumericUpDown _realLength;
    }
}
