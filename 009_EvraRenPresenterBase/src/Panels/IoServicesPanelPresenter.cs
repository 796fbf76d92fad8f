/*
 * Shows the I/O services held by the application's service manager in a panel and lets the view
 * add, start, stop, restart and delete them. While the window is open the presenter listens to the
 * manager's ServiceStateChanged event, so the view's list and start/stop button are redrawn after
 * each change. The panel's controls are disabled while a test is starting or stopping and enabled
 * again once it is initialized or stopped. Start, stop and restart act only on services that
 * implement IRunnableService, and each runs through MessageReporter.RunBlockingWithReporting.
 */
using System;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Services.IO;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Panels.Views;

namespace EvraRen.Presenter.Base.Panels
{
    public class IoServicesPanelPresenter : MasterViewProjectLifetimeAwarePresenter<IOServicesPanelView>
    {
        /// <summary>
        /// Taken from the application services at construction; every service operation in this
        /// presenter delegates to it.
        /// </summary>
        private readonly IIoServiceManager _ioServiceManager;

        protected IoServicesPanelPresenter(IApplicationIoServices appServices, IOServicesPanelView view)
            : base(appServices, view)
        {
            _ioServiceManager = appServices.IoServiceManager;
        }

        /// <summary>
        /// These three flags are forwarded unchanged from the manager.
        /// </summary>
        public bool IsApiServiceAlreadyPresent => _ioServiceManager.IsApiServiceAlreadyPresent;
        public bool IsApiAdapterServiceAlreadyPresent => _ioServiceManager.IsApiAdapterServiceAlreadyPresent;
        public bool IsApiMobileServiceAlreadyPresent => _ioServiceManager.IsApiMobileServiceAlreadyPresent;

        /// <summary>
        /// Marks the view's list as stale and updates the button, instead of passing the manager's
        /// collection again as UpdateServiceList does.
        /// </summary>
        private void IoServiceManager_ServiceStateChanged(object? sender, EventArgs e)
        {
            MasterView.InvalidateUiServiceList();
            MasterView.UpdateStartStopButton();
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // The handler is attached only between OnWindowOpen and OnWindowClose, and the list is
            // then filled once from the manager's current services.
            _ioServiceManager.ServiceStateChanged += IoServiceManager_ServiceStateChanged;
            UpdateServiceList();
        }

        protected override void OnWindowClose()
        {
            // Detached before the base close runs, the reverse of the order used in OnWindowOpen.
            _ioServiceManager.ServiceStateChanged -= IoServiceManager_ServiceStateChanged;

            base.OnWindowClose();
        }

        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);

            // Only the two transitional states disable the UI; any other state leaves it as it is.
            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.TestStopping:
                    MasterView.EnableUi(false);
                    break;
            }
        }

        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);

            // Re-enables the UI that OnTestStateChanging disabled; other states change nothing.
            switch (e.TestState)
            {
                case DomainTestState.TestInitialized:
                case DomainTestState.TestStopped:
                    MasterView.EnableUi(true);
                    break;
            }
        }

        /// <summary>
        /// Project open and close need no work in this panel.
        /// </summary>
        protected override void OnProjectOpened()
        {
        }

        protected override void OnProjectClosing()
        {
        }

        /// <summary>
        /// An exception thrown by AddService, or escaping StartService, is caught and reported;
        /// nothing here removes a service that was added before the failure.
        /// </summary>
        public void AddAndStartNewService(ServiceParametersBase serviceParameters)
        {
            try
            {
                var service = _ioServiceManager.AddService(serviceParameters);
                StartService(service);
            }
            catch (Exception excp)
            {
                // The resource is read in the invariant culture and passed alongside the localized
                // text of the same resource.
                string message = PresenterBaseStrings.ResourceManager.GetString("addIoServiceFailed", System.Globalization.CultureInfo.InvariantCulture);
                MessageReporter.ReportError(PresenterBaseStrings.addIoServiceFailed, message, excp);
            }
        }

        /// <summary>
        /// A service that is not runnable is ignored without a message. Stop and Start run inside
        /// one blocking call, so if Stop throws, Start is not reached.
        /// </summary>
        public void RestartService(IService service)
        {
            if (service is IRunnableService runnableService)
            {
                MessageReporter.RunBlockingWithReporting(() =>
                {
                    runnableService.Stop();
                    runnableService.Start();
                });
            }
        }

        public void StartService(IService service)
        {
            if (service is IRunnableService runnableService)
            {
                MessageReporter.RunBlockingWithReporting(() =>
                {
                    runnableService.Start();
                });
            }
        }

        public void StopService(IService service)
        {
            if (service is IRunnableService runnableService)
            {
                MessageReporter.RunBlockingWithReporting(() =>
                {
                    runnableService.Stop();
                });
            }
        }

        /// <summary>
        /// The list is refreshed right here instead of relying on a state-change event. Nothing
        /// here checks whether the service is runnable or stops it first.
        /// </summary>
        public void DeleteService(IService service)
        {
            _ioServiceManager.DeleteService(service);
            UpdateServiceList();
        }

        /// <summary>
        /// Forwarded to the manager; the result decides whether the parameters can be used.
        /// </summary>
        public bool CheckServiceParametersUniqueness(ServiceParametersBase serviceParameters)
        {
            return _ioServiceManager.CheckServiceParametersUniqueness(serviceParameters);
        }

        public void UpdateServiceList()
        {
            MasterView.UpdateUiServiceList(_ioServiceManager.Services);
        }

        public static bool CanCalibrateOutput(IService service)
        {
            // The property pattern gives true only for an ICalibratableAnalogService whose
            // CalibrationSupported is true; null or any other type gives false.
            return service is ICalibratableAnalogService { CalibrationSupported: true };
        }
    }
}
