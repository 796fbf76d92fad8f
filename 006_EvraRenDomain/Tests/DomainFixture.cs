using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DigitalImageCorrelation.IO;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.HwDevices;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Import;
using EvraRen.Domain.HwDevices.LaserPointer;
using EvraRen.Domain.Testers;
using EvraRen.Domain.Workflow;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using InputOutputHelper;
using NUnit.Framework;
using Sobriety.Geometry;

namespace EvraRen.Domain.Tests
{
    /// <summary>
    /// As the program starts: the licence manager without a licence and the settings in the locator.
    /// </summary>
    [SetUpFixture]
    public class Setup
    {
        private class FixedVersion : IVersionProvider
        {
            public Version GetVersion() => new Version(99, 96);
        }

        [OneTimeSetUp]
        public void StartLicenceAndSettings()
        {
            RegistrationManager.CreateInstance(new FixedVersion());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new SystemSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new ComputationSettings());
            SettingsLocator.Instance.RegisterSettingsWithHistory(new PresentationSettings());
            SettingsLocator.Instance.RegisterSettings(new HiddenSettings());
            // As ApplicationDomainServices does: the testing procedures, whose specimen the measured data reads.
            var appPaths = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
            appPaths.PrepareFolders();
            TestingProcedureManager.Instance.Initialize(appPaths.TestingProceduresFolder, appPaths.TestingProcedureFileExtension, TestingProcedure.DefaultName);
        }

