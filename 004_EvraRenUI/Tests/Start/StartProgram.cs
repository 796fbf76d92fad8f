using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.UI.Dialogs;
using Settings = EvraRen.UI.Base.Properties.Settings;
using EvraRen.Utilities;

namespace EvraRen.UI.Start
{
    /// <summary>
    /// Opens the system settings dialog over the user settings, as the main window's menu does (behind the licence
    /// check): the user resets the settings to the factory values and closes the dialog, which saves them; with the
    /// argument <c>grid</c> the user changes a value in the dialog's grid instead. (EvraRen's start to its licence
    /// dialog is the launcher's test of /A:EvraRen, in 011.)
    /// </summary>
    internal static class StartProgram
    {
        [STAThread]
        private static int Main(string[] args)
        {
            ThreadAccessChecker.SetCurrentThreadAsMainUiThread();
            if (args.FirstOrDefault() == "grid")
                EditInGrid();
            else
                EditSettings();
            return 0;
        }

        /// <summary>
        /// The user at the screen expands the application parameters in the grid and types a UI refresh rate when idle
        /// out of its range (the message that refuses it is printed and closed), then one within it, and closes the
        /// dialog.
        /// </summary>
        private static void EditInGrid()
        {
            RegistrationManager.CreateInstance(null);
            // As the program's start does before any view is made.
            SystemSettings.InitializeBrowsableAttributes(true);
            var settings = Settings.Default.SystemParameters ?? new SystemSettings();
            Settings.Default.SystemParameters = settings;

            bool edited = false;
            var user = new Timer { Interval = 200 };
            user.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && form.GetType().Name == "MessageBoxForm");
                var dialog = Application.OpenForms.OfType<SettingsDialog>().FirstOrDefault(form => form.Visible);
                if (box != null)
                {
                    // Mono's message box keeps its text in this field.
                    var text = box.GetType().GetField("msgbox_text", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
                    Console.WriteLine("message: " + text?.GetValue(box));
                    box.Close();
                }
                else if (dialog != null && !edited)
                {
                    edited = true;
                    dialog.BeginInvoke(new Action(() =>
                    {
                        try
                        {
                            TypeRate(dialog);
                        }
                        catch (Exception ex)
                        {
                            // The test then fails on what the user met instead of waiting for the dialog.
                            Console.WriteLine(ex);
                            dialog.Close();
                        }
                    }));
                }
            };
            user.Start();
            using (var dialog = new SettingsDialog(settings))
            {
                dialog.ShowDialog();
            }

            user.Dispose();
            Console.WriteLine("UI refresh rate when idle: " + settings.ApplicationParameters.UiRefreshRateHzWhenIdle);
            RegistrationManager.DisposeInstance();
        }

        private static void TypeRate(SettingsDialog dialog)
        {
            var grid = dialog.Controls.Find("_systemSettingsDisplay", true).Single().Controls.OfType<PropertyGrid>().Single();
            GridItem root = grid.SelectedGridItem;
            while (root.Parent != null)
                root = root.Parent;
            var parameters = root.GridItems.Cast<GridItem>().SelectMany(category => category.GridItems.Cast<GridItem>())
                .Single(item => item.Label == "Application parameters");
            parameters.Expanded = true;
            var items = parameters.GridItems.Cast<GridItem>().ToList();
            Console.WriteLine("application parameters: " + string.Join(", ", items.Select(item => item.Label)));

            foreach (string rate in new[] { "20", "12" })
            {
                // Selects the rate, types it and presses Enter.
                items.Single(item => item.Label == "UI refresh rate Hz when idle").Select();
                var box = Controls<TextBox>(grid).Single(textBox => textBox.Visible);
                box.Text = rate;
                var enter = Message.Create(box.Handle, 0x0100, (IntPtr)Keys.Enter, IntPtr.Zero);
                box.PreProcessMessage(ref enter);
                Console.WriteLine("shown: " + parameters.GridItems.Cast<GridItem>().Single(item => item.Label == "UI refresh rate Hz when idle").Value);
            }

            ((Button)dialog.Controls.Find("_close", true).Single()).PerformClick();
        }

        private static IEnumerable<T> Controls<T>(Control parent) where T : Control =>
            parent.Controls.Cast<Control>().SelectMany(c => (c is T t ? new[] { t } : new T[0]).Concat(Controls<T>(c)));

        private static void EditSettings()
        {
            // The licence manager, as the program makes it, applies the licence's settings to the reset values.
            RegistrationManager.CreateInstance(null);
            var settings = Settings.Default.SystemParameters ?? new SystemSettings();
            Settings.Default.SystemParameters = settings;
            settings.ApplicationParameters.HashedPassword = PasswordHash.CreateHash("secret");
            settings.DebuggingParameters.DoNotAutoSaveProjects = true;
            Console.WriteLine("UI refresh rate when idle, loaded: " + settings.ApplicationParameters.UiRefreshRateHzWhenIdle);

            // The user at the screen: resets the settings, closes the message that confirms it, then the dialog.
            bool reset = false;
            var user = new Timer { Interval = 200 };
            user.Tick += (s, e) =>
            {
                var box = Application.OpenForms.Cast<Form>().FirstOrDefault(form => form.Visible && form.GetType().Name == "MessageBoxForm");
                var dialog = Application.OpenForms.OfType<SettingsDialog>().FirstOrDefault(form => form.Visible);
                if (box != null)
                {
                    box.Close();
                }
                else if (dialog != null && !reset)
                {
                    reset = true;
                    dialog.BeginInvoke(new Action(() => ((Button)dialog.Controls.Find("_systemSettingsFactoryResetBtn", true).Single()).PerformClick()));
                }
                else
                {
                    dialog?.Close();
                }
            };
            user.Start();
            using (var dialog = new SettingsDialog(settings))
            {
                dialog.ShowDialog();
            }

            user.Dispose();
            Console.WriteLine("do not auto-save projects: " + settings.DebuggingParameters.DoNotAutoSaveProjects);
            Console.WriteLine("UI refresh rate when idle: " + settings.ApplicationParameters.UiRefreshRateHzWhenIdle);
            RegistrationManager.DisposeInstance();
        }
    }
}
