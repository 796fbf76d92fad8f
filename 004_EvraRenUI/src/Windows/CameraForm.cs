/*
 * Hosts the camera canvas panel in a dockable window and forwards keys to it. Page Up steps one
 * frame back and Page Down one frame forward; releasing Escape clears the reference-data
 * modifiers. The window title can be set from any thread. Reinitialize makes sure a single
 * MasterCameraPresenter exists for all camera windows, not one per window.
 */
using System.Windows.Forms;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Panels;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Panels;
using EvraRen.UI.Properties;

namespace EvraRen.UI.Windows
{
    /// <summary>
    /// Dockable window of one camera of a scene: the camera's image with its tools. Page Up and Page Down step
    /// frames, and Escape clears the reference-data modifiers.
    /// </summary>
    public class CameraForm : DockableForm, ICameraView
    {
        private readonly GLCanvasWithToolsPanel _canvasPanel;
        private ICursorManager _cursorManager;

        public CameraForm()
        {
            _canvasPanel = new GLCanvasWithToolsPanel { Dock = DockStyle.Fill, Name = "_canvasPanel" };
            Controls.Add(_canvasPanel);
            // Lets the form see key events even while the canvas or one of its tools has focus.
            KeyPreview = true;
            Text = UiStrings.cameraStr;
            ClientSize = new System.Drawing.Size(640, 480);
            Icon = RegistrationManager.Instance.CurrentMapper.CameraIcon;

            // In the designer, docking and color setup are skipped.
            if (FormExtensions.IsInDesignMode()) return;

            AllowEndUserDocking = true;
            ColorSetupFactory.SetFormColorSettings(this);
        }

        public override string Text
        {
            get => base.Text;
            // The title is set by the presenter, possibly from another thread.
            set => this.InvokeIfRequired(() => base.Text = value);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);
            if (e.KeyCode == Keys.Escape)
                _canvasPanel.UncheckRefDataModifiers();
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Each key-down steps one frame, so holding the key keeps stepping as the key repeats.
            if (e.KeyCode == Keys.PageUp)
                _canvasPanel.AdvanceFrame(-1);
            else if (e.KeyCode == Keys.PageDown)
                _canvasPanel.AdvanceFrame(1);
        }

        #region IView Members

        public ICursorManager CursorManager => _cursorManager ??= new CursorManager(this);

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        /// <summary>
        /// Creates the presenter only when the factory has none yet, so a second camera window
        /// shares the one created for the first.
        /// </summary>
        public void Reinitialize(IPresenterFactory factory)
        {
            // One presenter titles all camera windows of the scene.
            if (factory.GetPresenter<MasterCameraPresenter>() == null)
                factory.CreatePresenter<MasterCameraPresenter>();
        }

        public void ReleaseResources()
        {
        }

        public void ShowDocked(IDockContainer parentWhereWindowWillBeDocked)
        {
            // The container's DockContainer has to be the concrete DockContainer type, because it
            // is cast before Show.
            Show((DockContainer)parentWhereWindowWillBeDocked.DockContainer);
        }

        bool IView.Enabled
        {
            get => Enabled;
            set => Enabled = value;
        }

        #endregion

        #region IWindowView Members

        /// <summary>
        /// Explicit members map the window interface onto the form's own methods.
        /// </summary>
        void IWindowView.Close() => Close();

        void IWindowView.Hide() => Hide();

        void IWindowView.Activate() => Activate();

        #endregion
    }
}
