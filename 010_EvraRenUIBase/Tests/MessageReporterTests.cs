using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Presenter.Base;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Base.Services;
using EvraRen.UI.Controls;
using NUnit.Framework;

namespace EvraRen.UI.Base.Tests
{
    /// <summary>
    /// The programs' message reporter over a main window: the progress dialog of blocking work and the reports queued
    /// behind it, and the yes/no question with its "do not show again" box.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class MessageReporterTests
    {
        [Test]
        public void BlockingWorkShowsTheProgressDialogAndReportsAfterIt()
        {
            using (var mainWindow = new Form())
            using (var reporter = new MessageReporter(false))
            {
                var status = new ToolStripStatusLabel();
                var progress = new ToolStripProgressBar();
                mainWindow.Controls.Add(new StatusStrip { Items = { status, progress } });
                mainWindow.Show();
                reporter.SetReportingObjects(mainWindow, status, progress);
                // Made once the main window stands: Mono ties a timer to the message queue of the thread that has one.
                using (var user = new UserAtTheScreen())
                {
                    string titleWhileBlocked = null;
                    int messagesWhileBlocked = -1;

                    reporter.RunBlockingWithReporting(() =>
                    {
                        reporter.ReportInfo("Done.", "done");
                        // The UI thread is busy here; the dialog lives on a thread of its own.
                        Thread.Sleep(300);
                        titleWhileBlocked = Application.OpenForms.OfType<SimpleProgressDialog>().Single().Title;
                        messagesWhileBlocked = user.Messages.Count;
                    }, "Working");

                    Assert.That(titleWhileBlocked, Is.EqualTo("Working"));
                    Assert.That(Application.OpenForms.OfType<SimpleProgressDialog>(), Is.Empty);
                    // The main window, which the modal dialog disabled, can be used again.
                    Assert.That(mainWindow.Enabled, Is.True);
                    Assert.That(messagesWhileBlocked, Is.EqualTo(0));
                    Assert.That(user.Messages, Is.EqualTo(new[] { UIBaseResources.info + ": Done." }));
                }
            }
        }

        [Test]
        public void YesNoQuestionGivesTheAnswerAndTheDoNotShowAgainBox()
        {
            using (var reporter = new MessageReporter(false))
            using (var user = new UserAtTheScreen()
                .Then<CustomMessageBox>(box =>
                {
                    UserAtTheScreen.Find<CheckBox>(box, "_doNotShowAgain").Checked = true;
                    UserAtTheScreen.Find<FlowLayoutPanel>(box, "_buttons").Controls.OfType<Button>()
                        .Single(button => button.Text == UIBaseResources.messageBoxYes).PerformClick();
                }))
            {
                var answer = reporter.AskYesNoQuestion("Overwrite?", true);

                Assert.That(user.Done, Is.True);
                Assert.That(answer.Result, Is.EqualTo(EnhancedDialogResult.Yes));
                Assert.That(answer.IsChecked, Is.True);
            }
        }
    }
}
