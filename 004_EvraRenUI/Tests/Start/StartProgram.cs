using System;
using System.Linq;
using System.Windows.Forms;
using EvraRen.UI.Base.Dialogs;
using EvraRen.Utilities;

namespace EvraRen.UI.Start
{
    /// <summary>
    /// Starts EvraRen as the launcher does for /A:EvraRen (Program.Run with the project file to open). The user at the
    /// screen: the licence dialog's title is written to standard output and the dialog is closed.
    /// </summary>
    internal static class StartProgram
    {
        [STAThread]
        private static int Main(string[] args)
        {
            ThreadAccessChecker.SetCurrentThreadAsMainUiThread();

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
    }
}
