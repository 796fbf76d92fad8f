using System.Windows.Forms;

namespace EvraRen.UI.Wizards.Controls {
    partial class CameraLayoutSelector {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CameraLayoutSelector));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
            this._monoCams = new System.Windows.Forms.RadioButton();
            this._stereoCams = new System.Windows.Forms.RadioButton();
            this._monoStitchedCams = new System.Windows.Forms.RadioButton();
            this._stereoStitchedCams = new System.Windows.Forms.RadioButton();
            this.splitter1 = new System.Windows.Forms.Splitter();
            this.label1 = new System.Windows.Forms.Label();
            this.splitter2 = new System.Windows.Forms.Splitter();
            this.label3 = new System.Windows.Forms.Label();
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this._flowAvailableCameras = new System.Windows.Forms.FlowLayoutPanel();
            this.tableLayoutPanel4 = new System.Windows.Forms.TableLayoutPanel();
            this._flowCamerasUnits = new System.Windows.Forms.FlowLayoutPanel();
            this._deleteCamerasUnit = new System.Windows.Forms.Panel();
            this._importCameraPanel = new EvraRen.UI.Wizards.Controls.ImportCameraPanel();
            this._contextMenuStrip = new System.Windows.Forms.ContextMenuStrip();
            this._reinitCamerasToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.tableLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel3.SuspendLayout();
            this.tableLayoutPanel2.SuspendLayout();
            this.tableLayoutPanel4.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.splitter1, 1, 0);
            this.tableLayoutPanel1.Controls.Add(this.label1, 2, 0);
            this.tableLayoutPanel1.Controls.Add(this.splitter2, 3, 0);
            this.tableLayoutPanel1.Controls.Add(this.label3, 4, 0);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel2, 2, 1);
            this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel4, 4, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // tableLayoutPanel3
            // 
            resources.ApplyResources(this.tableLayoutPanel3, "tableLayoutPanel3");
            this.tableLayoutPanel3.Controls.Add(this._monoCams, 0, 0);
            this.tableLayoutPanel3.Controls.Add(this._stereoCams, 0, 1);
            this.tableLayoutPanel3.Controls.Add(this._monoStitchedCams, 0, 2);
            this.tableLayoutPanel3.Controls.Add(this._stereoStitchedCams, 0, 3);
            this.tableLayoutPanel3.ContextMenuStrip = this._contextMenuStrip;
            this.tableLayoutPanel3.Name = "tableLayoutPanel3";
            // 
            // _monoCams
            // 
            resources.ApplyResources(this._monoCams, "_monoCams");
            this._monoCams.BackColor = System.Drawing.Color.Silver;
            this._monoCams.Checked = true;
            this._monoCams.Name = "_monoCams";
            this._monoCams.TabStop = true;
            this._monoCams.UseVisualStyleBackColor = false;
            // 
            // _stereoCams
            // 
            resources.ApplyResources(this._stereoCams, "_stereoCams");
            this._stereoCams.Name = "_stereoCams";
            this._stereoCams.UseVisualStyleBackColor = true;
            // 
            // _monoStitchedCams
            // 
            resources.ApplyResources(this._monoStitchedCams, "_monoStitchedCams");
            this._monoStitchedCams.Name = "_monoStitchedCams";
            this._monoStitchedCams.UseVisualStyleBackColor = true;
            // 
            // _stereoStitchedCams
            // 
            resources.ApplyResources(this._stereoStitchedCams, "_stereoStitchedCams");
            this._stereoStitchedCams.Name = "_stereoStitchedCams";
            this._stereoStitchedCams.UseVisualStyleBackColor = true;
            // 
            // splitter1
            // 
            this.splitter1.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.splitter1, "splitter1");
            this.splitter1.Name = "splitter1";
            this.tableLayoutPanel1.SetRowSpan(this.splitter1, 2);
            this.splitter1.TabStop = false;
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // splitter2
            // 
            this.splitter2.BackColor = System.Drawing.Color.Gray;
            resources.ApplyResources(this.splitter2, "splitter2");
            this.splitter2.Name = "splitter2";
            this.tableLayoutPanel1.SetRowSpan(this.splitter2, 2);
            this.splitter2.TabStop = false;
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(this.tableLayoutPanel2, "tableLayoutPanel2");
            this.tableLayoutPanel2.Controls.Add(this._importCameraPanel, 0, 1);
            this.tableLayoutPanel2.Controls.Add(this._flowAvailableCameras, 0, 0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _flowAvailableCameras
            // 
            resources.ApplyResources(this._flowAvailableCameras, "_flowAvailableCameras");
            this._flowAvailableCameras.ContextMenuStrip = this._contextMenuStrip;
            this._flowAvailableCameras.Name = "_flowAvailableCameras";
            // 
            // tableLayoutPanel4
            // 
            resources.ApplyResources(this.tableLayoutPanel4, "tableLayoutPanel4");
            this.tableLayoutPanel4.Controls.Add(this._flowCamerasUnits, 0, 0);
            this.tableLayoutPanel4.Controls.Add(this._deleteCamerasUnit, 0, 1);
            this.tableLayoutPanel4.ContextMenuStrip = this._contextMenuStrip;
            this.tableLayoutPanel4.Name = "tableLayoutPanel4";
            // 
            // _flowCamerasUnits
            // 
            resources.ApplyResources(this._flowCamerasUnits, "_flowCamerasUnits");
            this._flowCamerasUnits.Name = "_flowCamerasUnits";
            // 
            // _deleteCamerasUnit
            // 
            this._deleteCamerasUnit.AllowDrop = true;
            resources.ApplyResources(this._deleteCamerasUnit, "_deleteCamerasUnit");
            this._deleteCamerasUnit.Name = "_deleteCamerasUnit";
            // 
            // _importCameraPanel
            // 
            resources.ApplyResources(this._importCameraPanel, "_importCameraPanel");
            this._importCameraPanel.Name = "_importCameraPanel";
            // 
            // _contextMenuStrip
            // 
            this._contextMenuStrip.ImageScalingSize = new System.Drawing.Size(20, 20);
            this._contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this._reinitCamerasToolStripMenuItem});
            this._contextMenuStrip.Name = "_contextMenuStrip";
            resources.ApplyResources(this._contextMenuStrip, "_contextMenuStrip");
            // 
            // _reinitCamerasToolStripMenuItem
            // 
            this._reinitCamerasToolStripMenuItem.Name = "_reinitCamerasToolStripMenuItem";
            this._reinitCamerasToolStripMenuItem.Click += new System.EventHandler(this.ReinitCamerasToolStripMenuItem_Clicked);
            resources.ApplyResources(this._reinitCamerasToolStripMenuItem, "_reinitCamerasToolStripMenuItem");
            // 
            // CameraLayoutSelector
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "CameraLayoutSelector";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.tableLayoutPanel3.ResumeLayout(false);
            this.tableLayoutPanel3.PerformLayout();
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.tableLayoutPanel4.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private readonly EvraRen.UI.Controls.RadioButtonGroup _categories;

        private System.Windows.Forms.RadioButton _lastSelectedButton;

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel3;
        private System.Windows.Forms.RadioButton _monoCams;
        private System.Windows.Forms.RadioButton _stereoCams;
        private System.Windows.Forms.RadioButton _monoStitchedCams;
        private System.Windows.Forms.RadioButton _stereoStitchedCams;
        private System.Windows.Forms.Splitter splitter1;
        private System.Windows.Forms.FlowLayoutPanel _flowCamerasUnits;
        private System.Windows.Forms.FlowLayoutPanel _flowAvailableCameras;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Splitter splitter2;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Panel _deleteCamerasUnit;
        private ImportCameraPanel _importCameraPanel;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel4;
        private ContextMenuStrip _contextMenuStrip;
        private ToolStripMenuItem _reinitCamerasToolStripMenuItem;
    }
}
