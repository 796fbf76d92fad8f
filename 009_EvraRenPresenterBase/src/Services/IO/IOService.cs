/*
 * Owns the list of I/O services. It builds each service from its parameters object, forwards the
 * service's state changes as ServiceStateChanged, and unsubscribes, removes and disposes services
 * on request or when it is disposed itself. During construction, saved parameters are turned into
 * services, and those flagged RanBeforeAppClosing are started again; a failure on one entry is
 * logged and that entry is skipped. It also checks that a new identifier does not clash, ignoring
 * case, with existing services or with the COM connections configured in system settings.
 * IOServiceParameters is the container for the saved list.
 */
using log4net;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Testers;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.ServiceModel;
using InputOutputHelper;

namespace EvraRen.Presenter.Base.Services.IO
{
    public sealed class IoServiceManager : SingleDisposeThreadInstanceObject, IIoServiceManager, IIoServiceStorage
    {
        private readonly IMessageReporter _messageReporter;

        private readonly UiProjectLifetimeManagerBase _projectManager;
        private readonly IApiServerFactory _apiServerFactory;
        private readonly TestingMachineManager _testingMachineManager;

        private readonly UiStateManager _uiStateManager;

        /// <summary>
        /// Services stay in insertion order. Each entry has OnServiceStateChanged attached by
        /// AddService and detached by DeleteService.
        /// </summary>
        private readonly List<IService> _services = new List<IService>();


        public IoServiceManager(IMessageReporter msgRep, UiStateManager uiStateManager, IOServiceParameters ioServiceParamsOrNull, TestingMachineManager testingMachineManager, UiProjectLifetimeManagerBase projectManager, IApiServerFactory apiServerFactory)
            : base(ThreadAccessCheckerMode.Disabled)
        {
            _testingMachineManager = testingMachineManager ?? throw new ArgumentNullException(nameof(testingMachineManager));
            _messageReporter = msgRep ?? throw new ArgumentNullException(nameof(msgRep));
            _uiStateManager = uiStateManager ?? throw new ArgumentNullException(nameof(uiStateManager));
            _projectManager = projectManager ?? throw new ArgumentNullException(nameof(projectManager));
            _apiServerFactory = apiServerFactory ?? throw new ArgumentNullException(nameof(apiServerFactory));
            // A null parameters object just means the manager starts with no services.
            if (ioServiceParamsOrNull != null)
            {
                CreateServicesFromParams(ioServiceParamsOrNull.ServiceParametersList);
            }
        }

        public event EventHandler ServiceStateChanged;
        public event EventHandler ServiceDeleted;


