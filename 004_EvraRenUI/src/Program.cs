using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using InputOutputHelper;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.UI.Base;
using EvraRen.UI.Base.Dialogs;
using EvraRen.UI.Base.Properties;
using EvraRen.UI.Windows;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Application = System.Windows.Forms.Application;
using Settings = EvraRen.UI.Base.Properties.Settings;

// ReSharper disable LocalizableElement

namespace EvraRen.UI
{
    /// <summary>
    /// Starts and runs the application.
    /// </summary>
    public class Program : ProgramBase, IMercuryProgram, IDisposable
    {
        #region Fields
        /// <summary>
        /// Programmatic ID of the window message for showing the application.
        /// </summary>
        public static readonly int ShowWindowMessage = NativeMethods.RegisterWindowMessage("WM_SHOW_WINDOW");

        /// <summary>
        /// Programmatic ID of the window message for loading a project from a memory mapped file.
        /// </summary>
        public static readonly int LoadProjectMessage = NativeMethods.RegisterWindowMessage("WM_LOAD_PROJECT");

        /// <summary>
        /// The name for passing a project filename to an existing instance of the application.
        /// </summary>
        public static readonly string MemoryMappedFileName = "EvraRenMemoryMapFile";

        private static readonly string AppGuid = "0f863d08-8b57-4778-ad8e-4b584b4d9bd9";
        private string _startProjectFile;
        private bool _disposed;
        private Mutex _mutex;
        private EvraRenApplicationUiServices _appServices;
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the <see cref="Program"/> class.
        /// </summary>
        public Program(bool useSilentMode) : base(useSilentMode) {}
        #endregion

