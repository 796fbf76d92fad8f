/*
 * A dockable window that shows one merged GL canvas panel inside a table layout and turns keyboard
 * input into canvas commands. KeyPreview is set in InitializeComponent, so the form receives key
 * events before the focused child control does. PageUp and PageDown step the canvas one frame back
 * or forward, and Escape clears the canvas's reference-data modifiers. The caption setter moves
 * assignments onto the form's own thread. The form's presenter-facing members only show, hide,
 * close and enable the window.
 */
using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Panels;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Windows
{
	public class MergedStitchingSceneForm : DockableForm, IMergedStitchingSceneView
	{
		#region Fields

		/// <summary>
		/// Stays null until CursorManager is first read.
		/// </summary>
		private ICursorManager? _cursorManager;

		private IContainer components = null!;
		private SaveFileDialog _saveVideoDialog = null!;
		private SaveFileDialog _saveAs = null!;
		private MergedGLCanvasPanel _mergedGLCanvasPanel = null!;
		private TableLayoutPanel tableLayoutPanel1 = null!;
		#endregion Fields

		#region Constructors

		public MergedStitchingSceneForm()
        {
            InitializeComponent();
            // In the designer the constructor stops here, so docking and the colour scheme are
            // applied only at run time.
            if (FormExtensions.IsInDesignMode()) return;

            AllowEndUserDocking = true;
			ColorSetupFactory.SetFormColorSettings(this);
		}

		#endregion Constructors

		#region Properties
        public override string Text
        {
            get
            {
                return base.Text;
            }

            set
            {
                // Callers on other threads have the assignment moved onto the thread that owns the
                // form, which keeps cross-thread caption updates from touching the control
                // directly.
                this.InvokeIfRequired(() => base.Text = value);
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            // This acts on key release, and because of KeyPreview it fires even while the canvas
            // has focus.
            if (e.KeyCode == Keys.Escape)
                _mergedGLCanvasPanel.UncheckRefDataModifiers();
        }

		protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // PageUp passes -1 and PageDown passes +1. Keyboard auto-repeat sends KeyDown again
            // while a key is held, so holding PageDown steps forward once per repeat.
            if (e.KeyCode == Keys.PageUp)
                _mergedGLCanvasPanel.AdvanceFrame(-1);
            else if (e.KeyCode == Keys.PageDown)
                _mergedGLCanvasPanel.AdvanceFrame(1);
        }


		#endregion Properties

		#region IView Members
		/// <summary>
		/// ??= builds a single CursorManager tied to this form on the first read and returns that
		/// same instance afterwards.
		/// </summary>
		public ICursorManager CursorManager => _cursorManager ??= new CursorManager(this);

        public new WindowId Id { get; set; } = null!;
		public IUserInterfaceLink? Link { get; set; } = null!;
        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
        }

		public void ReleaseResources()
        {
        }

		public void ShowDocked(IDockContainer parentWhereWindowWillBeDocked)
        {
            // The cast expects the container's DockContainer property to hold a DockContainer; any
            // other type throws InvalidCastException.
            base.Show((DockContainer)parentWhereWindowWillBeDocked.DockContainer);
        }

		#endregion IView Members

		#region Public methods
		protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }
        #endregion Public methods

        #region Private methods

        /// <summary>
        /// Layout is suspended while the dialogs and the canvas are set up from the form's
        /// resources. The canvas goes into column 0, row 1 of the table, and layout resumes only
        /// after the table has been added to the form.
        /// </summary>
        private void InitializeComponent()
        {
			var resources = new ComponentResourceManager(typeof(MergedStitchingSceneForm));
			this._saveVideoDialog = new System.Windows.Forms.SaveFileDialog();
            this._saveAs = new System.Windows.Forms.SaveFileDialog();
            this._mergedGLCanvasPanel = new EvraRen.UI.Base.Panels.MergedGLCanvasPanel();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _saveVideoDialog
			// 
			this._saveVideoDialog.DefaultExt = "avi";
			resources.ApplyResources(this._saveVideoDialog, "_saveVideoDialog");
			// 
			// _saveAs
			// 
			this._saveAs.DefaultExt = "png";
			this._saveAs.RestoreDirectory = true;
			// 
			// _mergedGLCanvasPanel
			// 
			resources.ApplyResources(this._mergedGLCanvasPanel, "_mergedGLCanvasPanel");
			this._mergedGLCanvasPanel.Id = null;
			this._mergedGLCanvasPanel.Link = null;
			this._mergedGLCanvasPanel.Name = "_mergedGLCanvasPanel";
			this._mergedGLCanvasPanel.VetoWindowClose = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(this._mergedGLCanvasPanel, 0, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// MergedStitchingSceneForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.KeyPreview = true;
			this.Name = "MergedStitchingSceneForm";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

        }

		#endregion Private methods

		#region IWindowView Members

		/// <summary>
		/// These explicit implementations let callers that hold only the interface reach the Form
		/// methods.
		/// </summary>
		void IWindowView.Close() => base.Close();

		void IWindowView.Hide() => base.Hide();

		void IWindowView.Activate() => base.Activate();

		#endregion IWindowView Members

		#region IView Members

		bool IView.Enabled
		{
			get { return base.Enabled; }
			set { base.Enabled = value; }
		}
		#endregion IView Members
	}
}
