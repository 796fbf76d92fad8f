using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.UI.Base.Dialogs;
using EvraRen.Utilities;

namespace EvraRen.UI.Base.TrialStart
{
    /// <summary>
    /// A program built on ProgramBase as EvraRen, LiteView and FLC Analysis are. "trial" starts as they do, up to the licence
    /// check; "main" drives what the licence check guards, the view factory and the main window. What it sees it writes to
    /// standard output.
    /// </summary>
    internal sealed class TrialProgram : ProgramBase
    {
        private TrialProgram() : base(false)
        {
        }

        [STAThread]
        private static int Main(string[] args)
        {
            using (var program = new TrialProgram())
            {
                if (args.FirstOrDefault() == "main")
                {
                    program.RunMainWindow();
                }
                else
                {
                    program.RunTrial();
                }
            }

            return 0;
        }

        private void RunTrial()
        {
            PrepareDefaults();

            // The user at the trial dialog: reads it and closes it.
            var user = new Timer { Interval = 200 };
            user.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.OfType<SplashScreenTrialDialog>().FirstOrDefault(form => form.Visible);
                if (dialog != null)
                {
                    user.Stop();
                    Console.WriteLine("title: " + dialog.Text);
                    Console.WriteLine("continue enabled: " + dialog.Controls.Find("_continue", true).Single().Enabled);
                    dialog.Close();
                }
            };
            user.Start();

            bool accepted = CheckLicenseOrRegister(AppTypesEnum.AppType.EvraRen);
            user.Dispose();
            Console.WriteLine("licence: " + (accepted ? "accepted" : "refused"));
        }

        private void RunMainWindow()
        {
            PrepareDefaults();
            ShowSplashScreen();

            var appUiServices = new SingleObjectContainer<IApplicationUiServices>();
            var viewFactory = CreateViewFactory(Assembly.GetExecutingAssembly(), appUiServices);
            RunApplication<ICommonApplicationMainView>(viewFactory);
            Console.WriteLine("finished");
        }

        protected override string GetSessionStartString() => "Started trial program";

        protected override string GetLogFilePath() => new AppFilePaths(RegistrationManager.Instance.CurrentMapper).LogFile;

        protected override void SaveSystemSettings()
        {
            Properties.Settings.Default.Save();
        }

        protected override ToolStripStatusLabel GetStatusLabelControl() => ((TrialMainWindow)MainForm).StatusLabel;

        protected override ToolStripProgressBar GetProgressBarControl() => ((TrialMainWindow)MainForm).ProgressBar;
    }
}
