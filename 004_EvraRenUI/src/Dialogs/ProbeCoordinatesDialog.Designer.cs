namespace EvraRen.UI.Dialogs
{
    partial class ProbeCoordinatesDialog
    {
        private System.ComponentModel.IContainer components;

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProbeCoordinatesDialog));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._defineBtn = new FontMercury.Sharp.IconButton();
            this._cancelBtn = new FontMercury.Sharp.IconButton();
            this._coordinateGridView = new System.Windows.Forms.DataGridView();
            this.Column1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.Column4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.toolStrip1 = new System.Windows.Forms.ToolStrip();
            this._loadBtn = new FontMercury.Sharp.IconToolStripButton();
            this._saveBtn = new FontMercury.Sharp.IconToolStripButton();
            this._openDataDialog = new System.Windows.Forms.OpenFileDialog();
            this._saveDataDialog = new System.Windows.Forms.SaveFileDialog();
            this.tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._coordinateGridView)).BeginInit();
            this.toolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._defineBtn, 1, 3);
            this.tableLayoutPanel1.Controls.Add(this._cancelBtn, 2, 3);
            this.tableLayoutPanel1.Controls.Add(this._coordinateGridView, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.toolStrip1, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _defineBtn
            // 
            this._defineBtn.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._defineBtn, "_defineBtn");
            this._defineBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._defineBtn.IconColor = System.Drawing.Color.Black;
            this._defineBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._defineBtn.Name = "_defineBtn";
            this._defineBtn.UseVisualStyleBackColor = true;
            // 
            // _cancelBtn
            // 
            this._cancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            resources.ApplyResources(this._cancelBtn, "_cancelBtn");
            this._cancelBtn.IconChar = FontMercury.Sharp.IconChar.None;
            this._cancelBtn.IconColor = System.Drawing.Color.Black;
            this._cancelBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._cancelBtn.Name = "_cancelBtn";
            this._cancelBtn.UseVisualStyleBackColor = true;
            // 
            // _coordinateGridView
            // 
            this._coordinateGridView.AllowUserToResizeColumns = false;
            this._coordinateGridView.AllowUserToResizeRows = false;
            this._coordinateGridView.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this._coordinateGridView.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._coordinateGridView.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Column1,
            this.Column2,
            this.Column3,
            this.Column4});
            this.tableLayoutPanel1.SetColumnSpan(this._coordinateGridView, 3);
            resources.ApplyResources(this._coordinateGridView, "_coordinateGridView");
            this._coordinateGridView.Name = "_coordinateGridView";
            // 
            // Column1
            // 
            resources.ApplyResources(this.Column1, "Column1");
            this.Column1.Name = "Column1";
            // 
            // Column2
            // 
            resources.ApplyResources(this.Column2, "Column2");
            this.Column2.Name = "Column2";
            // 
            // Column3
            // 
            resources.ApplyResources(this.Column3, "Column3");
            this.Column3.Name = "Column3";
            // 
            // Column4
            // 
            resources.ApplyResources(this.Column4, "Column4");
            this.Column4.Name = "Column4";
            // 
            // toolStrip1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.toolStrip1, 3);
            resources.ApplyResources(this.toolStrip1, "toolStrip1");
            this.toolStrip1.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._loadBtn,
            this._saveBtn});
            this.toolStrip1.Name = "toolStrip1";
            this.toolStrip1.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            // 
            // _loadBtn
            // 
            this._loadBtn.IconChar = FontMercury.Sharp.IconChar.FolderOpen;
            this._loadBtn.IconColor = System.Drawing.Color.Black;
            this._loadBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            resources.ApplyResources(this._loadBtn, "_loadBtn");
            this._loadBtn.Name = "_loadBtn";
            // 
            // _saveBtn
            // 
            this._saveBtn.IconChar = FontMercury.Sharp.IconChar.Save;
            this._saveBtn.IconColor = System.Drawing.Color.Black;
            this._saveBtn.IconFont = FontMercury.Sharp.IconFont.Auto;
            resources.ApplyResources(this._saveBtn, "_saveBtn");
            this._saveBtn.Name = "_saveBtn";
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
            // ProbeCoordinatesDialog
            // 
            this.AcceptButton = this._defineBtn;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "ProbeCoordinatesDialog";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._coordinateGridView)).EndInit();
            this.toolStrip1.ResumeLayout(false);
            this.toolStrip1.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private FontMercury.Sharp.IconButton _defineBtn;
        private FontMercury.Sharp.IconButton _cancelBtn;
        private System.Windows.Forms.DataGridView _coordinateGridView;
        private System.Windows.Forms.ToolStrip toolStrip1;
        private FontMercury.Sharp.IconToolStripButton _loadBtn;
        private FontMercury.Sharp.IconToolStripButton _saveBtn;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column1;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column2;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column3;
        private System.Windows.Forms.DataGridViewTextBoxColumn Column4;
        private System.Windows.Forms.OpenFileDialog _openDataDialog;
        private System.Windows.Forms.SaveFileDialog _saveDataDialog;
    }
}
