using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.ExampleBrowser.Tests;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.UI.Controls;
using EvraRen.UI.Dialogs;
using NSubstitute;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The examples browser, as the main window's Examples menu item opens it, over the examples server of its
    /// setting; and the examples of its local folder when the server cannot be reached (of which it warns).
    /// </summary>
    public class ExamplesTests : UiFixture
    {
        /// <summary>
        /// The tree lists the server's examples of this version, a click on one shows its notes, Open on it (not yet
        /// downloaded) asks to download it and, answered No, leaves the browser open; Download then fetches it into the
        /// examples folder (its images unpacked), Refresh lists the examples again (the local source box keeps its
        /// place), and Open on another one, answered Yes, downloads it and closes the browser with the example that the
        /// main window opens; Download with nothing selected asks for a selection. The progress dialogs close when their
        /// work ends.
        /// </summary>
        [Test]
        public void ExamplesBrowser_DownloadsTheClickedExampleFromTheServer()
        {
            int major = typeof(ExamplesBrowser).Assembly.GetName().Version.Major;
            var paths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
            string remote = NewFolder(), local = NewFolder();
            string beamData = Path.Combine(remote, "Bending", "Beams", $"Data_Beam_v{major}");
            Write(Path.Combine(remote, "Bending", "Beams", $"Beam_v{major}.mpr"), "beam");
            Write(Path.Combine(beamData, "notes.rtf"), @"{\rtf1 A steel beam in bending.}");
            using (var zip = ZipFile.Open(Path.Combine(beamData, paths.ExampleImagesArchiveName), ZipArchiveMode.Create))
            using (var image = new StreamWriter(zip.CreateEntry("image_0.png").Open()))
                image.Write("picture");
            Write(Path.Combine(remote, "Tension", $"Coupon_v{major}.mpr"), "coupon");
            // Its data folder, which the download fetches with every example.
            Directory.CreateDirectory(Path.Combine(remote, "Tension", $"Data_Coupon_v{major}"));
            // A project file of another version.
            Write(Path.Combine(remote, "Tension", $"Old_v{major + 7}.mpr"), "old");
            var server = Track(new ExamplesServer(remote));
            var settings = new ExamplesSettings { ExamplesLocalPath = local, Url = server.Uri.AbsoluteUri };
            Services.MessageReporter.AskYesNoQuestion(null).ReturnsForAnyArgs(new CustomDialogResult<EnhancedDialogResult>(EnhancedDialogResult.No, false),
                new CustomDialogResult<EnhancedDialogResult>(EnhancedDialogResult.Yes, false));

            string[] listed = null;
            string notes = null;
            Rectangle afterRefresh = Rectangle.Empty, chooseAfterRefresh = Rectangle.Empty;
            int columnAfterRefresh = 0;
            bool stuck = false;
            User.At<ExamplesBrowser>(browser =>
            {
                User.Find<Button>(browser, "_downloadBtn").PerformClick();
                var tree = User.Find<TreeView>(browser, "_exampleList");
                listed = Flatten(tree.Nodes).Select(node => node.Text).ToArray();
                void Click(string example)
                {
                    var bounds = Flatten(tree.Nodes).First(node => node.Text == example).Bounds;
                    var at = new Point(bounds.X + 2, bounds.Y + bounds.Height / 2);
                    Mouse(tree, "OnMouseDown", at);
                    Mouse(tree, "OnMouseUp", at);
                }
                Click("Beam");
                notes = User.Find<RichTextBox>(browser, "_descriptionRTF").Text;
                User.Find<Button>(browser, "_openSelectedBtn").PerformClick();
                User.Find<Button>(browser, "_downloadBtn").PerformClick();
                User.Find<Button>(browser, "_refreshBtn").PerformClick();
                var localSource = User.Find<TextBox>(browser, "_localSource");
                var row = (TableLayoutPanel)localSource.Parent;
                afterRefresh = localSource.Bounds;
                columnAfterRefresh = row.GetColumnWidths()[row.GetColumn(localSource)] - localSource.Margin.Horizontal;
                chooseAfterRefresh = User.Find<Button>(browser, "_chooseLocalSource").Bounds;
                Click("Coupon");
                User.Find<Button>(browser, "_openSelectedBtn").PerformClick();
            });
            using (var guard = new Timer { Interval = 20000 })
            {
                // A window that does not close fails the test; hiding the windows ends their modal loops, so the run
                // goes on.
                guard.Tick += (s, e) =>
                {
                    stuck = true;
                    Application.OpenForms.Cast<Form>().Reverse().ToList().ForEach(form => form.Hide());
                };
                guard.Start();
                using (var browser = new ExamplesBrowser(settings, RegistrationManager.Instance.CurrentMapper, Services.MessageReporter, paths))
                {
                    var result = browser.ShowDialog();
                    Assert.That(stuck, Is.False, "A window did not close.");
                    Assert.That(result, Is.EqualTo(DialogResult.OK), string.Join(" | ", User.Errors.Concat(Messages)));
                    Assert.That(listed, Is.EqualTo(new[] { "Bending", "Beams", "Beam", "Tension", "Coupon" }));
                    Assert.That(notes, Does.Contain("A steel beam in bending."));
                    // Refresh themes the shown browser again; the local source box keeps its column's width beside its
                    // button.
                    Assert.That(afterRefresh.Width, Is.EqualTo(columnAfterRefresh).And.GreaterThan(100));
                    Assert.That(chooseAfterRefresh.IntersectsWith(afterRefresh), Is.False, $"{chooseAfterRefresh} over {afterRefresh}");
                    Assert.That(Messages, Is.EqualTo(new[] { "Select an example first." }));
                    Services.MessageReporter.Received(2).AskYesNoQuestion("This example is not downloaded yet. Do you want to download it?");
                    string beamFolder = Path.Combine(local, "Bending", "Beams");
                    Assert.That(File.ReadAllText(Path.Combine(beamFolder, $"Beam_v{major}.mpr")), Is.EqualTo("beam"));
                    Assert.That(Directory.GetFiles(Path.Combine(beamFolder, $"Data_Beam_v{major}")).Select(Path.GetFileName),
                        Is.EquivalentTo(new[] { "notes.rtf", "image_0.png" }));
                    // The main window opens the selected example.
                    Assert.That(File.ReadAllText(browser.SelectedExampleLocalPath), Is.EqualTo("coupon"));
                }
            }
        }

        [Test]
        public void ExamplesBrowser_ListsTheLocalExamples_WhenTheServerIsUnreachable()
        {
            string local = NewFolder();
            int major = typeof(ExamplesBrowser).Assembly.GetName().Version.Major;
            string category = Path.Combine(local, "Measure", "Protein");
            Directory.CreateDirectory(category);
            File.WriteAllBytes(Path.Combine(category, $"Go_v{major}.mpr"), new byte[] { 1, 2, 3 });
            var settings = new ExamplesSettings { ExamplesLocalPath = local, Url = "http://127.0.0.1:9/" };
            using (var browser = new ExamplesBrowser(settings, RegistrationManager.Instance.CurrentMapper, Services.MessageReporter,
                       new AppFilePaths(RegistrationManager.Instance.CurrentMapper)))
            {
                var tree = User.Find<TreeView>(browser, "_exampleList");
                // The list is filled when the initialization reports back to the UI thread.
                WaitFor(() => tree.Nodes.Count > 0);
                var names = Flatten(tree.Nodes).Select(node => node.Text).ToArray();

                Assert.That(names, Does.Contain("Measure"));
                Assert.That(names, Does.Contain("Protein"));
                Assert.That(names.Any(name => name.StartsWith("Go")), Is.True, string.Join(", ", names));
                Assert.That(Messages, Has.Count.EqualTo(1));
            }
        }

        private static void Write(string path, string content)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, content);
        }

        /// <summary>
        /// The user's mouse over a control, in its own coordinates.
        /// </summary>
        private static void Mouse(Control control, string handler, Point at) =>
            typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { new MouseEventArgs(MouseButtons.Left, 1, at.X, at.Y, 0) });

        private static IEnumerable<TreeNode> Flatten(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(Flatten(node.Nodes)));
    }
}
