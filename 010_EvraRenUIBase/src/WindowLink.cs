using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using log4net;
using EvraRen.Presenter.Base;
using EvraRen.UI.Controls;

namespace EvraRen.UI.Base
{
    /// <summary>
    /// Binds one form and every IView nested among its controls to a shared PresenterLocator, and
    /// drives their setup on load and their release on closing.
    /// </summary>
    public sealed class WindowLink : IUserInterfaceLink
    {
        /// <summary>
        /// The form must implement IWindowView. The form's Id and Link are assigned together with
        /// those of all its panels.
        /// </summary>
        public WindowLink(WindowId id, Form form)
        {
            ProcessApplicationEventsWhenClosing = true;
            var windowView = form as IWindowView;
            if (windowView == null)
            {
                throw new ArgumentException("Specified window must implement the IWindow interface.");
            }
            _form = form;
            // The form goes in first, so the reverse loop in Reinitialize reaches it last, after
            // all of its panels.
            _views.Add(windowView);
            AddAllPanelsToViews(form.Controls);
            foreach (var view in Views)
            {
                view.Id = id;
                view.Link = this;
            }
            form.Load += Window_Load;
            form.FormClosing += Window_FormClosing;
            var handle = form.Handle; // make sure the handle is created so that InvokeRequired works in C# Forms
        }

        public IReadOnlyList<IView> Views => _views;

        public PresenterLocator Locator { get; private set; }

        public IWindowView Window => _form as IWindowView;

        private Form _form;
        private volatile bool _isFormClosingOrClosed;
        private volatile int _skippedEvents;
        private readonly ILog _log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        public readonly List<IView> _views = new List<IView>();

        /// <summary>
        /// May be called only once. Closing resets Locator to null.
        /// </summary>
        public void Initialize(PresenterLocator locatorWithAllRegisteredViews)
        {
            if (Locator != null)
            {
                throw new InvalidOperationException("The Initialize() methods has already been called.");
            }
            Locator = locatorWithAllRegisteredViews ?? throw new ArgumentNullException(nameof(locatorWithAllRegisteredViews));
            Reinitialize();
        }

        public void Reinitialize()
        {
            if (Locator == null)
            {
                throw new InvalidOperationException("The Initialize() must be called first.");
            }
            // Must be done in reverse order.
            // The user controls (like e.g. CounterPanel) always follow the main form
            // and are initialized after the main form is initialized.
            // This we can never ensure the order of creation as favored by the WinForms designer.
            // But request for a panel presenter in its constructor is forwarded to the parent form
            // that is expected to be managed by the presenter being constructed.
            foreach (var view in Views.Reverse())
            {
                // The required view is set only for the duration of this view's Reinitialize, then
                // cleared.
                Locator.SetRequiredView(view);
                view.Reinitialize(Locator);
                Locator.SetRequiredView(null);
            }
        }

        public override string ToString()
        {
            return "WindowLink: " + (_form != null ? _form.Text : "null");
        }

        public event EventHandler WindowClosed;

        private void Window_Load(object sender, EventArgs e)
        {
            // Initialize the presenters lazily when the form is loaded
            // so that the presenters know whether we are in designer mode or not.
            Locator.InitializePresentersIfNotInitialized();
        }

        /// <summary>
        /// Vetoes leave the link untouched. Once closing proceeds, release failures are logged and
        /// not rethrown, so they never block the close.
        /// </summary>
        private void Window_FormClosing(object sender, FormClosingEventArgs e)
        {
            try
            {
                if (Views.Any(view => view.VetoWindowClose))
                {
                    e.Cancel = true;
                    return;
                }

                var window = Window as ICloseableWindowView;
                if (window != null && !window.CanClose())
                {
                    e.Cancel = true;
                    return;
                }

                // This must be set before DoEvents so that events pumped from the queue are
                // dropped by RunEventHandler and RunBlocking instead of reaching views being torn
                // down.
                _isFormClosingOrClosed = true;

                if (ProcessApplicationEventsWhenClosing)
                    Application.DoEvents();

                // Locator is still null here if Initialize was never called.
                Locator?.ReleasePresentersIfInitialized();
                foreach (var view in Views)
                    view.ReleaseResources();
                // This is raised before the references are cleared, so handlers can still read
                // Views and Window.
                WindowClosed?.Invoke(sender, EventArgs.Empty);
                _form = null;
                Locator = null;
                _views.Clear();
            }
            catch (Exception err)
            {
                _log.Error("Failed to release presenters in Form.Closing", err);
            }
        }

        /// <summary>
        /// Depth-first, so panels nested inside other panels are registered too.
        /// </summary>
        private void AddAllPanelsToViews(Control.ControlCollection controlCollection)
        {
            foreach (Control subControl in controlCollection)
            {
                IView panel = subControl as IView;
                if (panel != null)
                {
                    _views.Add(panel);
                }
                AddAllPanelsToViews(subControl.Controls);
            }
        }

        public bool ProcessApplicationEventsWhenClosing { get; set; }

        /// <summary>
        /// Can be used to surround UI event handlers so that the UI user cannot hang your application.
        /// Events are skipped while the window is closing or a blocking method is running.
        /// </summary>
        public void RunEventHandler(Action handler)
        {
            // Dropped while any RunBlocking method is running, including the events it pumps
            // itself.
            if (_isFormClosingOrClosed || _skippedEvents > 0)
            {
                return;
            }
            handler();
        }

        /// <summary>
        /// A counter rather than a flag, so nested blocking calls keep events suppressed until the
        /// outermost one ends. For example, two nested calls raise the count to 2, and events
        /// resume only at 0. The finally block restores the count even when the method throws.
        /// </summary>
        private Action DecorateMethodWithSkippedEvents(Action method)
        {
            return () =>
            {
                ++_skippedEvents;
                try
                {
                    method();
                }
                finally
                {
                    --_skippedEvents;
                }
            };
        }

        /// <summary>
        /// Can be used to surround blocking callback as being never blocked.
        /// Additional events will be ignored until the method is finished.
        /// </summary>
        public void RunBlocking(Action method)
        {
            if (method == null)
            {
                throw new ArgumentNullException(nameof(method));
            }

            if (_isFormClosingOrClosed)
            {
                // Note: Running this even when closing or skipped events
                //       can lead to various error due to the application shutting down
                //       or the form being already closed or being closed.
                return;
            }

            // We must ignore skipped events as it can and will happen in the long-running methods due the InvokeRequired.
            _form.InvokeIfRequired(DecorateMethodWithSkippedEvents(method), false);
        }
    }
}
