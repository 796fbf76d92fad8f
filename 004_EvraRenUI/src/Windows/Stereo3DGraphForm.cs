/*
 * A borderless dockable window that hosts a single 3D graph panel in a table layout. The window
 * icon comes from the registration manager's current mapper. The caption setter moves assignments
 * onto the form's thread. The presenter-facing members only show, hide, close and enable the
 * window.
 */
using System.ComponentModel;
using System.Windows.Forms;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Panels;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;

namespace EvraRen.UI.Windows
{
	public class Stereo3DGraphForm : DockableForm, IStereo3DGraphView
	{
		#region Fields

		private ICursorManager? _cursorManager;

		private IContainer components = null!;
		private TableLayoutPanel tableLayoutPanel1 = null!;
		#endregion Fields

		#region Constructors

		public Stereo3DGraphForm()
		{
			InitializeComponent();

            // The icon is assigned before the design-mode check, so the designer shows it too.
            Icon = RegistrationManager.Instance.CurrentMapper.GraphIcon;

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
                // A caption set from another thread is moved onto the form's thread before
                // base.Text changes.
                this.InvokeIfRequired(() =>
                {
                    base.Text = value;
                });
            }
        }
        #endregion Properties
        #region IView Members
        /// <summary>
        /// Created on first read and reused after that.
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
            // The cast throws if the container's DockContainer property is not a DockContainer.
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
        /// The graph panel is held only as a local variable. After it is added, the table's
        /// Controls collection owns it, so it is disposed with the form's control tree. It sits in
        /// column 0, row 1, and the form has no border.
        /// </summary>
        private void InitializeComponent()
        {
			var resources = new ComponentResourceManager(typeof(Stereo3DGraphForm));
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			var _graph3DPanel = new EvraRen.UI.Panels.Graph3DPanel();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// _graph3DPanel
			// 
			resources.ApplyResources(_graph3DPanel, "_graph3DPanel");
			_graph3DPanel.Id = null;
			_graph3DPanel.Link = null;
			_graph3DPanel.Name = "_graph3DPanel";
			_graph3DPanel.VetoWindowClose = false;
			// 
			// tableLayoutPanel1
			// 
			resources.ApplyResources(this.tableLayoutPanel1, "tableLayoutPanel1");
			this.tableLayoutPanel1.Controls.Add(_graph3DPanel, 0, 1);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			// 
			// Stereo3DGraphForm
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.tableLayoutPanel1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "Stereo3DGraphForm";
			this.tableLayoutPanel1.ResumeLayout(false);
			this.ResumeLayout(false);

        }
        #endregion Private methods
        #region IWindowView Members

        /// <summary>
        /// These explicit implementations forward interface calls to the Form methods.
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
