/*
 * Main window of the LiteView application: a preset panel, a results display, an I/O services
 * panel, a merged canvas and a status strip. It implements the window-view interfaces by
 * forwarding to `Form` methods, and it defers closing and state decisions to a lazily created
 * `MainPresenter`. The status controls are exposed to `Program` for progress and status reporting.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.LiteView.Windows;
using EvraRen.Presenter.LiteView.Windows.Views;
using EvraRen.UI.Base;

namespace EvraRen.UI.LiteView.Windows
{ 
    public partial class MainWindow : Form, IApplicationMainWindowView, ICommonApplicationMainView
    {
        private Lazy<MainPresenter> _presenter;
        private ICursorManager _cursorManager;

        public MainWindow()
        {
            InitializeComponent();

            // The window icon comes from the current registration mapper, so it follows the
            // licensed product.
            var registrationInfo = RegistrationManager.Instance.CurrentMapper;
            Icon = registrationInfo.MainWindowIcon;
        }

        #region IView members and helpers

        public ICursorManager CursorManager => _cursorManager ?? (_cursorManager = new CursorManager(this));

        #endregion

        #region IWindowView members

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Explicit interface members forward to the matching `Form` methods.
        /// </summary>
        void IWindowView.Close()
        {
            Close();
        }

        void IWindowView.Hide()
        {
            Hide();
        }
        
        void IWindowView.Activate()
        {
            Activate();
        }

        #endregion

        public void Reinitialize(IPresenterFactory factory)
        {
            // Lazy creation delays building the presenter until first use; `CanClose` needs this
            // to have run first.
            _presenter = factory.CreatePresenter<MainPresenter>();
        }

        public void ReleaseResources()
        {
        }

        /// <summary>
        /// The presenter decides whether the application may really close.
        /// </summary>
        public bool CanClose() => _presenter.Value.ReallyCloseApp();

        /// <summary>
        /// With no selected path the preset list selects its first entry, which
        /// `LoadSelectedPreset` then loads. When the folder has no preset files, the list is left
        /// as it was, so the current selection is loaded again.
        /// </summary>
        public void ShowPresetsInFolderAndOpenFirst(string folderPath)
        {
            _presetControl.ShowPresetsInFolder(folderPath);
            _presetControl.LoadSelectedPreset();
        }

        /// <summary>
        /// The setter runs on the UI link; with no `Link` the new title is ignored. The getter
        /// reads directly.
        /// </summary>
        public override string Text
        {
            get => base.Text;
            set => Link?.RunBlocking(() => base.Text = value);
        }        

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    partial class MainWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainWindow));
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this._presetControl = new EvraRen.UI.LiteView.Panels.PresetControl();
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.ProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.StatusLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.scrollableResultsDisplay1 = new EvraRen.UI.LiteView.Panels.LiteResultsDisplay();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.ioServicesPanel1 = new EvraRen.UI.Base.Panels.IoServicesPanel();
            this._mergedGLCanvasPanel = new EvraRen.UI.Base.Panels.MergedGLCanvasPanel();
            this.tableLayoutPanel1.SuspendLayout();
            this.statusStrip1.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
            this.tableLayoutPanel1.Controls.Add(this._presetControl, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.statusStrip1, 0, 3);
            this.tableLayoutPanel1.Controls.Add(this.groupBox1, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.groupBox2, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this._mergedGLCanvasPanel, 1, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // 
            // _presetControl
            // 
            resources.ApplyResources(this._presetControl, "_presetControl");
            this._presetControl.Id = null;
            this._presetControl.Link = null;
            this._presetControl.Name = "_presetControl";
            this._presetControl.VetoWindowClose = false;
            // 
            // statusStrip1
            // 
            this.tableLayoutPanel1.SetColumnSpan(this.statusStrip1, 2);
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ProgressBar,
            this.StatusLabel});
            resources.ApplyResources(this.statusStrip1, "statusStrip1");
            this.statusStrip1.Name = "statusStrip1";
            // 
            // ProgressBar
            // 
            this.ProgressBar.Name = "ProgressBar";
            resources.ApplyResources(this.ProgressBar, "ProgressBar");
            // 
            // StatusLabel
            // 
            this.StatusLabel.Name = "StatusLabel";
            resources.ApplyResources(this.StatusLabel, "StatusLabel");
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.scrollableResultsDisplay1);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // scrollableResultsDisplay1
            // 
            resources.ApplyResources(this.scrollableResultsDisplay1, "scrollableResultsDisplay1");
            this.scrollableResultsDisplay1.Id = null;
            this.scrollableResultsDisplay1.Link = null;
            this.scrollableResultsDisplay1.Name = "scrollableResultsDisplay1";
            this.scrollableResultsDisplay1.VetoWindowClose = false;
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.ioServicesPanel1);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // ioServicesPanel1
            // 
            resources.ApplyResources(this.ioServicesPanel1, "ioServicesPanel1");
            this.ioServicesPanel1.ButtonsVisible = false;
            this.ioServicesPanel1.EditationEnabled = false;
            this.ioServicesPanel1.Id = null;
            this.ioServicesPanel1.Link = null;
            this.ioServicesPanel1.Name = "ioServicesPanel1";
            this.ioServicesPanel1.TitleVisible = false;
            this.ioServicesPanel1.VetoWindowClose = false;
            // 
            // _mergedGLCanvasPanel
            // 
            resources.ApplyResources(this._mergedGLCanvasPanel, "_mergedGLCanvasPanel");
            this._mergedGLCanvasPanel.Id = null;
            this._mergedGLCanvasPanel.Link = null;
            this._mergedGLCanvasPanel.Name = "_mergedGLCanvasPanel";
            this._mergedGLCanvasPanel.ProbeSelectionEnabled = false;
            this.tableLayoutPanel1.SetRowSpan(this._mergedGLCanvasPanel, 3);
            this._mergedGLCanvasPanel.ToolStripVisible = false;
            this._mergedGLCanvasPanel.VetoWindowClose = false;
            // 
            // MainWindow
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableLayoutPanel1);
            this.Name = "MainWindow";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private TableLayoutPanel tableLayoutPanel1;
        private StatusStrip statusStrip1;
        /// <summary>
        /// Internal so that `Program` can use it for progress reporting through
        /// `GetProgressBarControl`.
        /// </summary>
        internal ToolStripProgressBar ProgressBar;
        internal ToolStripStatusLabel StatusLabel;
        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private Base.Panels.IoServicesPanel ioServicesPanel1;
        private Panels.PresetControl _presetControl;
        private Panels.LiteResultsDisplay scrollableResultsDisplay1;
        private Base.Panels.MergedGLCanvasPanel _mergedGLCanvasPanel;
    }
}