        [OneTimeTearDown]
        public void StopLicence()
        {
            RegistrationManager.DisposeInstance();
        }
    }

    /// <summary>
    /// Temporary folders, speckle images drawn in code, and the domain of the program over the project's fake camera.
    /// </summary>
    public abstract class DomainFixture
    {
        protected const int Width = 160;
        protected const int Height = 120;

        private readonly List<string> _folders = new List<string>();
        private readonly List<IDisposable> _disposables = new List<IDisposable>();

        [TearDown]
        public void DisposeFixture()
        {
            _disposables.AsEnumerable().Reverse().ToList().ForEach(item => item.Dispose());
            _disposables.Clear();
            _folders.ForEach(folder => Directory.Delete(folder, true));
            _folders.Clear();
        }

        protected T Track<T>(T disposable) where T : IDisposable
        {
            _disposables.Add(disposable);
            return disposable;
        }

        protected string NewFolder()
        {
            string folder = Path.Combine(Path.GetTempPath(), "EvraRenDomain_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            _folders.Add(folder);
            return folder;
        }

        /// <summary>
        /// A speckle pattern (Gaussian dots at fixed random places) stretched by scaleX about the middle and moved by
        /// (dx, dy) pixels.
        /// </summary>
        protected static Matrix<byte> Speckle(double dx = 0, double dy = 0, int width = Width, int height = Height, double scaleX = 1)
        {
            var random = new Random(7);
            var dots = Enumerable.Range(0, width * height / 20).Select(i => (x: random.NextDouble() * width, y: random.NextDouble() * height)).ToArray();
            var sum = new double[width, height];
            foreach (var (x0, y) in dots)
            {
                double x = Width / 2 + (x0 - Width / 2) * scaleX;
                for (int j = Math.Max(0, (int)(y + dy) - 4); j < Math.Min(height, (int)(y + dy) + 5); j++)
                    for (int i = Math.Max(0, (int)(x + dx) - 4); i < Math.Min(width, (int)(x + dx) + 5); i++)
                        sum[i, j] += Math.Exp(-(Math.Pow(i - x - dx, 2) + Math.Pow(j - y - dy, 2)) / 3.0);
            }
            var image = new Matrix<byte>(height, width);
            for (int j = 0; j < height; j++)
                for (int i = 0; i < width; i++)
                    image[i, j] = (byte)Math.Min(255, 30 + 180 * sum[i, j]);
            return image;
        }

        protected static CountedRef<CameraFrameData> Frame(Matrix<byte> image)
        {
            var data = new byte[image.Width * image.Height];
            for (int j = 0; j < image.Height; j++)
                for (int i = 0; i < image.Width; i++)
                    data[j * image.Width + i] = image[i, j];
            return CameraFrameData.CreateCountedRef(image.Width, image.Height, data);
        }

        /// <summary>
        /// Writes the images as PNG files named frame000.png, frame001.png ... into a new folder.
        /// </summary>
        protected string SaveImages(params Matrix<byte>[] images)
        {
            string folder = NewFolder();
            for (int i = 0; i < images.Length; i++)
                ImageLoader.SaveGrayImage(Path.Combine(folder, $"frame{i:000}.png"), images[i]);
            return folder;
        }

        /// <summary>
        /// The project manager as ApplicationDomainServices joins it (camera library, testing machine manager with no
        /// machine set, devices), over the project's fake camera replaying one folder per camera. The camera library is
        /// made directly, as without a licence the program's device factory switches the cameras off.
        /// </summary>
        internal Domain StartDomain(double fps, params string[] cameraFolders)
        {
            var errors = new DeferredErrorLogger();
            var devices = new ActiveCameraDevices();
            devices.RegularCameras.Types = ActiveCameraDeviceBrandType.RegularFake;
            var cameraParameters = new CameraParameters();
            cameraParameters.CameraFakeParameters.ImageDirectories = cameraFolders;
            cameraParameters.CameraFakeParameters.Fps = fps;
            var domain = new Domain
            {
                Cameras = Track(new CameraLibrary(devices, cameraParameters, errors, null)),
                TestingMachine = Track(new TestingMachineManager(TestersExe, new TestingMachineParameters(), new TensoampChannelConfigs(), errors)),
            };
            var deviceManager = Track(new DeviceManager(DeviceFactory.CreateSyncBox(new SyncBoxParameters(), errors),
                DeviceFactory.CreateUsbRelay(new UsbRelayParameters(), errors), new LaserPointerManager(new LaserPointer(new ComPortAsciiWrapper(false)))));
            domain.Factory = new ProjectDomainServices.Factory(domain.Cameras, domain.TestingMachine, deviceManager);
            domain.Projects = Track(new DomainProjectManager(domain.Factory));
            domain.Projects.RegisterListener(domain.Listener);
            return domain;
        }

        /// <summary>
        /// A new mono project of the images imported with timestamps at the given frame rate, as
        /// DomainProjectManager.CreateImportedProject does before it saves.
        /// </summary>
        internal ProjectDomainServices ImportProject(Domain domain, double fps, params Matrix<byte>[] images)
        {
            string folder = SaveImages(images);
            var config = new SceneGroupConfig(SceneGroupConfigType.Mono);
            config.AddImportedCamera(string.Join(Environment.NewLine, Directory.GetFiles(folder)));
            return Track(domain.Factory.CreateImported(Path.Combine(NewFolder(), "imported.mpr"), new PresentationSettings(), new ComputationSettings(),
                new SceneSetup(new[] { config }), new DataImporter(new FpsTimestampProvider(fps)), false));
        }

        internal sealed class Domain
        {
            public CameraLibrary Cameras;
            public TestingMachineManager TestingMachine;
            public ProjectDomainServices.Factory Factory;
            public DomainProjectManager Projects;
            public readonly Listener Listener = new Listener();

            /// <summary>
            /// Creates the services of a new project of one scene of the given kind over the first cameras, as
            /// DomainProjectManager.CreateNewProject does before it saves (SaveProject reads the licence, of which the
            /// tests have none).
            /// </summary>
            public ProjectDomainServices Create(string path, SceneGroupConfigType type, int cameraCount = 1)
            {
                var config = new SceneGroupConfig(type);
                Cameras.GetConnectedCamerasInfo().Take(cameraCount).ForEach(config.AddLiveCamera);
                return Factory.CreateLive(path, new PresentationSettings(), new ComputationSettings(), new SceneSetup(new[] { config }), ProjectType.Measurement);
            }
        }

        /// <summary>
        /// Runs the action and waits for the test manager to reach the state.
        /// </summary>
        protected static void WaitFor(DomainTestManager manager, DomainTestState state, Action action)
        {
            using (var reached = new ManualResetEventSlim())
            {
                EventHandler<TestStateEventArgs> handler = (s, e) => { if (e.TestState == state) reached.Set(); };
                manager.TestStateChanged += handler;
                action();
                Assert.That(reached.Wait(TimeSpan.FromSeconds(30)), $"{state} was not reached");
                manager.TestStateChanged -= handler;
            }
        }

        /// <summary>
        /// The testing-machine program beside the running one, as the main program's <c>GetTesters32BExe</c> names it.
        /// </summary>
        protected static string TestersExe => Path.Combine(TestContext.CurrentContext.TestDirectory,
            new AppFilePaths(RegistrationManager.Instance.CurrentMapper).Testers32BProcessExeName);

        /// <summary>
        /// Hands on the services of each project the manager opens.
        /// </summary>
        internal sealed class Listener : IDomainProjectLifetimeEventListener
        {
            public ProjectDomainServices Current { get; private set; }

            public int Closed { get; private set; }

            public void OnProjectOpened(ProjectDomainServices services) => Current = services;

            public void OnProjectClosing(ProjectDomainServices services)
            {
                Current = null;
                Closed++;
            }
        }
    }
}
