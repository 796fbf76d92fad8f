using System;
using System.Globalization;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.LiteView.Services;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.LiteView.Windows.Views;

namespace EvraRen.Presenter.LiteView.Windows
{
    public class MainPresenter : Presenter<IApplicationMainWindowView>
    {
        protected MainPresenter(LiteViewApplicationUiServices appServices, IApplicationMainWindowView view)
            : base(appServices, view) { }

        /// <remarks>
        /// Called by Project registration mechanism, presenter is registered
        /// to this callback (by the Presenter base) when Window is created.
        /// </remarks>
        protected override void OnProjectOpened()
        {
            // nothing to do here (yet)
        }

        /// <remarks>
        /// Called by Project registration mechanism, presenter is registered
        /// to this callback (by the Presenter base) when Window is created.
        /// </remarks>
        protected override void OnProjectClosing()
        {
            // nothing to do here (yet)
        }

        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            // Test state events are subscribed only while a project is open, so a null here is a
            // broken invariant.
            if (TestManager == null)
            {
                throw new NullReferenceException("TestManager cannot be null.");
            }

            if (ProjectServices == null)
            {
                throw new NullReferenceException("ProjectServices cannot be null.");
            }

            switch (e.TestState)
            {
                case DomainTestState.TestStopped:

                    MessageReporter.HideProgressBar();
                    // Buffered frames are saved before seeking, so the seek sees the stored data.
                    TestManager.SaveBufferedFramesIfAny();
                    ProjectServices.ShownFramesManager.SeekToReference(e.HandledRemotely);

                    // The invariant-culture text goes to the silent report as its extra message,
                    // next to the localized text.
                    string extraMsg =
                        PresenterBaseStrings.ResourceManager.GetString("stoppedTestInfo", CultureInfo.InvariantCulture);
                    MessageReporter.ReportInfoSilent(PresenterBaseStrings.stoppedTestInfo, extraMsg);
                    break;
                
                case DomainTestState.RecomputeStopped:

                    MessageReporter.HideProgressBar();
                    
                    break;
            }
        }

        /// <remarks>
        /// Called by heartbeat mechanism, presenter is registered
        /// to this callback (by the Presenter base) when Window is created.
        /// </remarks>
        protected override void OnUiHeartBeat()
        {
            base.OnUiHeartBeat();

            UpdateWindowInfo();
        }

        private void UpdateWindowInfo()
        {
            // Shows -1 when no project is open, so the title then reads "FPS -1.00".
            double fps = ProjectServices?.FrameRateCounter.GetFps() ?? -1;

            string productName = RegistrationManager.Instance.CurrentMapper.ProductName;
            // Formatted with the current culture; for example 29.97 gives "29.97" and not more
            // digits.
            string fpsInfo = fps.ToString("F2");
            string activeProject = ProjectStorage?.FilePaths.ProjectFileName ?? string.Empty;

            View.Text = $"{productName} LITEVIEW: [{activeProject}], FPS {fpsInfo}";
        }

        /// <summary>
        /// Called when user wants to closes the application and verifies that she wants it, that is, when
        /// she doesn't cancel the operation.
        /// </summary>
        /// <remarks>
        /// The call can indirectly originate from the main window closing event,
        /// such that the window isn't closed yet.
        /// </remarks>
        public bool ReallyCloseApp()
        {
            SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();

            // The settings selector lets the dialog be skipped; returns true when the app should
            // close.
            return MessageReporter
                .ShowYesNoDialogIfNecessary(
                    PresenterBaseStrings.quitAppQuestion,
                    systemSettings.DebuggingParameters,
                    x => x.DoNotShowLiteViewQuitAppDialog);
        }
    }
}
