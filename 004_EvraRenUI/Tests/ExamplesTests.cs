using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.UI.Dialogs;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// Job 6: the examples browser, as the main window's Examples menu item opens it, lists the examples of its local
    /// folder when the examples server cannot be reached (of which it warns).
    /// </summary>
    public class ExamplesTests : UiFixture
    {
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

        private static IEnumerable<TreeNode> Flatten(TreeNodeCollection nodes) =>
            nodes.Cast<TreeNode>().SelectMany(node => new[] { node }.Concat(Flatten(node.Nodes)));
    }
}
