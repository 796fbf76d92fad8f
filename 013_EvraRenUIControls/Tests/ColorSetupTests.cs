/*
 * These tests drive real WinForms controls on an STA thread against the static state of
 * ColorSetupFactory. Each test installs a fresh theme list, and the teardown clears it again. The
 * first test checks the colours the factory gives a form's label, nested text box, group, tab and
 * icon button, including the change when the button is enabled. The second opens the theme editor,
 * changes two settings from its Shown handler, saves and presses OK, then checks the result list,
 * the saved list and the unchanged copy.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.Settings.Themes;
using EvraRen.UI.Controls.ColorSetup;
using EvraRen.UI.Windows;
using FontMercury.Sharp;
using NUnit.Framework;

namespace EvraRen.UI.Controls.Tests
{
    /// <summary>
    /// Colour themes: applied to a window and its controls by ColorSetupFactory, edited and saved
    /// in ColorSetupForm.
    /// </summary>
    [TestFixture, Apartment(ApartmentState.STA)]
    public class ColorSetupTests
    {
        private static List<ColorSettingsParameters> Themes()
        {
            var dark = MercuryColorThemeDark.GetSettings();
            // Only the dark entry is marked as default. The form test expects the factory to
            // choose it, and the editor test finds the edited theme in the result by this mark.
            dark.IsDefaultTheme = true;
            return new List<ColorSettingsParameters>
            {
                (ColorSettingsParameters)MercuryColorThemeLight.GetSettings().Clone(),
                (ColorSettingsParameters)dark.Clone(),
                (ColorSettingsParameters)MercuryColorThemeCustom.GetSettings().Clone()
            };
        }

        [TearDown]
        public void ForgetTheme()
        {
            // Both values are static and outlive a test, so they are reset here, leaving an empty
            // list rather than null.
            ColorSetupFactory.CurrentColorSettings = null;
            ColorSetupFactory.CurrentColorSettingsList = new List<ColorSettingsParameters>();
        }

        [Test]
        public void FactoryAppliesTheDefaultThemeToAFormAndFollowsEnabledChanges()
        {
            ColorSetupFactory.CurrentColorSettingsList = Themes();
            using (var form = new Form())
            {
                var label = new Label { Text = "Label" };
                var textBox = new TextBox();
                // The assertions expect canvas-button colours for this button, which carries the
                // CanvasButton tag. It starts disabled, so the disabled background is checked
                // before enabling.
                var canvasButton = new IconButton { Tag = "CanvasButton", IconChar = IconChar.Crosshairs, Enabled = false };
                var group = new CollapsibleGroupControl { Text = "Group", Image = IconChar.Camera };
                // The text box sits inside the group's working area, so its colour matches only if
                // the factory reaches nested controls.
                group.WorkingArea.Controls.Add(textBox);
                var tabs = new EnhancedTabControl { Size = new Size(200, 100) };
                tabs.TabPages.Add("Tab");
                form.Controls.AddRange(new Control[] { label, canvasButton, group, tabs });

                ColorSetupFactory.SetFormColorSettings(form);

                // Applying the theme set the factory's current theme, and all expected colours are
                // read from that object.
                ColorSettingsParameters dark = ColorSetupFactory.CurrentColorSettings;
                Assert.That(dark.CurrentTheme, Is.EqualTo(ColorSettingsParameters.ColorSettingsTheme.Dark));
                Assert.That(label.ForeColor.ToArgb(), Is.EqualTo(dark.LabelForeColor));
                Assert.That(textBox.BackColor.ToArgb(), Is.EqualTo(dark.TextBoxBackColor));
                Assert.That(group.BackColor.ToArgb(), Is.EqualTo(dark.MenuSideBackColor));
                Assert.That(group.ImageSize, Is.EqualTo(dark.MenuSideIconSize));
                Assert.That(canvasButton.BackColor.ToArgb(), Is.EqualTo(dark.CanvasIconButtonBackgroundColorDisabled));
                // The tab colour only shows when the tab strip is painted, so the form is shown
                // and messages are pumped before the strip is drawn into a bitmap.
                form.Show();
                Application.DoEvents();
                using (var picture = new Bitmap(tabs.Width, tabs.Height))
                {
                    tabs.DrawToBitmap(picture, new Rectangle(Point.Empty, tabs.Size));
                    Rectangle tab = tabs.GetTabRect(0);
                    // The pixel two in from the tab's top-left corner is taken as the active tab's
                    // fill, clear of its border.
                    Assert.That(picture.GetPixel(tab.Left + 2, tab.Top + 2).ToArgb(), Is.EqualTo(dark.TabControlBrushActive));
                }

                // Enabling the button after the theme was applied must switch it to the enabled
                // background and icon colours.
                canvasButton.Enabled = true;
                Assert.That(canvasButton.BackColor.ToArgb(), Is.EqualTo(dark.CanvasIconButtonBackgroundColor));
                Assert.That(canvasButton.IconColor.ToArgb(), Is.EqualTo(dark.CanvasIconButtonIconColor));
            }
        }

        [Test]
        public void ColorSetupFormEditsAColourAndSavesTheList()
        {
            List<ColorSettingsParameters> themes = Themes();
            ColorSetupFactory.CurrentColorSettingsList = themes;
            List<ColorSettingsParameters> saved = null;
            var result = new List<ColorSettingsParameters>();
            using (var form = new ColorSetupForm())
            {
                form.OnColorSettingsSave += (s, e) => saved = (List<ColorSettingsParameters>)s;
                form.Shown += (s, e) =>
                {
                    // Controls are found by name, searching nested controls too. Single fails the
                    // test if a name is missing or appears twice.
                    var labelColor = (ComboBox)form.Controls.Find("labelForeColorComboBox", true).Single();
                    labelColor.SelectedItem = Color.Gold;
                    var bold = (CheckBox)form.Controls.Find("iconButtonForegroundIsBoldCheckBox", true).Single();
                    bold.Checked = !bold.Checked;
                    ((Button)form.Controls.Find("_saveButton", true).Single()).PerformClick();
                    ((Button)form.Controls.Find("_okIconButton", true).Single()).PerformClick();
                };

                // This is read before the form runs, because the edit may change this theme
                // object.
                bool wasBold = themes[1].IconButtonForegroundIsBold;
                Assert.That(form.Show(themes, ref result), Is.EqualTo(DialogResult.OK));

                ColorSettingsParameters edited = result.Single(c => c.IsDefaultTheme);
                Assert.That(edited.CurrentTheme, Is.EqualTo(ColorSettingsParameters.ColorSettingsTheme.Dark));
                Assert.That(edited.LabelForeColor, Is.EqualTo(Color.Gold.ToArgb()));
                Assert.That(edited.IconButtonForegroundIsBold, Is.Not.EqualTo(wasBold));
                // The save event hands back the very list that was given to the form.
                Assert.That(saved, Is.SameAs(themes));
                // The unchanged copy still holds the label colour from before the edit.
                Assert.That(form.UnchangedColorSettings.LabelForeColor, Is.Not.EqualTo(Color.Gold.ToArgb()));
            }
        }
    }
}
