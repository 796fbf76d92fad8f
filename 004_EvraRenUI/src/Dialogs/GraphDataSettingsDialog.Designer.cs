namespace EvraRen.UI.Dialogs
{
    partial class GraphDataSettingsDialog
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GraphDataSettingsDialog));
            this._close = new FontMercury.Sharp.IconButton();
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._ioServiceWarningLbl = new System.Windows.Forms.Label();
            this._tabControl = new EvraRen.UI.Controls.EnhancedTabControl();
            this._outputValuesTab = new System.Windows.Forms.TabPage();
            this._outputValuesTable = new System.Windows.Forms.TableLayoutPanel();
            this._serviceListBox = new System.Windows.Forms.ListBox();
            this._servicesPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this._visualAlarmTab = new System.Windows.Forms.TabPage();
            this._visualAlarmTable = new System.Windows.Forms.TableLayoutPanel();
            this._seriesListBox = new System.Windows.Forms.ListBox();
            this._seriesPropertyGrid = new System.Windows.Forms.PropertyGrid();
            this._triggersTab = new System.Windows.Forms.TabPage();
            this._triggersPanel = new EvraRen.UI.Panels.TriggersPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this._tabControl.SuspendLayout();
            this._outputValuesTab.SuspendLayout();
            this._outputValuesTable.SuspendLayout();
            this._visualAlarmTab.SuspendLayout();
            this._visualAlarmTable.SuspendLayout();
            this._triggersTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // _close
            // 
            this._close.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this._close, "_close");
            this._close.IconChar = FontMercury.Sharp.IconChar.None;
            this._close.IconColor = System.Drawing.Color.Black;
            this._close.IconFont = FontMercury.Sharp.IconFont.Auto;
            this._close.Name = "_close";
            this._close.UseVisualStyleBackColor = true;
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._close, 1, 2);
            this.tableLayoutPanel1.Controls.Add(this._ioServiceWarningLbl, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._tabControl, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _ioServiceWarningLbl
            // 
            resources.ApplyResources(this._ioServiceWarningLbl, "_ioServiceWarningLbl");
            this._ioServiceWarningLbl.ForeColor = System.Drawing.Color.Red;
            this._ioServiceWarningLbl.Name = "_ioServiceWarningLbl";
            // 
            // _tabControl
            // 
            this._tabControl.ActiveText = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._tabControl.AutoSelectTabWhenShown = false;
            this._tabControl.Background = System.Drawing.Color.Gray;
            this._tabControl.BackgroundTab = System.Drawing.Color.DarkGray;
            this._tabControl.Border = System.Drawing.Color.DarkGray;
            this.tableLayoutPanel1.SetColumnSpan(this._tabControl, 2);
            this._tabControl.Controls.Add(this._outputValuesTab);
            this._tabControl.Controls.Add(this._visualAlarmTab);
            this._tabControl.Controls.Add(this._triggersTab);
            this._tabControl.DividerSize = 1;
            resources.ApplyResources(this._tabControl, "_tabControl");
            this._tabControl.InActiveTab = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            this._tabControl.InActiveText = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            // 
            // _outputValuesTab
            // 
            this._outputValuesTab.Controls.Add(this._outputValuesTable);
            resources.ApplyResources(this._outputValuesTab, "_outputValuesTab");
            this._outputValuesTab.Name = "_outputValuesTab";
            this._outputValuesTab.UseVisualStyleBackColor = true;
            // 
            // _outputValuesTable
            // 
            resources.ApplyResources(this._outputValuesTable, "_outputValuesTable");
            this._outputValuesTable.Controls.Add(this._serviceListBox, 0, 0);
            this._outputValuesTable.Controls.Add(this._servicesPropertyGrid, 1, 0);
            this._outputValuesTable.Name = "_outputValuesTable";
            // 
            // _serviceListBox
            // 
            resources.ApplyResources(this._serviceListBox, "_serviceListBox");
            this._serviceListBox.FormattingEnabled = true;
            this._serviceListBox.Name = "_serviceListBox";
            // 
            // _servicesPropertyGrid
            // 
            resources.ApplyResources(this._servicesPropertyGrid, "_servicesPropertyGrid");
            this._servicesPropertyGrid.Name = "_servicesPropertyGrid";
            this._servicesPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this._servicesPropertyGrid.ToolbarVisible = false;
            // 
            // _visualAlarmTab
            // 
            this._visualAlarmTab.Controls.Add(this._visualAlarmTable);
            resources.ApplyResources(this._visualAlarmTab, "_visualAlarmTab");
            this._visualAlarmTab.Name = "_visualAlarmTab";
            this._visualAlarmTab.UseVisualStyleBackColor = true;
            // 
            // _visualAlarmTable
            // 
            resources.ApplyResources(this._visualAlarmTable, "_visualAlarmTable");
            this._visualAlarmTable.Controls.Add(this._seriesListBox, 0, 0);
            this._visualAlarmTable.Controls.Add(this._seriesPropertyGrid, 1, 0);
            this._visualAlarmTable.Name = "_visualAlarmTable";
            // 
            // _seriesListBox
            // 
            resources.ApplyResources(this._seriesListBox, "_seriesListBox");
            this._seriesListBox.FormattingEnabled = true;
            this._seriesListBox.Name = "_seriesListBox";
            // 
            // _seriesPropertyGrid
            // 
            resources.ApplyResources(this._seriesPropertyGrid, "_seriesPropertyGrid");
            this._seriesPropertyGrid.Name = "_seriesPropertyGrid";
            this._seriesPropertyGrid.PropertySort = System.Windows.Forms.PropertySort.NoSort;
            this._seriesPropertyGrid.ToolbarVisible = false;
            // 
            // _triggersTab
            // 
            this._triggersTab.Controls.Add(this._triggersPanel);
            resources.ApplyResources(this._triggersTab, "_triggersTab");
            this._triggersTab.Name = "_triggersTab";
            this._triggersTab.UseVisualStyleBackColor = true;
            // 
            // _triggersPanel
            // 
            resources.ApplyResources(this._triggersPanel, "_triggersPanel");
            this._triggersPanel.Id = null;
            this._triggersPanel.Link = null;
            this._triggersPanel.Name = "_triggersPanel";
            this._triggersPanel.VetoWindowClose = false;
            // 
            // GraphDataSettingsDialog
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this._close;
            this.Controls.Add(this.tableLayoutPanel1);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "GraphDataSettingsDialog";
            this.ShowIcon = false;
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this._tabControl.ResumeLayout(false);
            this._outputValuesTab.ResumeLayout(false);
            this._outputValuesTable.ResumeLayout(false);
            this._visualAlarmTab.ResumeLayout(false);
            this._visualAlarmTable.ResumeLayout(false);
            this._triggersTab.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion

        private FontMercury.Sharp.IconButton _close;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.Label _ioServiceWarningLbl;
        private EvraRen.UI.Controls.EnhancedTabControl _tabControl;
        private System.Windows.Forms.TabPage _outputValuesTab;
        private System.Windows.Forms.TableLayoutPanel _outputValuesTable;
        private System.Windows.Forms.ListBox _serviceListBox;
        private System.Windows.Forms.PropertyGrid _servicesPropertyGrid;
        private System.Windows.Forms.TabPage _visualAlarmTab;
        private System.Windows.Forms.TableLayoutPanel _visualAlarmTable;
        private System.Windows.Forms.ListBox _seriesListBox;
        private System.Windows.Forms.PropertyGrid _seriesPropertyGrid;
        private System.Windows.Forms.TabPage _triggersTab;
        private EvraRen.UI.Panels.TriggersPanel _triggersPanel;
    }
}
