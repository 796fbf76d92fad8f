using System;
using System.Windows.Forms;
using EvraRen.Presenter.Base;

namespace EvraRen.UI.Base.TrialStart
{
    /// <summary>The trial program's main window: when shown, it writes what the view factory gave it and closes.</summary>
    internal sealed class TrialMainWindow : Form, ICommonApplicationMainView
    {
        public TrialMainWindow()
        {
            Text = "Trial main window";
            var statusStrip = new StatusStrip();
            // The property initializers run before this body, so both items already exist here.
            statusStrip.Items.AddRange(new ToolStripItem[] { StatusLabel, ProgressBar });
            Controls.Add(statusStrip);
            Shown += (s, e) =>
            {
                Console.WriteLine("main window shown: " + Text);
                // Id must be set before the window is shown, or reading ViewType throws.
                Console.WriteLine("view: " + Id.ViewType.Name + ", linked: " + (Link != null));
                // Posted, so the close runs after the Shown handler has returned.
                BeginInvoke(new Action(Close));
            };
        }

        public ToolStripStatusLabel StatusLabel { get; } = new ToolStripStatusLabel();

        public ToolStripProgressBar ProgressBar { get; } = new ToolStripProgressBar();

        public ICursorManager CursorManager => new CursorManager(this);

        public WindowId Id { get; set; }

        public IUserInterfaceLink Link { get; set; }

        public bool VetoWindowClose { get; set; }

        public void Reinitialize(IPresenterFactory factory)
        {
        }

        public void ReleaseResources()
        {
        }

        public bool CanClose() => true;
    }
}
