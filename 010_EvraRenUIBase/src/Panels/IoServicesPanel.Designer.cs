namespace EvraRen.UI.Base.Panels
{
    partial class IoServicesPanel
    {
        private System.ComponentModel.IContainer components = null!;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IoServicesPanel));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._title = new System.Windows.Forms.Label();
            this._startStopService = new FontMercury.Sharp.IconButton();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._deleteService = new FontMercury.Sharp.IconButton();
            this._addService = new FontMercury.Sharp.IconButton();
            this._editService = new FontMercury.Sharp.IconButton();
            this._serviceListBox = new System.Windows.Forms.ListBox();
            this._toolTip = new System.Windows.Forms.ToolTip(this.components);
            this._timer = new System.Windows.Forms.Timer(this.components);
            this._listItemContextMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this._outputCalibrationToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this._listItemContextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._title, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this._startStopService, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 0, 4);
            this.tableLayoutPanel1.Controls.Add(this._serviceListBox, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _title
            // 
            resources.ApplyResources(this._title, "_title");
            this._title.Name = "_title";
            // 
            // _startStopService
            // 
            resources.ApplyResources(this._startStopService, "_startStopService");
            this._startStopService.IconChar = FontMercury.Sharp.IconChar.Play;
            this._startStopService.IconColor = System.Drawing.Color.Black;
            this._startStopService.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._startStopService.IconSize = 18;
            this._startStopService.Name = "_startStopService";
            this._startStopService.RealText = "";
            this._toolTip.SetToolTip(this._startStopService, resources.GetString("_startStopService.ToolTip"));
            this._startStopService.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._deleteService, 2, 0);
            this.tableLayoutPanel2.Controls.Add(this._addService, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this._editService, 1, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _deleteService
            // 
            resources.ApplyResources(this._deleteService, "_deleteService");
            this._deleteService.IconChar = FontMercury.Sharp.IconChar.Delete;
            this._deleteService.IconColor = System.Drawing.Color.Black;
            this._deleteService.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._deleteService.IconSize = 24;
            this._deleteService.Name = "_deleteService";
            this._deleteService.RealText = "";
            this._toolTip.SetToolTip(this._deleteService, resources.GetString("_deleteService.ToolTip"));
            this._deleteService.UseVisualStyleBackColor = true;
            // 
            // _addService
            // 
            resources.ApplyResources(this._addService, "_addService");
            this._addService.IconChar = FontMercury.Sharp.IconChar.Plus;
            this._addService.IconColor = System.Drawing.Color.Black;
            this._addService.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._addService.IconSize = 24;
            this._addService.Name = "_addService";
            this._addService.RealText = "";
            this._toolTip.SetToolTip(this._addService, resources.GetString("_addService.ToolTip"));
            this._addService.UseVisualStyleBackColor = true;
            // 
            // _editService
            // 
            resources.ApplyResources(this._editService, "_editService");
            this._editService.IconChar = FontMercury.Sharp.IconChar.Edit;
            this._editService.IconColor = System.Drawing.Color.Black;
            this._editService.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._editService.IconSize = 24;
            this._editService.Name = "_editService";
            this._editService.RealText = "";
            this._toolTip.SetToolTip(this._editService, resources.GetString("_editService.ToolTip"));
            this._editService.UseVisualStyleBackColor = true;
            // 
            // _serviceListBox
            // 
            resources.ApplyResources(this._serviceListBox, "_serviceListBox");
            this._serviceListBox.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            this._serviceListBox.FormattingEnabled = true;
            this._serviceListBox.Name = "_serviceListBox";
            // 
            // _toolTip
            // 
            this._toolTip.AutoPopDelay = 5000;
            this._toolTip.InitialDelay = 100;
            this._toolTip.ReshowDelay = 100;
            // 
            // _timer
            // 
            this._timer.Interval = 1000;
            // 
            // _listItemContextMenu
            // 
            this._listItemContextMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._outputCalibrationToolStripMenuItem});
            this._listItemContextMenu.Name = "_listItemContextMenu";
            this._listItemContextMenu.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this._listItemContextMenu.ShowImageMargin = false;
            resources.ApplyResources(this._listItemContextMenu, "_listItemContextMenu");
            // 
            // _outputCalibrationToolStripMenuItem
            // 
            this._outputCalibrationToolStripMenuItem.Name = "_outputCalibrationToolStripMenuItem";
            resources.ApplyResources(this._outputCalibrationToolStripMenuItem, "_outputCalibrationToolStripMenuItem");
            // 
            // IoServicesPanel
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "IoServicesPanel";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this._listItemContextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1 = null!;
        private FontMercury.Sharp.IconButton _deleteService = null!;
        private FontMercury.Sharp.IconButton _editService = null!;
        private FontMercury.Sharp.IconButton _addService = null!;
        private System.Windows.Forms.ListBox _serviceListBox = null!;
        private System.Windows.Forms.Label _title = null!;
        private FontMercury.Sharp.IconButton _startStopService = null!;
        private System.Windows.Forms.ToolTip _toolTip = null!;
        private System.Windows.Forms.Timer _timer = null!;
        private System.Windows.Forms.ContextMenuStrip _listItemContextMenu = null!;
        private System.Windows.Forms.ToolStripMenuItem _outputCalibrationToolStripMenuItem = null!;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2 = null!;
    }
}
