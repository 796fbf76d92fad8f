/*
 * Starts the LiteView application: it allows one instance at a time through a named system mutex,
 * prepares defaults, checks the license and a required feature, then shows the splash screen. Next
 * it builds the view factory and application services and runs the main window. Overrides of
 * base-class hooks supply the log path, the session banner and the status-bar controls. Once the
 * main form is shown, they open the default preset folder, and they dispose the services at the
 * end.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.LiteView.Services;
using EvraRen.UI.Base;
using EvraRen.UI.LiteView.Properties;
using EvraRen.Utilities;

namespace EvraRen.UI.LiteView
{
    public class Program : ProgramBase, IMercuryProgram
    {
        /// <summary>
        /// Fixed identifier that makes the mutex name the same in every process of this
        /// application.
        /// </summary>
        private static readonly string AppGuid = "0f863d08-8b57-4778-ad8e-4b584b4d9bd9";

        private LiteViewApplicationUiServices _appServices;
        private string _defaultPresetFolder;
        /// <summary>
        /// Guards against disposing `_appServices` twice.
        /// </summary>
        private bool _disposed;

        public Program() : base(false) { }

        /// <summary>
        /// The folder is stored before anything else so that `OnMainFormShown` can open it later.
        /// </summary>
        public void Run(string defaultPresetFolder, string args)
        {
            _defaultPresetFolder = defaultPresetFolder;

            // The `Global\` prefix puts the mutex in the machine-wide namespace, so a second
            // instance in another user session is also detected.
            using (var mutex = new Mutex(false, "Global\\" + AppGuid))
            {
                // A zero timeout returns at once; false means another process already holds the
                // mutex.
                if (!mutex.WaitOne(0, false))
                {
                    MessageBox.Show(string.Format(Base.Properties.UIBaseResources.instanceAlreadyRunning, RegistrationManager.Instance.CurrentMapper.ProductName));
#pragma warning disable CA1508
                    return;
#pragma warning restore CA1508
                }

                PrepareDefaults();

                // Each failed check returns inside the `using` block, so the mutex is disposed
                // before `Run` exits.
                if (!CheckLicenseOrRegister(AppTypesEnum.AppType.LiteView))
                {
                    return;
                }

                if (!RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.EquivilantDoseOnOnline))
                {
                    MessageBox.Show(Resources.licenseNotSupported);
                    return;
                }

                ShowSplashScreen();

                var ioServiceParams = Base.Properties.Settings.Default.IOServiceParameters;

                // The factory receives this container before the services exist; registering
                // `_appServices` afterwards lets the services be built from that same factory.
                var appUiServicesContainer = new SingleObjectContainer<Presenter.Base.Services.IApplicationUiServices>();
                var viewFactory = CreateViewFactory(Assembly.GetAssembly(GetType()), appUiServicesContainer);
                _appServices = new LiteViewApplicationUiServices(viewFactory, MessageReporter, ioServiceParams);
                appUiServicesContainer.Register(_appServices);

                // Blocks while the main window runs; the mutex stays held for that whole time.
                RunApplication<Presenter.LiteView.Windows.Views.IApplicationMainWindowView>(_appServices.ViewFactory);
            }
        }

        protected override string GetSessionStartString()
        {
            Version appVersion = Assembly.GetExecutingAssembly().GetName().Version;
            string prodName = RegistrationManager.Instance.CurrentMapper.ProductName;
            string bitness = "x64";

            return Environment.NewLine + "===============================================================================" + Environment.NewLine
                    + $"Started {prodName} LITEVIEW {bitness}, Version {appVersion.Major}.{appVersion.Minor}, Build Number {appVersion.Build}" + Environment.NewLine
                    + "===============================================================================";
        }

        protected override string GetLogFilePath() =>
            new AppFilePaths(RegistrationManager.Instance.CurrentMapper).LogFile;

        /// <summary>
        /// `MainForm` exists only after `RunApplication`. The cast assumes the main form is a
        /// `Windows.MainWindow`.
        /// </summary>
        protected override ToolStripStatusLabel GetStatusLabelControl()
        {
            if (MainForm == null)
            {
                throw new InvalidOperationException("RunApplication() must be called first.");
            }

            return ((Windows.MainWindow)MainForm).StatusLabel;
        }

        protected override ToolStripProgressBar GetProgressBarControl()
        {
            if (MainForm == null)
            {
                throw new InvalidOperationException("RunApplication() must be called first.");
            }

            return ((Windows.MainWindow)MainForm).ProgressBar;
        }

        /// <summary>
        /// The base handler runs first. Presets are opened only when a non-empty default folder was
        /// passed to `Run`.
        /// </summary>
        protected override void OnMainFormShown(object sender, EventArgs e)
        {
            base.OnMainFormShown(sender, e);

            if (!string.IsNullOrEmpty(_defaultPresetFolder))
            {
                ((Presenter.LiteView.Windows.Views.IApplicationMainWindowView)MainForm).ShowPresetsInFolderAndOpenFirst(_defaultPresetFolder);
            }
        }

        /// <summary>
        /// Depends on `Run` having created `_appServices` before the splash screen closes.
        /// </summary>
        protected override void OnSplashScreenClosed()
        {
            if (_appServices == null)
            {
                throw new InvalidOperationException("ApplicationUiServices have not been initialized.");
            }

            _appServices.ReportInitializationErrorsIfAny();
        }

        protected override void SaveSystemSettings()
        {
            // Nothing to do since no UI controls here make use use them.
        }


        /// <summary>
        /// Services are disposed only on an explicit dispose and only once, but `base.Dispose` runs
        /// on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    _appServices?.Dispose();
                }

                _disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
