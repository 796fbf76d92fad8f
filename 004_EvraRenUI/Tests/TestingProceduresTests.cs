using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using EvraRen.UI.Dialogs;
using EvraRen.UI.Panels.TestControl;
using FontMercury.Sharp;
using NUnit.Framework;

namespace EvraRen.UI.Tests
{
    /// <summary>
    /// The testing-machine panel (the main window's, which reads the licence, here in the main window's place) opens the
    /// testing procedures dialog from its Settings button: the dialog shows the procedures list and the procedure's
    /// editor, its name box, property grid and termination condition, each in sight and none over another. The grid offers
    /// no entry for the name or the termination, which have their own boxes: what the user types there is saved and shown
    /// when the dialog opens again.
    /// </summary>
    public class TestingProceduresTests : UiFixture
    {
        [Test]
        public void SettingsButton_OpensTheProceduresWithTheirEditorInSight()
        {
            // As the start does: the program's folders, where the testing procedures are kept.
            new AppFilePaths(RegistrationManager.Instance.CurrentMapper).PrepareFolders();
            var panel = new TestingMachineControlPanel();
            ShowInMainWindowPlace(panel);

            Rectangle[] parts = null;
            Rectangle client = Rectangle.Empty;
            string[] gridEntries = null;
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
                GridItem root = User.All<PropertyGrid>(editor).Single().SelectedGridItem;
                while (root.Parent != null)
                    root = root.Parent;
                gridEntries = root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>()).Select(item => item.Label).ToArray();
                nameBox.Text = "Tensile 12";
                User.Find<CheckBox>(editor, "_enableChannelSupervision").Checked = true;
                User.Find<NumericUpDown>(editor, "_supervisionLimit").Value = 50;
                // Closing asks whether to save the changes: the user answers Yes.
                User.At<Form>(box => User.All<Button>(box).Single(button => button.Text.Replace("&", "") == "Yes").PerformClick(),
                    box => box.GetType().Name == "MessageBoxForm");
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
            Assert.That(gridEntries, Is.Not.Empty.And.None.EqualTo("Name").And.None.EqualTo("ChannelSupervision"));

            string name = null;
            bool terminates = false;
            decimal limit = 0;
            User.At<TestingProceduresDialog>(dialog =>
            {
                name = User.All<TestProcedurePanel>(dialog).Single().ProcedureName;
                terminates = User.Find<CheckBox>(dialog, "_enableChannelSupervision").Checked;
                limit = User.Find<NumericUpDown>(dialog, "_supervisionLimit").Value;
                dialog.Close();
            });
            User.Find<IconButton>(panel, "_settings").PerformClick();
            Assert.That((name, terminates, limit), Is.EqualTo(("Tensile 12", true, 50m)), string.Join(" | ", User.Errors));
        }
    }
}
