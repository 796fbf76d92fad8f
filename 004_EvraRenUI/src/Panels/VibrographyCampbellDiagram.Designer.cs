namespace EvraRen.UI.Panels {
    using EvraRen.Presenter.Base;
    using EvraRen.UI.Base;
    using EvraRen.UI.Base.Controls.ContextMenus;
    using EvraRen.UI.Controls;
    using EvraRen.UI.Controls.ColorSetup;
    using EvraRen.UI.Properties;
    using System.ComponentModel;

    partial class VibrographyCampbellDiagram
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VibrographyCampbellDiagram));
            this.tableLayoutPanel5 = new System.Windows.Forms.TableLayoutPanel();
            this.label9 = new System.Windows.Forms.Label();
            this._chart = new EvraRen.UI.Charts.HeatMapChart();
            this._subsetOverlap = new EvraRen.UI.Controls.NumericUpDownEx();
            this.label1 = new System.Windows.Forms.Label();
            this._quantizationBins = new EvraRen.UI.Controls.NumericUpDownEx();
            this.ExportSubsetSweepsBtn = new FontMercury.Sharp.IconButton();
            this._saveChartAsFile = new System.Windows.Forms.SaveFileDialog();
            this.tableLayoutPanel5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._subsetOverlap)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this._quantizationBins)).BeginInit();
            this.SuspendLayout();
            // 
            // tableLayoutPanel5
            // 
            resources.ApplyResources(this.tableLayoutPanel5, "tableLayoutPanel5");
            this.tableLayoutPanel5.Controls.Add(this.label9, 0, 1);
            this.tableLayoutPanel5.Controls.Add(this._chart, 0, 0);
            this.tableLayoutPanel5.Controls.Add(this._subsetOverlap, 1, 1);
            this.tableLayoutPanel5.Controls.Add(this.label1, 2, 1);
            this.tableLayoutPanel5.Controls.Add(this._quantizationBins, 3, 1);
            this.tableLayoutPanel5.Controls.Add(this.ExportSubsetSweepsBtn, 4, 1);
            this.tableLayoutPanel5.Name = "tableLayoutPanel5";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // _chart
            // 
            this.tableLayoutPanel5.SetColumnSpan(this._chart, 5);
            resources.ApplyResources(this._chart, "_chart");
            this._chart.IsEnabledHPan = true;
            this._chart.IsEnabledHZoom = false;
            this._chart.IsEnabledVPan = true;
            this._chart.IsEnabledVZoom = false;
            this._chart.Name = "_chart";
            this._chart.NumberOfDecimalPlaces = 4;
            this._chart.Title = null;
            this._chart.UseExactNumberOfDecimalPlaces = false;
            this._chart.UseSuperExponentialFormat = false;
            // 
            // _subsetOverlap
            // 
            resources.ApplyResources(this._subsetOverlap, "_subsetOverlap");
            this._subsetOverlap.Increment = new decimal(new int[] {25, 0, 0, 0});
            this._subsetOverlap.Maximum = new decimal(new int[] {99, 0, 0, 0});
            this._subsetOverlap.Name = "_subsetOverlap";
            this._subsetOverlap.Value = new decimal(new int[] {95, 0, 0, 0});
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // _quantizationBins
            // 
            resources.ApplyResources(this._quantizationBins, "_quantizationBins");
            this._quantizationBins.Maximum = new decimal(new int[] {999999, 0, 0, 0});
            this._quantizationBins.Minimum = new decimal(new int[] {2, 0, 0, 0});
            this._quantizationBins.Name = "_quantizationBins";
            this._quantizationBins.Value = new decimal(new int[] {10, 0, 0, 0});
            // 
            // ExportSubsetSweepsBtn
            // 
            resources.ApplyResources(this.ExportSubsetSweepsBtn, "ExportSubsetSweepsBtn");
            this.ExportSubsetSweepsBtn.Name = "ExportSubsetSweepsBtn";
            this.ExportSubsetSweepsBtn.UseVisualStyleBackColor = true;
            // 
            // VibrographyCampbellDiagram
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel5);
            this.Name = "VibrographyCampbellDiagram";
            this.tableLayoutPanel5.ResumeLayout(false);
            this.tableLayoutPanel5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._subsetOverlap)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this._quantizationBins)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion

        private System.Windows.Forms.TableLayoutPanel tableLayoutPanel5;
        private System.Windows.Forms.Label label9;
        private EvraRen.UI.Charts.HeatMapChart _chart;
        private EvraRen.UI.Controls.NumericUpDownEx _subsetOverlap;
        private System.Windows.Forms.Label label1;
        private EvraRen.UI.Controls.NumericUpDownEx _quantizationBins;
        public System.Windows.Forms.Button ExportSubsetSweepsBtn;
        private System.Windows.Forms.SaveFileDialog _saveChartAsFile;
    }

    internal class CampbellDiagramContextMenu : AggregatedEnumMenuBase
    {
        public CampbellDiagramContextMenu(AmplitudeAxisType defaultAmplitudeAxisType)
            : base(false, null)
        {
            var amplitudeAxisMenu = AddNewMenuItem(VibrographyContextMenuSubmenuType.AmplitudeAxis);
            AddNewMenuItems<AmplitudeAxisType>(amplitudeAxisMenu.DropDownItems);
            this.GetMenuItemOrNull(defaultAmplitudeAxisType).Checked = true;

            AddNewSeparator();
            AddNewMenuItems<CampbellContextMenuActionType>();
        }
    }
}
