/*
 * Provides the shared startup, licensing and shutdown path for the application's programs. The
 * constructor hooks process-wide exception handlers, creates the registration manager, prepares
 * folders and configures log4net. Protected steps then load the license and settings, check or
 * register the license, show a splash screen, build the view factory and run the message loop on
 * the main form, saving system settings afterwards. MainForm and the splash screen are shared
 * between these steps and the fatal-error path, which closes the splash, reports the error and
 * always kills the process. Derived classes supply the log path, session text, status controls and
 * settings saving.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.UI.Base.Dialogs;
using EvraRen.UI.Base.Services;
using EvraRen.UI.Controls;
using EvraRen.Utilities;

using AppTypesEnum = EvraRen.Utilities.AppTypesEnum;
using System.Globalization;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.UI.Base.Properties;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.UI.Base
{
	public abstract class ProgramBase : SingleInstanceClass<ProgramBase>, IDisposable
	{
		/// <summary>
		/// Assigned in RunApplication; read by the license-removal handler, OnMainFormShown's
		/// caller chain and Dispose.
		/// </summary>
		protected Form MainForm;
		private SplashScreen _splashScreen;
		private readonly MessageReporter _messageReporter;

		protected IMessageReporter MessageReporter => _messageReporter;

		/// <summary>
		/// Ctor
		/// </summary>
		protected ProgramBase(bool useSilentMode)
		{
			// Registered first so that failures in the rest of startup reach
			// DealWithUnhandledException, which ends the process.
			Application.ThreadException += ApplicationThreadException;
			AppDomain.CurrentDomain.UnhandledException += UnhandledDomainException;

			RegistrationManager.CreateInstance(null);
			new AppFilePaths(RegistrationManager.Instance.CurrentMapper)
				.PrepareFolders();

			// Set before Configure reads the XML configuration, so a log4net setting referring to
			// the LogPath property sees the path from GetLogFilePath.
			log4net.GlobalContext.Properties["LogPath"] = GetLogFilePath();
			log4net.Config.XmlConfigurator.Configure();

			_messageReporter = new MessageReporter(useSilentMode);
		}



		/// <summary>
		/// To be called when main form is about to be created.
		/// </summary>
		protected void PrepareDefaults()
		{
			Log.Info(GetSessionStartString());

			RegistrationManager registrationManager = RegistrationManager.Instance;
			// CurrentLicense may stay null after loading; it is only logged when present.
			registrationManager.LoadApplicableLicense();
			if (registrationManager.CurrentLicense != null)
			{
				Log.Info("License successfully loaded:" + Environment.NewLine + registrationManager.CurrentLicense?.ToString());
			}

			Application.EnableVisualStyles();
			Application.SetCompatibleTextRenderingDefault(false);

			Application.AddMessageFilter(new FormMessagesRedirector());

			// There is no (documented) way how to obtain config file path (or if there will be one created at all at the moment.
			try
			{
				// When the per-user config file is absent, default-user.config from the executing
				// assembly's folder is copied into its place; any failure here is only logged and
				// startup continues.
				var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal);
				if (!File.Exists(configFile.FilePath))
				{
					Log.Info($"Config file {configFile.FilePath} does not exists.");
					string defaultUserConfigPath = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "default-user.config");

					if (File.Exists(defaultUserConfigPath))
					{
						Log.Info($"Default config file {defaultUserConfigPath} exists and will be used.");
						Directory.CreateDirectory(Path.GetDirectoryName(configFile.FilePath));
						File.Copy(defaultUserConfigPath, configFile.FilePath);
					}
					else
					{
						Log.Info($"Default config file {defaultUserConfigPath} does not exists.");
					}
				}
			}
			catch (Exception)
			{
				Log.Error($"Cannot copy default config file");
			}

			try
			{
				// A null SystemParameters triggers Upgrade, which carries user settings over from
				// a previous application version, and Save persists the result.
				if (Settings.Default.SystemParameters == null)
				{
					Settings.Default.Upgrade();
					Settings.Default.Save();
				}
			}
			// Corrupted configuration file - ask user to repair
			catch (ConfigurationErrorsException ex)
			{
				// The inner ConfigurationErrorsException names the damaged file. On Yes the file
				// is deleted and Restart launches a new instance; Kill then ends this process
				// whichever button was chosen.
				string filename = (ex.InnerException as ConfigurationErrorsException).Filename;
				DialogResult selectedOption = MessageBox.Show(Properties.UIBaseResources.corruptSettingsMessage, Properties.UIBaseResources.corruptSettingsHeader,
					MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
				if (selectedOption == DialogResult.Yes)
				{
					File.Delete(filename);
					Application.Restart();
				}

				Process.GetCurrentProcess().Kill();
			}
			try
			{
				var systemParameters = Settings.Default.SystemParameters ?? new SystemSettings();

				// Duplicate color setting entries are removed, using the element type's equality.
				systemParameters.ColorSettingsParametersList = systemParameters.ColorSettingsParametersList.ToList()
					.Distinct().ToList();

				Settings.Default.SystemParameters = systemParameters;
				// Missing presentation or computation defaults are replaced with fresh instances
				// so later readers never see null.
				Settings.Default.DefaultPresentationParameters =
					Settings.Default.DefaultPresentationParameters ?? new PresentationSettings();
				Settings.Default.DefaultComputationParameters =
					Settings.Default.DefaultComputationParameters ?? new ComputationSettings();

				SettingsLocator.Instance.RegisterSettingsWithHistory(systemParameters);
				UniqueIdService.Instance.SystemIdProvider.SetUniqueIdTypeCounter(systemParameters.HiddenSystemInfo.UniqueIdCounters);
				CultureInfo.DefaultThreadCurrentUICulture = systemParameters.ApplicationParameters.CultureInfo;
				// The same configured limit drives both thread pool sizing and processor affinity.
				ApplyCpuCoreLimit(systemParameters.ApplicationParameters.CpuCoreLimit);
				ApplyCpuAffinity(systemParameters.ApplicationParameters.CpuCoreLimit);

			}
			catch (Exception)
			{
				// Corrupted configuration file - ask user to repair
				string filename = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath;
				// Any failure while applying settings is treated as a corrupt per-user config file
				// and handled like the case above.
				DialogResult selectedOption = MessageBox.Show(Properties.UIBaseResources.corruptSettingsMessage, Properties.UIBaseResources.corruptSettingsHeader,
					MessageBoxButtons.YesNo, MessageBoxIcon.Hand);
				if (selectedOption == DialogResult.Yes)
				{
					File.Delete(filename);
					Application.Restart();
				}

				Process.GetCurrentProcess().Kill();
			}
		}

		protected bool CheckLicenseOrRegister(AppTypesEnum.AppType appType)
		{
			var registrationManager = RegistrationManager.Instance;
			var license = registrationManager.CurrentLicense;
			// A license with ExpirationDate equal to DateTime.MaxValue counts as unlimited; no
			// license, or any other date, shows the dialog, and any result but OK returns false.
			if (license == null || license.ExpirationDate != DateTime.MaxValue)
			{
				using (var originalTrialDlg = new SplashScreenTrialDialog(registrationManager, appType))
				{
					if (originalTrialDlg.ShowDialog() != DialogResult.OK)
					{
						return false;
					}
				}
			}

			// The captured license is the one read before the dialog, so when none was loaded no
			// expiry timer starts.
			if (license != null && license.ExpirationDate != DateTime.MaxValue)
			{
				// Checks every 30000 ms, that is 30 seconds; the timer is stopped while the modal
				// dialog is open so ticks do not pile up, and restarted after OK.
				var expiredDaysTimer = new System.Windows.Forms.Timer() { Interval = 30000 };
				expiredDaysTimer.Tick += (s, e) =>
				{
					// trial license expired
					if (license.RemainingDays == 0)
					{
						expiredDaysTimer.Stop();
						using (var expiredTrialDlg = new SplashScreenTrialDialog(registrationManager, appType))
						{
							if (expiredTrialDlg.ShowDialog() != DialogResult.OK)
							{
								// trial period expired and user chose to leave application:
								Environment.FailFast("License expired!");
							}
						}
						expiredDaysTimer.Start();
					}
				};
				expiredDaysTimer.Start();
			}

			// Relies on MainForm having been set by RunApplication; removal of the key is routed
			// into the fatal-error path, which kills the process.
			RegistrationManager.Instance.LicenseKeyRemoved += (s, e) =>
			{
				MainForm.InvokeIfRequired(() =>
				{
					DealWithUnhandledException(
						"Error",
						"License Key Problem",
						new InvalidOperationException("License key cannot be disconnected while the application is running!"));
				});
			};

			return true;
		}

		/// <summary>
		/// To be called when main form is about to be created.
		/// </summary>
		protected void ShowSplashScreen()
		{
			_splashScreen = new SplashScreen();

			// ShowDialog runs the splash on a thread-pool thread with its own message loop, so
			// startup continues on the main thread; it is later closed through Invoke.
			var t = new Task(() => _splashScreen.ShowDialog());
			t.Start();
		}

		/// <summary>
		/// To be called when main form is about to be created.
		/// </summary>
		/// <param name="uiAssembly"> UI assembly</param>
		/// <param name="appServicesObjectContainer">Container for application UI services </param>
		protected IViewFactory CreateViewFactory(
			Assembly uiAssembly,
			SingleObjectContainer<IApplicationUiServices> appServicesObjectContainer)
		{
			if (uiAssembly == null)
			{
				throw (new ArgumentNullException(nameof(uiAssembly)));
			}

			if (appServicesObjectContainer == null)
			{
				throw (new ArgumentNullException(nameof(appServicesObjectContainer)));
			}

			return new WindowManager(uiAssembly, appServicesObjectContainer);
		}

		/// <summary>
		/// To be called when main form is about to be created.
		/// </summary>
		protected void RunApplication<T>(IViewFactory viewFactory) where T : class, IWindowView
		{
			if (viewFactory == null)
			{
				throw new ArgumentNullException(nameof(viewFactory));
			}

			try
			{
				WindowId windowId = WindowId.CreateDefaultByType<IWindowView>();
				// The window comes back as T, an interface, so it is cast through object to Form.
				MainForm = (Form)(object)viewFactory.CreateWindow<T>(windowId);
				_messageReporter.SetReportingObjects(MainForm, GetStatusLabelControl(), GetProgressBarControl());
				MainForm.Shown += OnMainFormShown;

				// Blocks until the main form closes; the instance check runs only after a normal
				// exit.
				Application.Run(MainForm);

				InstanceChecker.Instance.CheckAndThrowOnError();
			}
			finally
			{
				// Settings are saved even when an exception leaves the loop; the success log line
				// is reached only without one.
				SaveSystemSettings();
			}

			Log.Info("Program finished without errors.");
		}

		protected abstract string GetSessionStartString();

		protected abstract string GetLogFilePath();

		protected virtual void OnMainFormShown(object sender, EventArgs e)
		{
			// Close is marshalled to the splash screen's own thread; the null check covers
			// programs that never showed a splash.
			_splashScreen?.Invoke(new Action(_splashScreen.Close));
			((IWindowView)sender).Activate();
			OnSplashScreenClosed();

			using (Graphics formGraphics = ((Form) sender).CreateGraphics())
			{
				// Windows of this application are Dpi unaware. This causes many controls to freeze upon high zoom.
				// A warning is logged about this. (Only in shown event,
				// earlier, graphics has not been created yet.)
				if (formGraphics.DpiX > 96 || formGraphics.DpiY > 96)
				{
					Log.Info(Properties.UIBaseResources.dpiIncompatibleWarning);
				}
			}
		}

		protected virtual void OnSplashScreenClosed()
		{
		}

		protected abstract void SaveSystemSettings();

		protected abstract ToolStripStatusLabel GetStatusLabelControl();

		protected abstract ToolStripProgressBar GetProgressBarControl();

		/// <summary>
		/// Zero or negative means use all processors. For a limit of 4, worker and I/O completion
		/// threads are both capped and floored at 4.
		/// </summary>
		protected void ApplyCpuCoreLimit(int coreLimit)
		{
			if (coreLimit <= 0)
			{
				coreLimit = Environment.ProcessorCount;
			}

			ThreadPool.SetMaxThreads(coreLimit, coreLimit);
			ThreadPool.SetMinThreads(coreLimit, coreLimit);
		}

		/// <summary>
		/// Only zero falls back to ProcessorCount here. For a limit of 4 the loop sets bits 0 to 3,
		/// giving mask 15, so the process runs on the first four processors.
		/// </summary>
		public static void ApplyCpuAffinity(int coreLimit)
		{
			var proc = Process.GetCurrentProcess();
			if (coreLimit == 0)
			{
				coreLimit = Environment.ProcessorCount;
			}
			long cpuMask = 0;
			for (int i = 0; i < coreLimit; i++)
			{
				cpuMask |= 1L << i;
			}
			proc.ProcessorAffinity = (IntPtr)cpuMask;
		}

		/// <summary>
		/// Closes a visible splash, builds the message from the known-exception lookup plus a
		/// shutdown notice, then logs and shows the fatal box. If that throws, the error is shown
		/// through the message reporter and written to the Windows Application event log; in every
		/// case the finally block kills the process.
		/// </summary>
		private void DealWithUnhandledException(string errorHeader, string errorMessage, Exception ex)
		{
			if (_splashScreen != null && _splashScreen.Visible)
			{
				_splashScreen.Invoke(new Action(_splashScreen.Close));
			}

			string formattedErrorMessage = _messageReporter.IdentifyNotoriousExceptions(ex, Properties.UIBaseResources.genericCritialError)
				+ Environment.NewLine + Environment.NewLine + Properties.UIBaseResources.applicationShutdown;
			try
			{
				Log.Fatal(errorMessage, ex);
				CustomErrorReportingBox.ShowFatal(errorHeader, formattedErrorMessage, GetLogFilePath(), GetSessionStartString());
			}
			catch
			{
				// In case an exception in this method is the actual problem then we fallback to default message
				// box displaying.
				MessageReporter.ReportError(errorHeader, formattedErrorMessage, ex);
				string logMessage = $"{formattedErrorMessage}{Environment.NewLine}{Environment.NewLine}{ex}";
				using (var eventLog = new EventLog("Application"))
				{
					eventLog.Source = "Application";
					eventLog.WriteEntry(logMessage, EventLogEntryType.Error);
				}
			}
			finally
			{
				// We absolutely need to quit the application when this event is raised. No unhandled exceptions
				// is welcome if we cannot ensure consistency of the program.

				Process.GetCurrentProcess().Kill();
			}
		}

		private void ApplicationThreadException(object sender, ThreadExceptionEventArgs e)
		{
			DealWithUnhandledException(
				Properties.UIBaseResources.fatalThreadErrorHeader,
				"Unhandled exception on application thread.",
				e.Exception);
		}

		private void UnhandledDomainException(object sender, UnhandledExceptionEventArgs e)
		{
			DealWithUnhandledException(
				Properties.UIBaseResources.applicationUIErrorHeader,
				"Unhandled exception on domain thread.",
				(Exception)e.ExceptionObject);
		}

		#region IDisposable

		/// <summary>
		/// Set after the first call so later Dispose calls release nothing twice.
		/// </summary>
		private bool _disposed; // to detect redundant calls.

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		~ProgramBase()
		{
			Dispose(false);
		}

		/// <summary>
		/// For overriding by derived classes.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			if (!_disposed)
			{
				// Managed objects are released only on an explicit Dispose; the finalizer path
				// passes false and skips them.
				if (disposing)
				{
					if (MainForm != null)
					{
						MainForm.Dispose();
					}

					if (_splashScreen != null)
					{
						_splashScreen.Dispose();
					}

					_messageReporter.Dispose();
					RegistrationManager.DisposeInstance();
				}
			}
			_disposed = true;
		}

		#endregion

		/// <summary>
		/// Named after the declaring type through reflection, so log entries are tagged with
		/// ProgramBase.
		/// </summary>
		private static readonly log4net.ILog Log =
			log4net.LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
	}
}
