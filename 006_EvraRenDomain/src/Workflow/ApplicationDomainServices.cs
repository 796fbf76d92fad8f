/*
 * Builds and owns the application-wide services. The testing machine manager comes first, then the
 * camera library, then the sync box, USB relay and laser pointer bundled into a DeviceManager, and
 * last the project manager, whose factory holds those three. The camera library depends on the
 * testing machine manager, because a null camera is added only when the testing machine is not a
 * NullTestingMachine. The camera library can be rebuilt at runtime, and the factory is handed the
 * new instance. Disposal runs in exactly the reverse of construction order.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.HwDevices;
using EvraRen.Domain.HwDevices.LaserPointer;
using EvraRen.Domain.HwDevices.UsbRelay;
using EvraRen.Domain.Testers;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Workflow
{
  public class ApplicationDomainServices : SingleDisposeThreadInstanceObject
  {
    private readonly TestingMachineManager _testingMachineManager;
    private readonly DeviceManager _deviceManager;

    private CameraLibrary _cameraLibrary;
    private readonly DomainProjectManager _projectManager;
    private readonly ProjectDomainServices.Factory _projectDomainFactory;

    public ApplicationDomainServices(string testers32BExe, DeferredErrorLogger encounteredErrors, SystemSettings systemSettings,
      ChronosShowDialogMethod showDialogMethod) : base(ThreadAccessCheckerMode.AT_LEAST_ONE_CALLING_INSTANCE)
    {
      _testingMachineManager = CreateTestingMachineManager(testers32BExe, encounteredErrors, systemSettings.TestingMachineParameters, systemSettings.HiddenSystemInfo);
      // Example: with a NullTestingMachine this is false, so the library is built without a null
      // camera.
      bool addNullCamera = !(TestingMachineManager.TestingMachine is NullTestingMachine);
      _cameraLibrary = CreateCameraLibrary(systemSettings, encounteredErrors, addNullCamera, showDialogMethod);

      DigitalSyncBoxManager syncBoxManager = DeviceFactory.CreateSyncBox(systemSettings.SyncBoxParameters, encounteredErrors);
      UsbRelayManager usbRelayManager = DeviceFactory.CreateUsbRelay(systemSettings.UsbRelayParameters, encounteredErrors);
      LaserPointerManager laserPointerManager = DeviceFactory.CreateLaserPointer();
      _deviceManager = new DeviceManager(syncBoxManager, usbRelayManager, laserPointerManager);

      // The factory keeps this camera library reference; RecreateCameraLibrary replaces it through
      // SetCameraLibrary so later projects use the new library.
      _projectDomainFactory = new ProjectDomainServices.Factory(CameraLibrary, TestingMachineManager, DeviceManager);
      _projectManager = new DomainProjectManager(_projectDomainFactory);
    }

    public TestingMachineManager TestingMachineManager => _testingMachineManager;

    public CameraLibrary CameraLibrary => _cameraLibrary;

    public DeviceManager DeviceManager => _deviceManager;

    public DomainProjectManager ProjectManager => _projectManager;

    public void RecreateCameraLibrary(DeferredErrorLogger encounteredErrors, ChronosShowDialogMethod showDialogMethod)
    {
      // The old library is disposed before the new one is built, and settings are read again from
      // SettingsLocator rather than reusing the constructor's SystemSettings, so changed camera
      // settings take effect.
      _cameraLibrary.Dispose();

      SystemSettings systemSettings = SettingsLocator.Instance.GetSettings<SystemSettings>();
      bool addNullCamera = !(TestingMachineManager.TestingMachine is NullTestingMachine);
      _cameraLibrary = CreateCameraLibrary(systemSettings, encounteredErrors, addNullCamera, showDialogMethod);
      _projectDomainFactory.SetCameraLibrary(_cameraLibrary);
    }

    private static TestingMachineManager CreateTestingMachineManager(string testers32BExe, DeferredErrorLogger encounteredErrors, TestingMachineParameters testingMachineParameters, HiddenSystemInfo hiddenSystemInfo)
    {
      var testingMachineManager = new TestingMachineManager(testers32BExe, testingMachineParameters, hiddenSystemInfo.TensoampChannelConfigs, encounteredErrors);
      // The connection state is written back into the HiddenSystemInfo object passed in, as a side
      // effect of construction.
      hiddenSystemInfo.TestingMachineConnected = testingMachineManager.TestingMachine.GetIsConnected();

      var appPath = new AppFilePaths(RegistrationManager.Instance.CurrentMapper);
      // The TestingProcedureManager singleton is initialized here, once the testing machine
      // manager exists, with folder and extension from the current registration mapper.
      TestingProcedureManager.Instance.Initialize(appPath.TestingProceduresFolder, appPath.TestingProcedureFileExtension, hiddenSystemInfo.LastProcedureName);

      return testingMachineManager;
    }

    private static CameraLibrary CreateCameraLibrary(SystemSettings systemSettings, DeferredErrorLogger encounteredErrors, bool addNullCamera, ChronosShowDialogMethod showDialogMethod)
    {
      CameraParameters cameraParameters = systemSettings.CameraParameters;

      // The library receives the result of Clone() rather than the settings' own
      // ActiveCameraDevices object.
      return DeviceFactory.CreateCameraLibrary((ActiveCameraDevices)systemSettings.ActiveCameraDevices.Clone(), cameraParameters, addNullCamera, encounteredErrors, showDialogMethod);
    }

    protected override void DisposeManagedResources()
    {
      _projectManager.Dispose();
      _deviceManager.Dispose();
      _cameraLibrary.Dispose();
      _testingMachineManager.Dispose();
    }
  }
}