        #region Methods
        /// <summary>
        /// Ensures a single running instance, checks the license and the password, creates the application services
        /// and runs the main window.
        /// </summary>
        /// <param name="startProjectFile">Optional project filename.</param>
        /// <param name="apiCredentials">The communication parameters of the API interface, e.g. COM15 .</param>
        public void Run(string startProjectFile = null, string apiCredentials = null)
        {
            _startProjectFile = startProjectFile;

            // The "Global\" prefix makes the mutex visible across all sessions on the machine.
            // WaitOne(0) returns at once, so any copy that cannot take the mutex treats itself as
            // a second launch and never reaches the licence check.
            _mutex = new Mutex(false, "Global\\" + AppGuid);
            if (!_mutex.WaitOne(0, false))
            {
                // Notify the existing application that it should be shown.
                NativeMethods.PostMessage((IntPtr)0xFFFF, ShowWindowMessage, IntPtr.Zero,
                                          IntPtr.Zero);

                // The file name is written as a length-prefixed BinaryWriter string into a
                // 1024-byte map named MemoryMappedFileName. The running copy reads it after it
                // gets LoadProjectMessage.
                if (!string.IsNullOrEmpty(startProjectFile))
                {
                    using MemoryMappedFile mm = MemoryMappedFile.CreateOrOpen(MemoryMappedFileName, 1024);

                    // Disposing the view stream flushes the written name into the map before
                    // LoadProjectMessage is posted.
                    using (var ms = mm.CreateViewStream())
                    {
                        var bw = new BinaryWriter(ms);
                        bw.Write(startProjectFile);
                    }

                    // Notify the existing application that it should load the project.
                    NativeMethods.PostMessage((IntPtr)0xFFFF, LoadProjectMessage, IntPtr.Zero,
                                              IntPtr.Zero);

                    // Give the existing application time to process the message.
                    Thread.Sleep(10000);
                }

                // The map is disposed only when this block ends, after the sleep. A map created
                // this way exists only while a handle to it is open, so this copy holds it for 10
                // seconds to give the running copy time to open it.
                return;
            }

            PrepareDefaults();

            // The product name is matched with '-' replaced by '_', ignoring case. The parse
            // result is not checked, so an unmatched name leaves appType at the default value of
            // AppType.
            Enum.TryParse(RegistrationManager.Instance.CurrentMapper.ProductName.Replace("-", "_"), true,
                          out AppTypesEnum.AppType appType);

            if (!base.CheckLicenseOrRegister(appType))
            {
                return;
            }

            SystemSettings settings = SettingsLocator.Instance.GetSettings<SystemSettings>();

            // An empty stored password turns the request off for good and saves that choice, so
            // later starts skip this branch.
            if (settings.ApplicationParameters.RequestPassword)
            {
                // If the password is empty simply start the application.
                if (PasswordHash.ValidatePassword(string.Empty, settings.ApplicationParameters.HashedPassword))
                {
                    settings.ApplicationParameters.RequestPassword = false;
                    SettingsLocator.Instance.CommitChangesInSettings<SystemSettings>();
                }
                // Otherwise (with password) ask for password.
                else if (settings.ApplicationParameters.RequestPasswordOnStart)
                {
                    using var loginForm = new LoginForm();
                    // The dialog blocks until the user closes it. Only PasswordValid decides what
                    // happens next.
                    loginForm.ShowDialog();

                    if (!loginForm.PasswordValid)
                    {
                        // A failed or cancelled login either starts the UI with restricted access
                        // or ends Run before any services are created.
                        if (settings.ApplicationParameters.AllowRestrictedAccess)
                        {
                            RegistrationManager.Instance.IsUiAccessRestricted = true;
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    // A password is set but is not asked for at start, so the UI always opens
                    // restricted.
                    RegistrationManager.Instance.IsUiAccessRestricted = true;
                }
            }

            // Settings are saved only when the licence actually changed a value.
            if (settings.AssignLicenseSpecificParameters())
            {
                SettingsLocator.Instance.CommitChangesInSettings<SystemSettings>();
            }

            // These run before any view is created, so property grids see the browsable state that
            // matches the licence.
            SystemSettings.InitializeBrowsableAttributes(true);
            PresentationSettings.InitializeBrowsableAttributes(true);
            ComputationSettings.InitializeBrowsableAttributes(true);

            // In silent mode the camera library dialog is never shown, even for licensed users.
            if (!MessageReporter.SilentMode)
            {
                ShowSelectCameraLibrariesDialog();
            }

            ShowSplashScreen();

            IOServiceParameters serviceParamsList = Settings.Default.IOServiceParameters
                                                 ?? new IOServiceParameters();

            // The view factory gets the container while it is still empty. The services are
            // registered into it further down, once they exist, because building them needs this
            // factory.
            var appServicesContainer = new SingleObjectContainer<IApplicationUiServices>();
            IViewFactory viewFactory = CreateViewFactory(Assembly.GetAssembly(GetType()), appServicesContainer);
            if (!string.IsNullOrEmpty(apiCredentials))
            {
                if (TryParseApiComParameters(apiCredentials, out DigitalConnectionParameters connectionParameters) ||
                    TryParseApiTcpParameters(apiCredentials, out connectionParameters))
                {
                    // The first saved API service is reused so that its other saved settings are
                    // kept. Only its connection is replaced.
                    var apiService = serviceParamsList.ServiceParametersList.OfType<ApiServiceParameters>().FirstOrDefault();
                    if (apiService == null)
                    {
                        apiService = new ApiServiceParameters();
                        serviceParamsList.ServiceParametersList.Add(apiService);
                    }

                    apiService.ConnectionParameters = connectionParameters;
                    // This marks the service as running when the application last closed, the same
                    // flag that SaveIoServiceParameters writes.
                    apiService.RanBeforeAppClosing = true;
                }
            }

            _appServices = new EvraRenApplicationUiServices(viewFactory, MessageReporter, GetTesters32BExe(), serviceParamsList);

            // Remove mobile API if no license is available.
            foreach (IService serv in _appServices.IoServiceManager.Services
                                                  .ToList())
            {
                // An exact type match is used, so types derived from ApiMobileServiceParameters
                // are not removed here.
                if ((serv.ServiceParameters.GetType() == typeof(ApiMobileServiceParameters)) &&
                    !RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.MobileApp))
                {
                    _appServices.IoServiceManager.DeleteService(serv);
                }
            }

            appServicesContainer.Register(_appServices);

            // This blocks until the main window closes.
            RunApplication<IApplicationMainWindowView>(_appServices.ViewFactory);
        }

        internal static bool TryParseApiComParameters(string apiCredentials, out DigitalConnectionParameters connectionParams)
        {
            connectionParams = null;

            if (string.IsNullOrEmpty(apiCredentials))
            {
                return false;
            }

            // Only the prefix is checked, ignoring case. The whole argument is used as the port
            // name.
            if (!apiCredentials.StartsWith("com", true, CultureInfo.InvariantCulture))
            {
                return false;
            }

            connectionParams = new ComDataParameters { PortName = apiCredentials };
            return true;
        }
        internal static bool TryParseApiTcpParameters(string apiCredentials, out DigitalConnectionParameters connectionParams)
        {
            connectionParams = null;

            if (string.IsNullOrEmpty(apiCredentials))
            {
                return false;
            }

            // An address that contains ':' itself, such as an IPv6 address, gives more than two
            // parts and is rejected.
            string[] parts = apiCredentials.Split(':');
            if (parts.Length != 2)
            {
                return false;
            }

            if (!int.TryParse(parts[1], out int port))
            {
                return false;
            }

            connectionParams = new InternetProtocolParameters { ServerAddress = parts[0], PortNumber = port };
            return true;
        }

        private void ShowSelectCameraLibrariesDialog()
        {
            if (!RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.DicCameraLibraries))
            {
                return;
            }

            SystemSettings settings = Settings.Default.SystemParameters;

            if (settings.DebuggingParameters.DoNotShowCameraLibrarySelectionDialog)
            {
                return;
            }

            using (var dlg = new CameraLibrarySelectionDialog(RegistrationManager.Instance, settings))
            {
                dlg.ShowDialog();
            }

            // The flag is set however the dialog was closed, so the dialog appears only once
            // unless the setting is reset.
            settings.DebuggingParameters.DoNotShowCameraLibrarySelectionDialog = true;
            SettingsLocator.Instance.CommitChangesInSettings<SystemSettings>();
        }

