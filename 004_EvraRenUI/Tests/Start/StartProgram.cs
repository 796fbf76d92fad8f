using System;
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
    /// check): the user resets the settings to the factory values and closes the dialog, which saves them. (EvraRen's
    /// start to its licence dialog is the launcher's test of /A:EvraRen, in 011.)
    /// </summary>
    internal static class StartProgram
    {
        [STAThread]
        private static int Main()
        {
            ThreadAccessChecker.SetCurrentThreadAsMainUiThread();
            EditSettings();
            return 0;
        }

        private static void EditSettings()
        {
            // The licence manager, as the program makes it, applies the licence's settings to the reset values.
            RegistrationManager.CreateInstance(null);
            var settings = Settings.Default.SystemParameters ?? new SystemSettings();
            Settings.Default.SystemParameters = settings;
            settings.ApplicationParameters.HashedPassword = PasswordHash.CreateHash("secret");
            settings.DebuggingParameters.DoNotAutoSaveProjects = true;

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
            RegistrationManager.DisposeInstance();
        }
    }
}
