/*
 * Modal dialog that hosts a cross-section area calculator panel with OK and Cancel buttons, and
 * exposes the area computed from that panel's specimen. The window icon comes from the
 * registration manager's current mapper, and the form colours are applied after the controls are
 * built.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using FontMercury.Sharp;
using EvraRen.LicenseManager;
using EvraRen.UI.Base.Panels;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Base.Dialogs
{
    public class CrossSectionAreaCalculator : Form
    {
        private IContainer components;
        private FlowLayoutPanel flowLayoutPanel1;
        private IconButton _ok;
        private IconButton _cancel;
        private CrossSectionAreaCalculatorPanel _crossSectionAreaCalculatorPanel;
        private TableLayoutPanel tableLayoutPanel1;

        public CrossSectionAreaCalculator()
        {
            InitializeComponent();
            this.Icon = RegistrationManager.Instance.CurrentMapper.MainWindowIcon;
            ColorSetupFactory.SetFormColorSettings(this);
        }

        public double CrossSectionArea
        {
            get
            {
                // Computed on each read from the panel's current specimen, not stored when OK is
                // pressed.
                return this._crossSectionAreaCalculatorPanel.GetSpecimen().CrossSectionArea;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(CrossSectionAreaCalculator));
            this.flowLayoutPanel1 = new FlowLayoutPanel();
            this._ok = new IconButton();
            this._cancel = new IconButton();
            this._crossSectionAreaCalculatorPanel = new CrossSectionAreaCalculatorPanel();
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.flowLayoutPanel1.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
            this.flowLayoutPanel1.Controls.Add(this._ok);
            this.flowLayoutPanel1.Controls.Add(this._cancel);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            // 
            // _ok
            // 
            this._ok.DialogResult = DialogResult.OK;
            resources.ApplyResources(this._ok, "_ok");
            this._ok.IconChar = IconChar.None;
            this._ok.IconColor = Color.Black;
            this._ok.IconFont = IconFont.Auto;
            this._ok.Name = "_ok";
            this._ok.UseVisualStyleBackColor = true;
            // 
            // _cancel
            // 
            this._cancel.DialogResult = DialogResult.Cancel;
            resources.ApplyResources(this._cancel, "_cancel");
            this._cancel.IconChar = IconChar.None;
            this._cancel.IconColor = Color.Black;
            this._cancel.IconFont = IconFont.Auto;
            this._cancel.Name = "_cancel";
            this._cancel.UseVisualStyleBackColor = true;
            // 
            // _crossSectionAreaCalculatorPanel
            // 
            resources.ApplyResources(this._crossSectionAreaCalculatorPanel, "_crossSectionAreaCalculatorPanel");
            this._crossSectionAreaCalculatorPanel.Name = "_crossSectionAreaCalculatorPanel";
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this.flowLayoutPanel1, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._crossSectionAreaCalculatorPanel, 0, 1);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // CrossSectionAreaCalculator
            // 
            this.AcceptButton = this._ok;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._cancel;
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CrossSectionAreaCalculator";
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
