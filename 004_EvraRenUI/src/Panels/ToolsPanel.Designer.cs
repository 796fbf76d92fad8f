using System;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.Presenter.Base;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Controls;
using EvraRen.UI.Controls;

namespace EvraRen.UI.Panels
{
	partial class ToolsPanel
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        private TableLayoutPanel _menuPanel;
        private IconCheckBox _areaSectionBtn;
        private IconButton _clearAllBtn;
        private IconCheckBox _caliperBtn;
        private IconButton _calculateBtn;
        private System.Windows.Forms.Splitter toolStripSeparator1;
        private IconCheckBox _scaleCaliperBtn;
        private NumericUpDown _distanceNud;
        private System.Windows.Forms.Label _scaleCaliperDistancePxLbl;
        private System.Windows.Forms.Label _oldScaleCaliperDistanceMmLbl;
        private System.Windows.Forms.Label _oldScaleCaliperDistancePxLbl;
        private System.Windows.Forms.Label _pxToMmRatioLbl;
        private System.Windows.Forms.Label _sourceLbl;
        private TableLayoutPanel tableLayoutPanel1;
        private TableLayoutPanel tableLayoutPanel2;
        private System.Windows.Forms.Label _distanceLbl;
        private IconButton _resetScaleBtn;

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
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ToolsPanel));
            _menuPanel = new System.Windows.Forms.TableLayoutPanel();
            _scaleCaliperBtn = new FontMercury.Sharp.IconCheckBox();
            _scaleCaliperDistancePxLbl = new System.Windows.Forms.Label();
            _oldScaleCaliperDistancePxLbl = new System.Windows.Forms.Label();
            tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            _resetScaleBtn = new FontMercury.Sharp.IconButton();
            _pxToMmRatioLbl = new System.Windows.Forms.Label();
            _calculateBtn = new FontMercury.Sharp.IconButton();
            _sourceLbl = new System.Windows.Forms.Label();
            _caliperBtn = new FontMercury.Sharp.IconCheckBox();
            _areaSectionBtn = new FontMercury.Sharp.IconCheckBox();
            toolStripSeparator1 = new System.Windows.Forms.Splitter();
            _clearAllBtn = new FontMercury.Sharp.IconButton();
            tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            _distanceLbl = new System.Windows.Forms.Label();
            _distanceNud = new System.Windows.Forms.NumericUpDown();
            _oldScaleCaliperDistanceMmLbl = new System.Windows.Forms.Label();
            _menuPanel.SuspendLayout();
            tableLayoutPanel2.SuspendLayout();
            tableLayoutPanel1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)_distanceNud).BeginInit();
            SuspendLayout();
            // 
            // _menuPanel
            // 
            resources.ApplyResources(_menuPanel, "_menuPanel");
            _menuPanel.BackColor = System.Drawing.Color.White;
            _menuPanel.Controls.Add(_scaleCaliperBtn, 0, 0);
            _menuPanel.Controls.Add(_scaleCaliperDistancePxLbl, 0, 4);
            _menuPanel.Controls.Add(_oldScaleCaliperDistancePxLbl, 0, 5);
            _menuPanel.Controls.Add(tableLayoutPanel2, 0, 6);
            _menuPanel.Controls.Add(_sourceLbl, 0, 7);
            _menuPanel.Controls.Add(_caliperBtn, 0, 9);
            _menuPanel.Controls.Add(_areaSectionBtn, 0, 10);
            _menuPanel.Controls.Add(toolStripSeparator1, 0, 11);
            _menuPanel.Controls.Add(_clearAllBtn, 0, 12);
            _menuPanel.Controls.Add(tableLayoutPanel1, 0, 1);
            _menuPanel.Controls.Add(_oldScaleCaliperDistanceMmLbl, 0, 3);
            _menuPanel.Name = "_menuPanel";
            // 
            // _scaleCaliperBtn
            // 
            resources.ApplyResources(_scaleCaliperBtn, "_scaleCaliperBtn");
            _scaleCaliperBtn.DisabledTextColor = System.Drawing.Color.YellowGreen;
            _scaleCaliperBtn.IconChar = FontMercury.Sharp.IconChar.Calipers;
            _scaleCaliperBtn.IconColor = System.Drawing.Color.Black;
            _scaleCaliperBtn.IconFont = FontMercury.Sharp.IconFont.Solid;
            _scaleCaliperBtn.IconSize = 24;
            _scaleCaliperBtn.Name = "_scaleCaliperBtn";
            _scaleCaliperBtn.Tag = "SideSubMenu";
            // 
            // _scaleCaliperDistancePxLbl
            // 
            resources.ApplyResources(_scaleCaliperDistancePxLbl, "_scaleCaliperDistancePxLbl");
            _scaleCaliperDistancePxLbl.Name = "_scaleCaliperDistancePxLbl";
            // 
            // _oldScaleCaliperDistancePxLbl
            // 
            resources.ApplyResources(_oldScaleCaliperDistancePxLbl, "_oldScaleCaliperDistancePxLbl");
            _oldScaleCaliperDistancePxLbl.Name = "_oldScaleCaliperDistancePxLbl";
            // 
            // tableLayoutPanel2
            // 
            resources.ApplyResources(tableLayoutPanel2, "tableLayoutPanel2");
            tableLayoutPanel2.Controls.Add(_resetScaleBtn, 2, 1);
            tableLayoutPanel2.Controls.Add(_pxToMmRatioLbl, 0, 0);
            tableLayoutPanel2.Controls.Add(_calculateBtn, 0, 1);
            tableLayoutPanel2.Name = "tableLayoutPanel2";
            // 
            // _resetScaleBtn
            //
            resources.ApplyResources(_resetScaleBtn, "_resetScaleBtn");
            _resetScaleBtn.IconChar = FontMercury.Sharp.IconChar.UnionPoint;
            _resetScaleBtn.IconColor = System.Drawing.Color.Black;
            _resetScaleBtn.IconFont = FontMercury.Sharp.IconFont.Solid;
            _resetScaleBtn.IconSize = 18;
            _resetScaleBtn.Name = "_resetScaleBtn";
            _resetScaleBtn.Tag = "SideSubMenu";
            // 
            // _pxToMmRatioLbl
            // 
            resources.ApplyResources(_pxToMmRatioLbl, "_pxToMmRatioLbl");
            tableLayoutPanel2.SetColumnSpan(_pxToMmRatioLbl, 2);
            _pxToMmRatioLbl.Name = "_pxToMmRatioLbl";
            // 
            // _calculateBtn
            // 
            resources.ApplyResources(_calculateBtn, "_calculateBtn");
            _calculateBtn.IconChar = FontMercury.Sharp.IconChar.Calculator;
            _calculateBtn.IconColor = System.Drawing.Color.Black;
            _calculateBtn.IconFont = FontMercury.Sharp.IconFont.Solid;
            _calculateBtn.IconSize = 18;
            _calculateBtn.Name = "_calculateBtn";
            _calculateBtn.Tag = "SideSubMenu";
            // 
            // _sourceLbl
            // 
            resources.ApplyResources(_sourceLbl, "_sourceLbl");
            _sourceLbl.Name = "_sourceLbl";
            // 
            // _caliperBtn
            // 
            resources.ApplyResources(_caliperBtn, "_caliperBtn");
            _caliperBtn.DisabledTextColor = System.Drawing.Color.YellowGreen;
            _caliperBtn.IconChar = FontMercury.Sharp.IconChar.Ruler;
            _caliperBtn.IconColor = System.Drawing.Color.Black;
            _caliperBtn.IconFont = FontMercury.Sharp.IconFont.Solid;
            _caliperBtn.IconSize = 24;
            _caliperBtn.Name = "_caliperBtn";
            _caliperBtn.Tag = "SideSubMenu";
            // 
            // _areaSectionBtn
            // 
            resources.ApplyResources(_areaSectionBtn, "_areaSectionBtn");
            _areaSectionBtn.DisabledTextColor = System.Drawing.Color.YellowGreen;
            _areaSectionBtn.IconChar = FontMercury.Sharp.IconChar.Square;
            _areaSectionBtn.IconColor = System.Drawing.Color.Black;
            _areaSectionBtn.IconFont = FontMercury.Sharp.IconFont.Solid;
            _areaSectionBtn.IconSize = 24;
            _areaSectionBtn.Name = "_areaSectionBtn";
            _areaSectionBtn.Tag = "SideSubMenu";
            // 
            // toolStripSeparator1
            // 
            resources.ApplyResources(toolStripSeparator1, "toolStripSeparator1");
            toolStripSeparator1.Name = "toolStripSeparator1";
            toolStripSeparator1.TabStop = false;
            // 
            // _clearAllBtn
            // 
            resources.ApplyResources(_clearAllBtn, "_clearAllBtn");
            _clearAllBtn.IconChar = FontMercury.Sharp.IconChar.UnionPoint;
            _clearAllBtn.IconColor = System.Drawing.Color.Black;
            _clearAllBtn.IconFont = FontMercury.Sharp.IconFont.Solid;
            _clearAllBtn.IconSize = 24;
            _clearAllBtn.Name = "_clearAllBtn";
            _clearAllBtn.Tag = "SideSubMenu";
            _clearAllBtn.Click += new EventHandler(_clearAllBtn_Click);
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_distanceLbl, 0, 0);
            tableLayoutPanel1.Controls.Add(_distanceNud, 1, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _distanceLbl
            // 
            resources.ApplyResources(_distanceLbl, "_distanceLbl");
            _distanceLbl.Name = "_distanceLbl";
            // 
            // _distanceNud
            // 
            _distanceNud.DecimalPlaces = 3;
            resources.ApplyResources(_distanceNud, "_distanceNud");
            _distanceNud.Maximum = new decimal(new int[] { 999999999, 0, 0, 0 });
            _distanceNud.Name = "_distanceNud";
            _distanceNud.ValueChanged += new EventHandler(_distanceNud_ValueChanged);
            // 
            // _oldScaleCaliperDistanceMmLbl
            // 
            resources.ApplyResources(_oldScaleCaliperDistanceMmLbl, "_oldScaleCaliperDistanceMmLbl");
            _oldScaleCaliperDistanceMmLbl.Name = "_oldScaleCaliperDistanceMmLbl";
            
            // 
            // ToolsPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            BackColor = System.Drawing.Color.Transparent;
            Controls.Add(_menuPanel);
            Name = "ToolsPanel";
            _menuPanel.ResumeLayout(false);
            _menuPanel.PerformLayout();
            tableLayoutPanel2.ResumeLayout(false);
            tableLayoutPanel2.PerformLayout();
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)_distanceNud).EndInit();
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion
    }
}