        /// <summary>
        /// An unsupported parameters type throws before anything is subscribed or added. Uniqueness
        /// is not checked here, and no event is raised when a service is added.
        /// </summary>
        public IService AddService(ServiceParametersBase serviceParameters)
        {
            IService io = CreateServiceFromParams(serviceParameters);
            io.StateChanged += OnServiceStateChanged;
            _services.Add(io);
            return io;
        }
        /// <summary>
        /// The service is unsubscribed first, so state changes raised during Dispose are not
        /// forwarded. ServiceDeleted fires last, with this manager as sender. A service that is not
        /// in the list is still unsubscribed and disposed, and the event still fires.
        /// </summary>
        public void DeleteService(IService service)
        {
            if (service == null)
            {
                throw new ArgumentNullException(nameof(service));
            }
            service.StateChanged -= OnServiceStateChanged;
            _services.Remove(service);
            if (service is IDisposable srvc)
            {
                srvc.Dispose();
            }
            ServiceDeleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns false if the identifier matches, ignoring case, any system device connection or
        /// any added service. The != test skips the argument itself when it is one of the system
        /// entries, so re-validating the sync box parameters does not clash with themselves.
        /// Services are compared with no such exclusion.
        /// </summary>
        public bool CheckDeviceParametersUniqueness(ComDataParameters deviceParameters)
        {
            string uid = deviceParameters.UniqueIdentifier;
            //check other system devices
            foreach (ComDataParameters parameters in EnumerateSystemDeviceParameters())
            {
                if (deviceParameters != parameters && uid.Equals(parameters.UniqueIdentifier, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            //check already added services
            foreach (IService service in _services)
            {
                if (uid.Equals(service.ServiceParameters.UniqueIdentifier, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }



        /// <summary>
        /// This is the reverse of the device check. The service's own parameters object is
        /// excluded, so an existing service can be re-validated, and every system device identifier
        /// counts as a clash.
        /// </summary>
        public bool CheckServiceParametersUniqueness(ServiceParametersBase serviceParameters)
        {
            string uid = serviceParameters.UniqueIdentifier;
            //check already added services
            foreach (IService service in _services)
            {
                if (serviceParameters != service.ServiceParameters && uid.Equals(service.ServiceParameters.UniqueIdentifier, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            //check system devices
            foreach (ComDataParameters parameters in EnumerateSystemDeviceParameters())
            {
                if (uid.Equals(parameters.UniqueIdentifier, StringComparison.OrdinalIgnoreCase))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Settings are read fresh on each enumeration, so both checks see the current
        /// configuration. It yields two entries, or three when the active machine is one of the
        /// four listed types; for other types the digital input port never blocks an identifier.
        /// </summary>
        private static IEnumerable<ComDataParameters> EnumerateSystemDeviceParameters()
        {
            SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
            yield return systemSettings.SyncBoxParameters.ConnectionParameters;
            TestingMachineType tmType = systemSettings.TestingMachineParameters.ActiveTestingMachine;
            if (tmType == TestingMachineType.SobriEcu ||
                tmType == TestingMachineType.TensoampAnalogInput ||
                tmType == TestingMachineType.TensoampAnalogBridgeInput ||
                tmType == TestingMachineType.DigitalInput)
            {
                yield return systemSettings.TestingMachineParameters.DigitalInputComPortParameters;
            }
            yield return systemSettings.UsbRelayParameters.ConnectionParameters;
        }

        /// <summary>
        /// The originating service is passed on as sender, so subscribers can tell which service
        /// changed.
        /// </summary>
        private void OnServiceStateChanged(object sender, EventArgs e)
        {
            ServiceStateChanged?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Each entry is handled on its own, so an unsupported or failing entry is logged as a
        /// warning and the rest still load. If Start throws, the service has already been added and
        /// stays in the list.
        /// </summary>
        private void CreateServicesFromParams(IEnumerable<ServiceParametersBase> serviceParametersList)
        {
            foreach (ServiceParametersBase serviceParametersBase in serviceParametersList)
            {
                try
                {
                    var service = AddService(serviceParametersBase);
                    if (serviceParametersBase.RanBeforeAppClosing)
                    {
                        // Only services implementing IRunnableService can be restarted; any other
                        // service is just added.
                        if (service is IRunnableService scheduledService)
                        {
                            scheduledService.Start();
                        }
                    }
                }
                catch (Exception ex)
                {
                    Log.Warn(ex.Message);
                }
            }
        }

        /// <summary>
        /// The first matching case wins, so a derived parameters type must be listed before its
        /// base type. Each service gets the dependencies its constructor takes. A null argument
        /// matches no case and throws NullReferenceException when the message is built.
        /// </summary>
        private IService CreateServiceFromParams(ServiceParametersBase serviceParameters)
        {
            switch (serviceParameters)
            {

                case AnalogOutputServiceParameters analogOutputServiceParameters:
                    return new AnalogOutputService(analogOutputServiceParameters, _projectManager);

                case ApiServiceParameters apiServiceParameters:
                    return new ApiService(apiServiceParameters, _messageReporter, _projectManager, _uiStateManager, _apiServerFactory);

                case DoliSerialServiceParameters doliSerialServiceParameters:
                    return new DoliSerialService(doliSerialServiceParameters, _projectManager);

                case DigitalOutputServiceParameters digitalOutputServiceParameters:
                    return new DigitalOutputService(digitalOutputServiceParameters, _projectManager);

                case RtssNgServiceParameters hpVideoServiceParameters:
                    return new RtssNgService(hpVideoServiceParameters, _projectManager);

                case TestingMachineOutputServiceParameters testingMachineOutputServiceParameters:
                    return new TestingMachineOutputService(testingMachineOutputServiceParameters, _testingMachineManager, _projectManager);

                case ApiAdapterServiceParameters apiAdapterServiceParameters:
                    return new ApiAdapterService(apiAdapterServiceParameters, _projectManager);

                case ApiMobileServiceParameters apiMobileServiceParameters:
                    return new ApiMobileService(apiMobileServiceParameters, _messageReporter, _projectManager, _uiStateManager, _apiServerFactory);
            }
            throw new NotSupportedException($"Service parameters {serviceParameters.GetType().FullName} do not have assigned any service!");
        }

        /// <summary>
        /// The loop iterates a copy because DeleteService removes from _services, and changing the
        /// list while enumerating it would throw. ServiceDeleted is raised once for each service.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            foreach (IService service in Services.ToList())
            {
                DeleteService(service);
            }
        }

        /// <summary>
        /// This is the live list behind a read-only type, so callers see later additions and
        /// deletions.
        /// </summary>
        public IReadOnlyList<IService> Services => _services;

        /// <summary>
        /// True when any service of this type or a subclass is present; the same holds for the two
        /// properties below.
        /// </summary>
        public bool IsApiServiceAlreadyPresent => _services.Any(item => item is ApiService);

        public bool IsApiAdapterServiceAlreadyPresent => _services.Any(item => item is ApiAdapterService);

        public bool IsApiMobileServiceAlreadyPresent => _services.Any(item => item is ApiMobileService);

        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
    }

    /// <summary>
    /// The list starts empty, but the public setter can replace it. A null list makes the manager's
    /// constructor throw in its foreach.
    /// </summary>
    public class IOServiceParameters
    {
        public IOServiceParameters()
        {
            ServiceParametersList = new List<ServiceParametersBase>();
        }

        public List<ServiceParametersBase> ServiceParametersList { get; set; }
    }
}
