/*
 * Builds the application services on the live base with factories for the project manager, the API
 * service and the camera configuration view, and adds a batch recomputation service tied to the
 * project manager. Domain managers are read through AppDomainServices, and RecreateCameraLibrary
 * closes any open project before the camera library is rebuilt.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.HwDevices;
using EvraRen.Domain.Testers;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Services.IO;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Presenter.Services
{
    public class EvraRenApplicationUiServices : LiveApplicationUiServicesBase
    {
        private readonly BatchRecomputationService _batchRecomputationService;

        public EvraRenApplicationUiServices(IViewFactory viewFactory, IMessageReporter messageReporter,
           string testers32BExe, IOServiceParameters ioServiceParams)
            : base(viewFactory, messageReporter, testers32BExe, ioServiceParams, new UiProjectManagerFactory(),
                new EvraRenApiServiceFactory(),
                ChronosCameraConfigurationViewTools.GenerateShowChronosCameraConfigurationMethod(viewFactory))
        {
            // The project manager serves as both lifetime manager and event provider; it can be
            // read here because the base constructor has already run.
            _batchRecomputationService = new BatchRecomputationService(ProjectManager, ProjectManager);
        }

        public TestingMachineManager TestingMachineManager => AppDomainServices.TestingMachineManager;
        public DeviceManager DeviceManager => AppDomainServices.DeviceManager;
        public CameraLibrary CameraLibrary => AppDomainServices.CameraLibrary;
        /// <summary>
        /// Explicit cast, so each access throws InvalidCastException if the base holds a manager of
        /// another type.
        /// </summary>
        public EvraRenUiProjectManager ProjectManager => (EvraRenUiProjectManager)((IApplicationUiServices)this).ProjectManager;
        public IBatchRecomputationService BatchRecomputationService => _batchRecomputationService;

        /// <summary>
        /// recreates the camera library
        /// </summary>
        public void RecreateCameraLibrary()
        {
            // A non-null ProjectUiServices means a project is open, and it is closed before the
            // library is replaced.
            if (((UiProjectLifetimeManagerBase)ProjectManager).ProjectUiServices != null)
            {
                // Saving is skipped when the debugging setting turns off auto-save; the project is
                // closed either way.
                if (!SettingsLocator.Instance.GetSettings<SystemSettings>().DebuggingParameters.DoNotAutoSaveProjects)
                {
                    ProjectManager.SaveCurrentTestIfOpen();
                }
                ((UiProjectLifetimeManagerBase)ProjectManager).AbsoluteCloseProjectIfAny();
            }

            ErrLogger.ClearErrors();

            // Uses the same kind of camera configuration method as the constructor, built from the
            // current ViewFactory.
            AppDomainServices.RecreateCameraLibrary(ErrLogger, ChronosCameraConfigurationViewTools.GenerateShowChronosCameraConfigurationMethod(ViewFactory));
        }

        protected override void DisposeManagedResources()
        {
            base.DisposeManagedResources();
            // Disposed after the base resources.
            _batchRecomputationService.Dispose();
        }
    }
}