        /// <summary>
        /// When overridden in a derived class, it is called in the beginning of the method <see cref="ProgramBase.Run"/> to log a string to the log file at startup.
        /// </summary>
        /// <returns>The string to be logged.</returns>
        protected override string GetSessionStartString()
        {
            Version ver = Assembly.GetExecutingAssembly().GetName().Version;
            var appName = RegistrationManager.Instance.CurrentMapper.ProductName;
            // This gives, for example, "Started <product> x64, Version 3.2, Build Number 1500"
            // between two lines of '=' characters.
            return string.Format(Environment.NewLine + "===============================================================================" +
                                 Environment.NewLine +
                                 "Started {0} {1}, Version {2}.{3}, Build Number {4}" +
                                 Environment.NewLine +
                                 "===============================================================================", appName, "x64",
                                 ver.Major, ver.Minor, ver.Build);
        }

        /// <summary>
        /// When overridden in a derived class, it is called (if the log is enabled) to get the path to the log file.
        /// </summary>
        /// <returns>The static string for the logfile.</returns>
        /// <remarks>
        /// This method is called before <see cref="RegistrationManager.ApplyLicenseMapper"/> is called, i.e. at a time where the type of application (e.g. PRO or
        /// VIC2D) is not known. Therefore the log file name cannot differ between the different program types.
        /// </remarks>
        protected override string GetLogFilePath()
        {
            // The mapper may still be the one in place before the licence is applied (see
            // remarks), so this path must not depend on the program type.
            var filePaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
            return filePaths.LogFile;
        }

        private string GetTesters32BExe()
        {
            // GetDirectoryName returns null when the executable path is a root, so no directory
            // can be combined.
            string exeName = Path.GetDirectoryName(Application.ExecutablePath);
            if (exeName == null)
            {
                throw new ArgumentException("Could not get path to application executable.");
            }

            var filePaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
            return Path.Combine(exeName, filePaths.Testers32BProcessExeName);
        }

