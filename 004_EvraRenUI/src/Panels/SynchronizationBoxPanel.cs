using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using JetBrains.Annotations;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Panels.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.Panels
{
    public class SynchronizationBoxPanel : UserControl, ISynchronizationBoxView
    {
        private readonly Timer _inputSignalRefreshTimer = new Timer { Interval = 500 };
        private double? _signalFreqHz;
        private ICursorManager _cursorManager;
        private IContainer components;
        private ToolTip toolTip1;
        private TextBox _detectedSignalFreq;

        public SynchronizationBoxPanel()
        {
            InitializeComponent();

            if (FormExtensions.IsInDesignMode()) return;

            _inputSignalRefreshTimer.Tick += InputSignalRefreshTimer_Tick;
            _inputSignalRefreshTimer.Start();

            ColorSetupFactory.SetControlColorSettings(this);
        }

        private void InputSignalRefreshTimer_Tick(object sender, EventArgs e)
        {
            _detectedSignalFreq.Text = _signalFreqHz.HasValue ?
                _signalFreqHz.Value.ToStringInUi() :
                UiStrings.syncBoxSignalFrequencyNotDetected;
        }

        public void SetDetectedInputSignalFreqHz(double? signalFreqHz)
        {
            _signalFreqHz = signalFreqHz;
        }

        // IUserInterface implementation
        public ICursorManager CursorManager =>
            _cursorManager ?? (_cursorManager = new CursorManager(this));
        public WindowId Id { get; set; }
        public IUserInterfaceLink Link { get; set; }
        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
            factory.CreatePresenter<SynchronizationBoxPresenter>();
        }

        public void ReleaseResources()
        {
            _inputSignalRefreshTimer.Dispose();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        [GeneratedCode("WinFormsDesigner", "1.0.0.0")]
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SynchronizationBoxPanel));
            TableLayoutPanel tableLayoutPanel1 = new TableLayoutPanel();
            _detectedSignalFreq = new TextBox();
            Label label8 = new Label();
            toolTip1 = new ToolTip(components);
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(tableLayoutPanel1, "tableLayoutPanel1");
            tableLayoutPanel1.Controls.Add(_detectedSignalFreq, 0, 1);
            tableLayoutPanel1.Controls.Add(label8, 0, 0);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _detectedSignalFreq
            // 
            _detectedSignalFreq.BackColor = Color.Black;
            _detectedSignalFreq.BorderStyle = BorderStyle.None;
            tableLayoutPanel1.SetColumnSpan(_detectedSignalFreq, 2);
            resources.ApplyResources(_detectedSignalFreq, "_detectedSignalFreq");
            _detectedSignalFreq.ForeColor = Color.LightYellow;
            _detectedSignalFreq.Name = "_detectedSignalFreq";
            _detectedSignalFreq.ReadOnly = true;
            // 
            // label8
            // 
            resources.ApplyResources(label8, "label8");
            tableLayoutPanel1.SetColumnSpan(label8, 2);
            label8.Name = "label8";
            // 
            // SynchronizationBoxPanel
            // 
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            Controls.Add(tableLayoutPanel1);
            Name = "SynchronizationBoxPanel";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }
    }
}
