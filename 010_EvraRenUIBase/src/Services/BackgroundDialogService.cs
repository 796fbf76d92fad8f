using System;
using System.Threading;
using System.Windows.Forms;
using EvraRen.UI.Controls;

namespace EvraRen.UI.Base.Services
{
    /// <summary>
    /// Shows a progress dialog on a thread of its own while the UI thread is blocked by a long operation, so the dialog
    /// keeps painting. Show and Hide nest: the dialog closes at the Hide that matches the first Show.
    /// </summary>
    public sealed class BackgroundDialogService : IDisposable
    {
        private readonly Func<IBackgroundModalDialog> _createDialog;
        private readonly object _sync = new object();
        private int _showCount;
        private Thread _thread;
        private IBackgroundModalDialog _dialog;
        private Control _dialogThreadControl;

        public BackgroundDialogService(Func<IBackgroundModalDialog> createDialog)
        {
            _createDialog = createDialog ?? throw new ArgumentNullException(nameof(createDialog));
        }

        /// <summary>
        /// Opens the dialog with the title, or, when it is open already, shows the new title.
        /// </summary>
        public void Show(string title)
        {
            lock (_sync)
            {
                if (_showCount++ > 0)
                {
                    PostToDialog(dialog => dialog.Title = title);
                    return;
                }

                using (var created = new ManualResetEventSlim())
                {
                    _thread = new Thread(() =>
                    {
                        // A control whose handle belongs to the dialog's thread: the calls from other threads are
                        // invoked on it and run inside the dialog's modal loop.
                        var threadControl = new Control();
                        var handle = threadControl.Handle;
                        var dialog = _createDialog();
                        dialog.Title = title;
                        // The progress dialog refuses the user's closing, and Mono reports the close that setting its
                        // result makes as the user's: the service's own close goes through.
                        ((Form)dialog).FormClosing += (s, e) => e.Cancel &= dialog.DialogResult != DialogResult.OK;
                        _dialogThreadControl = threadControl;
                        _dialog = dialog;
                        created.Set();
                        dialog.ShowDialog();
                        dialog.Dispose();
                        threadControl.Dispose();
                    }) { IsBackground = true, Name = "BackgroundDialogService" };
                    _thread.SetApartmentState(ApartmentState.STA);
                    _thread.Start();
                    created.Wait();
                }
            }
        }

        /// <summary>
        /// Closes the dialog at the Hide that matches the first Show and waits until it is gone.
        /// </summary>
        public void Hide()
        {
            Thread thread;
            lock (_sync)
            {
                if (_showCount == 0 || --_showCount > 0)
                {
                    return;
                }

                // Closing it by its result, not by disposing it, enables again the windows that the modal dialog disabled.
                PostToDialog(dialog => dialog.DialogResult = DialogResult.OK);
                thread = _thread;
                _thread = null;
                _dialog = null;
                _dialogThreadControl = null;
            }

            thread.Join();
        }

        public void UpdateTitleIfShown(string title)
        {
            lock (_sync)
            {
                PostToDialog(dialog => dialog.Title = title);
            }
        }

        public void UpdatePercentageIfShown(int percentage)
        {
            lock (_sync)
            {
                PostToDialog(dialog => dialog.Percentage = percentage);
            }
        }

        public void Dispose()
        {
            lock (_sync)
            {
                _showCount = Math.Min(_showCount, 1);
            }

            Hide();
        }

        private void PostToDialog(Action<IBackgroundModalDialog> action)
        {
            var dialog = _dialog;
            _dialogThreadControl?.BeginInvoke(new Action(() => action(dialog)));
        }
    }
}
