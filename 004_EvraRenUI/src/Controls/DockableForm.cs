using System.Windows.Forms;

namespace EvraRen.UI.Controls
{
    /// <summary>
    /// A window that is shown as a document of a <see cref="DockContainer"/>.
    /// </summary>
    public class DockableForm : Form
    {
        private DockContainer _container;

        /// <summary>
        /// Set by the windows that the user may undock; the container has no floating panes, so the windows stay
        /// tabbed documents.
        /// </summary>
        public bool AllowEndUserDocking { get; set; }

        /// <summary>
        /// Shows the window as a document of the container and brings it to the front.
        /// </summary>
        public void Show(DockContainer container)
        {
            _container = container;
            container.AddDocument(this);
        }

        /// <summary>
        /// Brings a docked window to the front of its container.
        /// </summary>
        public new void Activate()
        {
            if (_container != null && !IsDisposed)
            {
                _container.ActivateDocument(this);
            }

            base.Activate();
        }
    }
}
