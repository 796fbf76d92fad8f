using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.UI.Dialogs;
using EvraRen.UI.Panels.TestControl;
using FontMercury.Sharp;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The testing-machine panel (the main window's, which reads the licence, here in the main window's place) opens the
    /// testing procedures dialog from its Settings button: the dialog shows the procedures list and the procedure's
    /// editor, its name box, property grid and termination condition, each in sight and none over another.
    /// </summary>
    public class TestingProceduresTests : UiFixture
    {
        [Test]
        public void SettingsButton_OpensTheProceduresWithTheirEditorInSight()
        {
            var panel = new TestingMachineControlPanel();
            ShowInMainWindowPlace(panel);

            Rectangle[] parts = null;
            Rectangle client = Rectangle.Empty;
            User.At<TestingProceduresDialog>(dialog =>
            {
                Rectangle InDialog(Control c) => dialog.RectangleToClient(c.RectangleToScreen(c.ClientRectangle));
                var editor = User.All<TestProcedurePanel>(dialog).Single();
                var nameBox = User.All<TextBox>(editor).Single(box => box.Parent is TableLayoutPanel && box.Parent.Parent == editor);
                parts = new[]
                {
                    InDialog(User.All<ListBox>(dialog).Single()), InDialog(nameBox), InDialog(User.All<PropertyGrid>(editor).Single()),
                    InDialog(User.All<TestTerminationPanel>(editor).Single())
                };
                client = dialog.ClientRectangle;
                dialog.Close();
            });
            User.Find<IconButton>(panel, "_settings").PerformClick();

            Assert.That(parts, Is.Not.Null, string.Join(" | ", User.Errors));
            for (int i = 0; i < parts.Length; i++)
            {
                Assert.That(client.Contains(parts[i]) && parts[i].Height > 0, $"part {i} at {parts[i]} in {client}");
                for (int j = i + 1; j < parts.Length; j++)
                    Assert.That(parts[i].IntersectsWith(parts[j]), Is.False, $"part {i} at {parts[i]} over part {j} at {parts[j]}");
            }
        }
    }
}
