using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace EvraRen.UI.Base.Tests
{
    /// <summary>
    /// Plays the user at the modal windows that the code under test opens, on the UI thread: each step waits for its window
    /// to be the newest open form and acts on it once. Message boxes are read (Messages) and closed whenever they appear.
    /// </summary>
    internal sealed class UserAtTheScreen : IDisposable
    {
        private readonly Timer _timer = new Timer { Interval = 100 };
        private readonly Queue<Tuple<Func<Form, bool>, Action<Form>>> _steps = new Queue<Tuple<Func<Form, bool>, Action<Form>>>();

        public UserAtTheScreen()
        {
            _timer.Tick += (s, e) => Act();
            _timer.Start();
        }

        public List<string> Messages { get; } = new List<string>();

        public bool Done => _steps.Count == 0;

        public UserAtTheScreen Then<TForm>(Action<TForm> act) where TForm : Form
        {
            _steps.Enqueue(Tuple.Create<Func<Form, bool>, Action<Form>>(form => form is TForm, form => act((TForm)form)));
            return this;
        }

        /// <summary>Types the path into the file dialog that is open and accepts it.</summary>
        public UserAtTheScreen ThenChooseFile(string path)
        {
            _steps.Enqueue(Tuple.Create<Func<Form, bool>, Action<Form>>(
                form => form.GetType().Name == "DialogForm",
                form =>
                {
                    var fileNameLabel = form.Controls.OfType<Label>().First(label => label.Text == "File name:");
                    form.Controls.OfType<ComboBox>().First(box => Math.Abs(box.Top - fileNameLabel.Top) < 10).Text = path;
                    form.Controls.OfType<Button>().First(button => button.Text == "Open" || button.Text == "Save").PerformClick();
                }));
            return this;
        }

        public static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        public void Dispose()
        {
            _timer.Dispose();
        }

        private void Act()
        {
            var newest = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Visible);
            if (newest == null)
            {
                return;
            }

            if (newest.GetType().Name == "MessageBoxForm")
            {
                // Mono's message box draws its text itself and keeps it in this field.
                var text = newest.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                Messages.Add(newest.Text + ": " + (text?.GetValue(newest) ?? string.Empty));
                newest.Close();
                return;
            }

            if (_steps.Count > 0 && _steps.Peek().Item1(newest))
            {
                // Posted, not run in the tick: the timer does not tick again before its handler returns, and the action
                // may open a modal window.
                var act = _steps.Dequeue().Item2;
                newest.BeginInvoke(new Action(() => act(newest)));
            }
        }
    }
}
