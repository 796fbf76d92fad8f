namespace EvraRen.Domain
{
    using System;
    using EvraRen.Domain.Cameras;
    using EvraRen.Domain.Cameras.CameraTypes;
    using EvraRen.Domain.Computation.Expressions;
    using EvraRen.Domain.Computation.Filtering;
    using EvraRen.Domain.DataTypes;
    using EvraRen.Domain.DataTypes.Settings;
    using EvraRen.Domain.HwDevices;
    using EvraRen.Domain.Misc;
    using EvraRen.Domain.Repository;
    using EvraRen.Domain.Testers;
    using EvraRen.Domain.Workflow;
    using EvraRen.LicenseManager;
    using EvraRen.Utilities;

    /// <summary>
    /// A collection of domain services related to a project.
    /// </summary>
    public class ProjectDomainServices : SingleDisposeObject
    {
        private readonly ExpressionsLifetimeManager _expressionsManager;
        private readonly ValueFilteringManager _filteringManager;
        private readonly ProjectFrameRateCounter _frameRateCounterDisposable;
        private readonly DomainTestManager _testManagerDisposable;
        private readonly ProjectStorage _projectStorageDisposable;

        private ProjectDomainServices(
            ProjectStorage projectStorageDisposable,
            DomainTestManager testManagerDisposable,
            ExpressionsLifetimeManager expressionsManager,
            ValueFilteringManager filteringManager,
            ProjectFrameRateCounter fpsCounterDisposable)
        {
            _projectStorageDisposable = projectStorageDisposable
                ?? throw new ArgumentNullException(nameof(projectStorageDisposable));

            _testManagerDisposable = testManagerDisposable
                ?? throw new ArgumentNullException(nameof(testManagerDisposable));

            _expressionsManager = expressionsManager
                ?? throw new ArgumentNullException(nameof(expressionsManager));

            _filteringManager = filteringManager
                ?? throw new ArgumentNullException(nameof(filteringManager));

            _frameRateCounterDisposable = fpsCounterDisposable
                ?? throw new ArgumentNullException(nameof(fpsCounterDisposable));
        }

        /// <summary>
        /// Gets the project storage associated with this group of services.
        /// </summary>
        public ProjectStorage ProjectStorage
        {
            get { return _projectStorageDisposable; }
        }

        /// <summary>
        /// Gets the test manager.
        /// </summary>
        public DomainTestManager TestManager
        {
            get { return _testManagerDisposable; }
        }

        /// <summary>
        /// Gets the expressions domain service.
        /// </summary>
        public ExpressionsLifetimeManager ExpressionsManager
        {
            get { return _expressionsManager; }
        }

        /// <summary>
        /// Gets the filtering domain service.
        /// </summary>
        public ValueFilteringManager FilteringManager
        {
            get { return _filteringManager; }
        }

        /// <summary>
        /// Gets the service for tracking frame rate of measurements in this project.
        /// </summary>
        public ProjectFrameRateCounter FrameRateCounter
        {
            get { return _frameRateCounterDisposable; }
        }

        /// <inheritdoc/>
        protected override void DisposeManagedResources()
        {
            _frameRateCounterDisposable.Dispose();
            _testManagerDisposable.Dispose();
            _projectStorageDisposable.Dispose();
        }

        /// <summary>
        /// Provides functionality for creating of new objects of <see cref="ProjectDomainServices"/> class.
        /// </summary>
        internal class Factory : IProjectDomainServicesFactory
        {
            private readonly DeviceManager _deviceManager;
            private readonly TestingMachineManager _testingMachineManager;

            private CameraLibrary _cameraLibrary;

            public Factory(CameraLibrary cameraLibrary, TestingMachineManager testingMachineManager, DeviceManager deviceManager)
            {
                _cameraLibrary = cameraLibrary;
                _testingMachineManager = testingMachineManager;
                _deviceManager = deviceManager;
            }

            internal void SetCameraLibrary(CameraLibrary value)
            {
                _cameraLibrary = value;
            }

            /// <summary>
            /// Creates a new instance of ProjectDomainServices from given configuration.
            /// </summary>
            public ProjectDomainServices CreateLive(
                string projectFilePath,
                PresentationSettings presentationSettings,
                ComputationSettings computationSettings,
                SceneSetup selectedCameras,
                ProjectType projectType)
            {
                var projectStorage = new ProjectStorage(
                    projectFilePath,
                    presentationSettings,
                    computationSettings,
                    selectedCameras,
                    _cameraLibrary,
                    projectType);

                return this.Create(projectStorage);
            }

            public ProjectDomainServices CreateImported(
                 string projectFilePath,
                 PresentationSettings presentationSettings,
                 ComputationSettings computationSettings,
                 SceneSetup selectedCameras,
                 Repository.Import.DataImporter importer,
                 bool importSensorDataIfAvailable)
            {
                var projectStorage = new ProjectStorage(
                    projectFilePath,
                    presentationSettings,
                    computationSettings,
                    selectedCameras,
                    importer,
                    importSensorDataIfAvailable);

                return this.Create(projectStorage);
            }

            public ProjectDomainServices CreateFromFile(string projectFilePath, string xmlFilePath)
            {
                ProjectStorage projectStorage = ObjectSerializer<ProjectStorage>.DeserializeFromFile(xmlFilePath);
                projectStorage.SetValuesOnDeserialized(projectFilePath);

                try
                {
                    projectStorage.TryToCreateCameraSet(_cameraLibrary);
                }
                catch (Exception)
                {
                    projectStorage.Dispose();
                    throw;
                }

                return this.Create(projectStorage);
            }

            private ProjectDomainServices Create(ProjectStorage projectStorage)
            {
                var testManager = new DomainTestManager(projectStorage, _testingMachineManager, _deviceManager, projectStorage.CameraSet);

                ILicenseMapper license = RegistrationManager.Instance.CurrentMapper;
                ExpressionsLifetimeManager expressionsManager = new ExpressionsLifetimeManager(projectStorage, license);
                ValueFilteringManager filteringManager = new ValueFilteringManager(projectStorage, license);
                projectStorage.SetExternalGraphDataProviders(expressionsManager, filteringManager);

                IMultiFrameSource multiFrameSource = projectStorage.CameraSet?.MultiCamera;
                var fpsCounter = new ProjectFrameRateCounter(projectStorage, multiFrameSource, testManager);

                return new ProjectDomainServices(
                    projectStorage,
                    testManager,
                    expressionsManager,
                    filteringManager,
                    fpsCounter);
            }
        }
    }

    /// <summary>
    /// Provides extension methods for <see cref="IDomainProjectLifetimeEventListener"/> interface.
    /// </summary>
    public static class DomainProjectLifetimeEventListenerExtensions
    {
        public static void PropagateDomainProjectOpened(
            this IDomainProjectLifetimeEventListener listener,
            ProjectDomainServices services)
        {
            if (listener == null)
            {
                throw new ArgumentNullException(nameof(listener));
            }

            listener.OnProjectOpened(services);
        }

        public static void PropagateDomainProjectClosing(
            this IDomainProjectLifetimeEventListener listener,
            ProjectDomainServices services)
        {
            if (listener == null)
            {
                throw new ArgumentNullException(nameof(listener));
            }

            listener.OnProjectClosing(services);
        }
    }
}
