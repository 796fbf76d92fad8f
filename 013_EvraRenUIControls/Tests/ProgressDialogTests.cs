/*
 * Shows a progress dialog modally. From its Shown handler, a background job raises the bar from 10
 * to 50 through InvokeIfRequired while the handler pumps messages, and then Cancel is clicked. The
 * test checks the Cancel result, that the bar reached 50, and that the label is unchanged.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using NUnit.Framework;

namespace EvraRen.UI.Controls.Tests
{
    [TestFixture, Apartment(ApartmentState.STA)]
    public class ProgressDialogTests
    {
        [Test]
        public void ProgressDialogShowsTheProgressOfABackgroundJobAndCancels()
        {
            using (var dialog = new ProgressDialog())
            using (var firstHalfDone = new ManualResetEventSlim())
            {
                var job = new CancellationTokenSource();
                int shownProgress = -1;
                dialog.MainLabel.Text = "Downloading";
                dialog.Shown += (s, e) =>
                {
                    // The job reports on the dialog's thread, as ExamplesBrowser's download does.
                    Task.Run(() =>
                    {
                        for (int percent = 10; percent <= 50 && !job.IsCancellationRequested; percent += 10)
                        {
                            dialog.InvokeIfRequired(() => dialog.ProgressBar.Value = percent);
                        }
                        dialog.InvokeIfRequired(() => shownProgress = dialog.ProgressBar.Value, true);
                        firstHalfDone.Set();
                    });
                    // The Shown handler runs on the UI thread, so it must keep pumping messages,
                    // or the job's invoked updates could not run.
                    while (!firstHalfDone.IsSet)
                    {
                        Application.DoEvents();
                    }
                    // One more pump handles anything still queued after the event was set.
                    Application.DoEvents();
                    ((Button)dialog.CancelButton).PerformClick();
                };

                Assert.That(dialog.ShowDialog(), Is.EqualTo(DialogResult.Cancel));
                job.Cancel();
                Assert.That(shownProgress, Is.EqualTo(50));
                Assert.That(dialog.MainLabel.Text, Is.EqualTo("Downloading"));
            }
        }
    }
}
