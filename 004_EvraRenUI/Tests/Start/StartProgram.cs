using System;
using System.Linq;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.UI.Base.Dialogs;
using EvraRen.UI.Dialogs;
using Settings = EvraRen.UI.Base.Properties.Settings;
using EvraRen.Utilities;

namespace EvraRen.UI.Start
{
    /// <summary>
    /// Starts EvraRen as the launcher does for /A:EvraRen (Program.Run with the project file to open). The user at the
    /// screen: the licence dialog's title is written to standard output and the dialog is closed. With "settings" it
    /// opens the system settings dialog over the user settings, as the main window's menu does (behind the licence
    /// check): the user resets the settings to the factory values and closes the dialog, which saves them.
    /// </summary>
    internal static class StartProgram
    {
        [STAThread]
        private static int Main(string[] args)
        {
            ThreadAccessChecker.SetCurrentThreadAsMainUiThread();
            if (args.FirstOrDefault() == "settings")
            {
                EditSettings();
                return 0;
            }

            var user = new Timer { Interval = 200 };
            user.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<SplashScreenTrialDialog>().FirstOrDefault(form => form.Visible);
                if (dialog != null)
                {
                    user.Stop();
                    Console.WriteLine("licence dialog: " + dialog.Text);
                    dialog.Close();
                }
            };
            user.Start();

            using (var program = new Program(false))
            {
                program.Run(args.FirstOrDefault());
            }

            user.Dispose();
            Console.WriteLine("ended");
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