        /// <summary>
        /// When overridden in a derived class, returns the <see cref="ProgressBar"/> to use which is a
        /// <see cref="ToolStripDropDown"/>.
        /// </summary>
        /// <returns>The drop-down control.</returns>
        protected override ToolStripProgressBar GetProgressBarControl()
        {
            if (MainForm == null)
            {
                throw new InvalidOperationException($"{nameof(RunApplication)}() must be called first.");
            }

            // This cast assumes the main window created by RunApplication is a MainForm.
            return ((MainForm)MainForm).ProgressBar;
        }

        /// <summary>
        /// When overridden in a derived class, returns the <see cref="StatusLabel" /> to use which is a <see cref="ToolStripLabel"/>.
        /// </summary>
        /// <returns>The status bar label.</returns>
        protected override ToolStripStatusLabel GetStatusLabelControl()
        {
            if (MainForm == null)
            {
                throw new InvalidOperationException($"{nameof(RunApplication)}() must be called first.");
            }

            return ((MainForm)MainForm).StatusLabel;
        }

        /// <summary>
        /// Called after the formMain.Shown event has been set.
        /// </summary>
        protected override void OnMainFormShown(object sender, EventArgs e)
        {
            base.OnMainFormShown(sender, e);
            if (_appServices == null)
            {
                throw new InvalidOperationException("ApplicationUiServices have not been initialized.");
            }

            // The project is loaded only after the window is shown, so loading can report into the
            // visible UI.
            if (_startProjectFile != null)
            {
                _appServices.ProjectManager.LoadExistingProject(_startProjectFile, false);
            }
        }

        /// <inheritdoc/>
        protected override void OnSplashScreenClosed()
        {
            if (_appServices == null)
            {
                throw new InvalidOperationException("ApplicationUiServices have not been initialized.");
            }

            _appServices.ReportInitializationErrorsIfAny();
        }

        /// <summary>
        /// Saves the system settings when the application closes.
        /// </summary>
        protected override void SaveSystemSettings()
        {
            if (_appServices == null)
            {
                throw new InvalidOperationException("ApplicationUiServices have not been initialized.");
            }

            // Service parameters are collected before Save, so the running state of each service
            // is saved with the rest of the settings.
            SaveIoServiceParameters(_appServices.IoServiceManager.Services);

            SystemSettings systemSettings = Settings.Default.SystemParameters;
            // The unique-id counters are saved so that ids issued in a later session can continue
            // from these counts.
            System.Collections.Generic.Dictionary<SystemUniqueIdType, int> counters = UniqueIdService.Instance.SystemIdProvider.GetUniqueIdTypeCounter();
            systemSettings.HiddenSystemInfo.UniqueIdCounters = new SerializableDictionary(counters);

            Settings.Default.Save();
        }

        private void SaveIoServiceParameters(IReadOnlyList<IService> services)
        {
            var ioParams = new IOServiceParameters();
            foreach (IService service in services)
            {
                // This records whether each service was running at close. Services that were
                // stopped are still saved, with false.
                service.ServiceParameters.RanBeforeAppClosing = service.IsRunning;
                ioParams.ServiceParametersList.Add(service.ServiceParameters);
            }

            Settings.Default.IOServiceParameters = ioParams;
        }

        #region IDisposable Support
        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing">An indicator whether to dispose managed resources too.</param>
        [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "Only disposable field(s) are disposed in this class and its base class.")]
        protected override void Dispose(bool disposing)
        {
            // The guard lets Dispose be called more than once. The mutex is assumed to exist,
            // which holds only after Run has been called.
            if (!_disposed)
            {
                if (disposing)
                {
                    _appServices?.Dispose();
                    _mutex.Dispose();
                }

                _disposed = true;
            }

            base.Dispose(disposing);
        }
        #endregion
        #endregion
    }
}
