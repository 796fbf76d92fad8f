 namespace EvraRen.UI.Panels
{
    /// <summary>
    /// Panels for showing cross-section graph of area.
    /// </summary>
    partial class AreaCrossSectionGraphPanel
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
            this.Chart = new EvraRen.UI.Charts.LineChart();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._selectionCmb = new System.Windows.Forms.ComboBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Chart
            // 
            this.Chart.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Chart.HighQualityPointCount = 0;
            this.Chart.Location = new System.Drawing.Point(3, 30);
            this.Chart.Name = "Chart";
            this.Chart.Size = new System.Drawing.Size(502, 436);
            this.Chart.TabIndex = 0;
            this.Chart.Title = null;
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this._selectionCmb, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.Chart, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(508, 469);
            this.tableLayoutPanel1.TabIndex = 1;
            // 
            // _selectionCmb
            // 
            this._selectionCmb.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this._selectionCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._selectionCmb.FormattingEnabled = true;
            this._selectionCmb.Location = new System.Drawing.Point(434, 3);
            this._selectionCmb.Name = "_selectionCmb";
            this._selectionCmb.Size = new System.Drawing.Size(71, 21);
            this._selectionCmb.TabIndex = 4;
            // 
            // AreaCrossSectionGraphPanel
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "AreaCrossSectionGraphPanel";
            this.Size = new System.Drawing.Size(508, 469);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        public EvraRen.UI.Charts.LineChart Chart;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.ComboBox _selectionCmb;
    }
}
