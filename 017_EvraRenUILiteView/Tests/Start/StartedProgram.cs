using System;
using System.Linq;
using System.Windows.Forms;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Dialogs;
using EvraRen.Utilities;

namespace EvraRen.UI.LiteView.Start
{
    /// <summary>
    /// LiteView as the launcher starts it for /A:LiteView: the program made, run with the input folder and the tool's
    /// arguments (none here), then disposed. The user at the screen writes what the licence dialog shows to standard
    /// output and closes it.
    /// </summary>
    internal static class StartedProgram
    {
        [STAThread]
        private static int Main()
        {
            ThreadAccessChecker.SetCurrentThreadAsMainUiThread();
            var user = new Timer { Interval = 200 };
            user.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<SplashScreenTrialDialog>().FirstOrDefault(form => form.Visible);
                if (dialog != null)
                {
                    user.Stop();
                    Console.WriteLine("licence dialog: " + dialog.Text + ", continue enabled: " + dialog.Controls.Find("_continue", true).Single().Enabled);
                    dialog.Close();
                }
            };
            user.Start();

            IMercuryProgram program = new Program();
            program.Run(null, null);
            ((IDisposable)program).Dispose();

            user.Dispose();
            Console.WriteLine("returned");
            return 0;
        }
    }
}
