/*
 * Starts the FLC analysis desktop application. Run stores the default folder, then checks the
 * license and the FlcAnalysis feature, and returns early if either fails. Otherwise it disables
 * every camera device, shows a splash screen, wires a view factory to a new
 * FlcApplicationUiServices and hands control to RunApplication with the main window view type. The
 * base-class overrides supply the session banner, the log path and the status controls taken from
 * the main form. When the form is shown, they also start analysis of the stored folder.
 */
using System;
using System.Windows.Forms;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.FlcAnalysis.Services;
using EvraRen.UI.Base;
using EvraRen.FlcAnalysis.Properties;
using EvraRen.Utilities;
using EvraRen.Domain.DataTypes;
using EvraRen.LicenseManager;

namespace EvraRen.FlcAnalysis
{
   /// <summary>
   /// Description attribute whose text comes from the resource table under the given key, looked up
   /// once when the attribute is constructed.
   /// </summary>
   internal class LocalizedDescriptionAttribute : System.ComponentModel.DescriptionAttribute
   {
      public LocalizedDescriptionAttribute(string key) : base(Resources.ResourceManager.GetString(key))
      { }
   }


   public class Program : ProgramBase, IMercuryProgram
   {
      private string _defaultFolder;
      private bool   _disposed;

      private FlcApplicationUiServices _appServices;

      public Program() : base(false) {}

      public void Run(string defaultFolder, string args)
      {
         _defaultFolder = defaultFolder;
         PrepareDefaults();

         // A failed license check or registration ends Run before any window or splash screen is
         // shown.
         if(!CheckLicenseOrRegister(Utilities.AppTypesEnum.AppType.FlcAnalysis))
         {
            return;
         }

         // A valid license is not enough: the current mapper must also enable the FlcAnalysis
         // feature, otherwise a message box is shown and Run returns.
         if(!RegistrationManager.Instance.CurrentMapper.GetFeatureBool(LicensedFeature.FlcAnalysis))
         {
            MessageBox.Show(Resources.licenseNotSupported);
            return;
         }

         UI.Base.Properties.Settings.Default.SystemParameters.ActiveCameraDevices.DisableAllCameras();

         ShowSplashScreen();

         // The container is passed to the factory while still empty, because
         // FlcApplicationUiServices needs the factory to exist; registering the services
         // afterwards lets the factory reach them.
         var applicationUiServices = new SingleObjectContainer<IApplicationUiServices>();
         var factory               = CreateViewFactory(System.Reflection.Assembly.GetAssembly(GetType()), applicationUiServices);

         _appServices = new FlcApplicationUiServices(factory, MessageReporter);
         applicationUiServices.Register(_appServices);

         RunApplication<Presenter.FlcAnalysis.Windows.Views.IApplicationMainWindowView>(_appServices.ViewFactory);
      }

      protected override string GetSessionStartString()
      {
         var version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
         var title   = "FLC Analysis";

         return Environment.NewLine + "===============================================================================" + Environment.NewLine +
                string.Format("Started {0} {1}, Version {2}.{3}, Build Number {4}" + Environment.NewLine, title, "x64", version.Major, version.Minor, version.Build) +
                "===============================================================================";
      }

      protected override string GetLogFilePath()
      {
         var filePaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
         return filePaths.FlcLogFile;
      }

      protected override ToolStripStatusLabel GetStatusLabelControl()
      {
         // Assumes MainForm is a Windows.MainForm; any other form type makes the cast throw
         // InvalidCastException.
         return((Windows.MainForm)MainForm).StatusLabel;
      }

      protected override ToolStripProgressBar GetProgressBarControl()
      {
         return ((Windows.MainForm)MainForm).ProgressBar;
      }

      protected override void OnMainFormShown(object sender, EventArgs e)
      {
         base.OnMainFormShown(sender, e);

         // A null or empty folder skips the automatic analysis.
         if(!string.IsNullOrEmpty(_defaultFolder))
         {
            ((Windows.MainForm)MainForm).AnalyseProjectDataInFolder(_defaultFolder);
         }
      }

      protected override void SaveSystemSettings()
      {
         // do nothing
      }

      protected override void Dispose(bool disposing)
      {
         // The flag makes repeated Dispose calls release _appServices only once, while
         // base.Dispose still runs on every call.
         if(!_disposed)
         {
            if(disposing)
            {
               _appServices?.Dispose();
            }
            _disposed = true;
         }
         base.Dispose(disposing);
      }
   }
}
