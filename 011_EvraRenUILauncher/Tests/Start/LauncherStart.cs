using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvraRen.UI.Base.Dialogs;

namespace EvraRen.UI.Launcher.Start
{
    /// <summary>
    /// Runs the launcher's Main, which reads this program's command line. The user at the screen writes the first line of
    /// each message box and the title of the licence dialog to standard output and closes them.
    /// </summary>
    internal static class LauncherStart
    {
        [STAThread]
        private static int Main()
        {
            var user = new Timer { Interval = 200 };
            user.Tick += (s, e) =>
            {
                var form = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                if (form?.GetType().Name == "MessageBoxForm")
                {
                    // Mono's message box keeps its text in this field.
                    var text = (string)form.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                    Console.WriteLine("message: " + text.Split('\n')[0]);
                    form.Close();
                }
                else if (form is SplashScreenTrialDialog)
                {
                    Console.WriteLine("licence dialog: " + form.Text);
                    form.Close();
                }
            };
            user.Start();

            Assembly.Load("UI.Launcher").EntryPoint.Invoke(null, null);

            user.Dispose();
            Console.WriteLine("ended");
            return 0;
        }
    }
}
