using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using log4net;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Devices;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using EvraRen.Domain.Cameras.Extensions;
using EvraRen.Domain.Cameras.Properties;
using EvraRen.Utilities;

namespace EvraRen.Domain.Cameras
{
    /// <summary>
    /// Creates the camera devices of the active brands and owns them until it is disposed. A brand
    /// whose library or devices fail is reported to the error logger and left out, so the other
    /// brands still come up.
    /// </summary>
    public sealed class CameraLibrary : IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly List<CameraBase> _cameras = new List<CameraBase>();
        /// <summary>
        /// Basler Camera Link cameras, which only run through the Sapera frame grabber they are
        /// associated with, so they are not offered as cameras of their own.
        /// </summary>
        private readonly List<BaslerClCamera> _cameraLinkCameras = new List<BaslerClCamera>();
        private readonly DeferredErrorLogger _encounteredErrors;
        private SpinnakerNET.ManagedSystem _spinnakerSystem;

        public CameraLibrary(ActiveCameraDevices activeDevices, CameraParameters cameraParameters, DeferredErrorLogger encounteredErrors, ChronosShowDialogMethod showDialogMethod)
        {
            if (activeDevices == null) throw new ArgumentNullException(nameof(activeDevices));
            if (cameraParameters == null) throw new ArgumentNullException(nameof(cameraParameters));
            _encounteredErrors = encounteredErrors ?? throw new ArgumentNullException(nameof(encounteredErrors));

            var types = activeDevices.Types;
            if (types.HasFlag(ActiveCameraDeviceBrandType.Null))
            {
                AddNullCamera();
            }
            if (types.HasFlag(ActiveCameraDeviceBrandType.RegularFake) || types.HasFlag(ActiveCameraDeviceBrandType.HighspeedFake))
            {
                AddBrand(ActiveCameraDeviceBrandType.RegularFake, "CameraFake", null, () => CreateFakeCameras(cameraParameters.CameraFakeParameters));
            }

            // Basler comes before Sapera, whose frame grabbers take the Basler Camera Link cameras.
            AddBrand(types, ActiveCameraDeviceBrandType.Basler, LiveCamera.baslerCameraLibrary, LiveCamera.baslerSuggestion, () => CreateBaslerCameras(cameraParameters.BaslerCameraParameters));
            AddBrand(types, ActiveCameraDeviceBrandType.IDS, LiveCamera.idsCameraLibrary, null, () => CreateIdsCameras(cameraParameters.IDSCameraParameters));
            AddBrand(types, ActiveCameraDeviceBrandType.PointGreySpinnaker, LiveCamera.pointGreyCameraLibrary, LiveCamera.pointGreySpinnakerSuggestion, CreateSpinnakerCameras);
            AddBrand(types, ActiveCameraDeviceBrandType.DirectShow, LiveCamera.directShowCameraLibrary, LiveCamera.directShowSuggestion,
                () => CreateDirectShowCameras(cameraParameters.DirectShowCameraParameters, cameraParameters.CameraDisplayParameters));
            AddBrand(types, ActiveCameraDeviceBrandType.Sapera, LiveCamera.saperaLibrary, null, () => CreateSaperaCameras(activeDevices.RegularCameras.CameraLinkParameters));
            AddBrand(types, ActiveCameraDeviceBrandType.Ximea, LiveCamera.ximeaCameraLibrary, null, NoDeviceSupport);

            AddBrand(types, ActiveCameraDeviceBrandType.AOS, LiveCamera.aosCameraLibrary, null, NoDeviceSupport);
            AddBrand(types, ActiveCameraDeviceBrandType.Phantom, LiveCamera.phantomCameraLibrary, null, () => CreatePhantomCameras(cameraParameters.PhantomCameraParameters));
            AddBrand(types, ActiveCameraDeviceBrandType.Photron, LiveCamera.photronCameraLibrary, null, () => CreatePhotronCameras(cameraParameters.ChronosCameraParameters));
            AddBrand(types, ActiveCameraDeviceBrandType.Chronos, LiveCamera.chronosCameraLibrary, null,
                () => CreateChronosCameras(cameraParameters.ChronosCameraParameters, showDialogMethod));

            AddBrand(types, ActiveCameraDeviceBrandType.FLIR, LiveCamera.flirCameraLibrary, null,
                () => tc.cam.net.Camera.GetCameras().Select(info => new FLIRCamera(info)));
            AddBrand(types, ActiveCameraDeviceBrandType.AtlasFLIR, LiveCamera.AtlasFlirCameraLibrary, null,
                () => Flir.Atlas.Live.Discovery.ThermalCameraScanner.Scan().Select(device => new AtlasFLIRCamera(device)));
            AddBrand(types, ActiveCameraDeviceBrandType.MicroEpsilon, LiveCamera.microEpsilonCameraLibrary, LiveCamera.microEpsilonSuggestion,
                () => new[] { new MicroEpsilonCamera() });
            AddBrand(types, ActiveCameraDeviceBrandType.Xenics, LiveCamera.xenicsCameraLibrary, LiveCamera.xenicsSuggestion, NoDeviceSupport);
            AddBrand(types, ActiveCameraDeviceBrandType.Infratec, LiveCamera.infratecCameraLibrary, null, CreateInfratecCameras);
        }

        /// <summary>
        /// All cameras of the library, available or not.
        /// </summary>
        public ICollection<CameraBase> Cameras => _cameras;

        public DeviceCameraInfo[] GetConnectedCamerasInfo()
        {
            return _cameras.Select(cam => cam.DeviceCameraInfo).ToArray();
        }

        /// <summary>
        /// Adds the null camera (frames without image data), unless the library holds it already.
        /// </summary>
        public void AddNullCamera()
        {
            if (!_cameras.OfType<NullCamera>().Any())
            {
                _cameras.Add(new NullCamera());
            }
        }

        /// <summary>
        /// Tells whether the exception comes from a camera library, whose messages differ from one
        /// library version to the next.
        /// </summary>
        public static bool IdentifyCameraException(Exception ex)
        {
            return ex is BaslerCameraException || ex is IdsCameraException || ex is PhotronCameraException ||
                   ex is PhSharp.PhantomCameraException || ex is AtlasFLIRCameraException;
        }

        public void Dispose()
        {
            foreach (var camera in _cameras.Concat<CameraBase>(_cameraLinkCameras))
            {
                try
                {
                    if (camera.IsRunning)
                    {
                        camera.RequestStop();
                    }
                    if (camera.IsOpen)
                    {
                        camera.CloseCamera();
                    }
                    camera.Dispose();
                }
                catch (Exception ex)
                {
                    Log.Error("Failed to release the camera " + camera.GetType().Name + ".", ex);
                }
            }
            _cameras.Clear();
            _cameraLinkCameras.Clear();
            _spinnakerSystem?.Dispose();
            _spinnakerSystem = null;
        }

        private void AddBrand(ActiveCameraDeviceBrandType activeTypes, ActiveCameraDeviceBrandType brand, string libraryName, string suggestion, Func<IEnumerable<CameraBase>> createCameras)
        {
            if (activeTypes.HasFlag(brand))
            {
                AddBrand(brand, libraryName, suggestion, createCameras);
            }
        }

        private void AddBrand(ActiveCameraDeviceBrandType brand, string libraryName, string suggestion, Func<IEnumerable<CameraBase>> createCameras)
        {
            try
            {
                var cameras = createCameras().ToList();
                _cameras.AddRange(cameras);
                Log.Info($"{libraryName}: {cameras.Count} camera(s) created.");
            }
            catch (Exception ex)
            {
                Log.Error($"{libraryName} ({brand}): {LiveCamera.initFailed}", ex);
                string error = $"{libraryName}: {LiveCamera.initFailed} ({ex.Message})";
                _encounteredErrors.Add(string.IsNullOrEmpty(suggestion) ? error : error + Environment.NewLine + suggestion);
            }
        }

        private static IEnumerable<CameraBase> NoDeviceSupport()
        {
            throw new NotSupportedException("This build holds no device support for the brand.");
        }

        /// <summary>
        /// One fake camera per image folder; all of them replay in step on the first one's frame
        /// sequence.
        /// </summary>
        private static IEnumerable<CameraBase> CreateFakeCameras(CameraFakeParameters parameters)
        {
            var fakes = new List<CameraBase>();
            FrameIndexSequenceGenerator syncToken = null;
            foreach (var directory in parameters.ImageDirectories)
            {
                var fake = new CameraFake(parameters.Fps, parameters.ImageExtension, directory, syncToken);
                syncToken = fake.SyncToken;
                fakes.Add(fake);
            }
            return fakes;
        }

        private IEnumerable<CameraBase> CreateBaslerCameras(BaslerCameraParameters parameters)
        {
            var cameras = new List<CameraBase>();
            foreach (var info in Basler.Pylon.CameraFinder.Enumerate())
            {
                if (info[Basler.Pylon.CameraInfoKey.DeviceType] == "BaslerCameraLink")
                {
                    _cameraLinkCameras.Add(new BaslerClCamera(info));
                }
                else
                {
                    cameras.Add(new BaslerCamera(info, parameters));
                }
            }
            return cameras;
        }

        private static IEnumerable<CameraBase> CreateIdsCameras(IDSCameraParameters parameters)
        {
            var status = uEye.Info.Camera.GetCameraList(out var cameraList);
            if (status != uEye.Defines.Status.SUCCESS)
            {
                throw new IdsCameraException("IDSCamera: GetCameraList() failed!", status);
            }
            return cameraList.Select(info => new IdsCamera(info, parameters));
        }

        private IEnumerable<CameraBase> CreateSpinnakerCameras()
        {
            if (_spinnakerSystem == null)
            {
                _spinnakerSystem = new SpinnakerNET.ManagedSystem();
            }
            return _spinnakerSystem.GetCameras().Select(camera => new PgrSpinnakerCamera(camera));
        }

        private static IEnumerable<CameraBase> CreateDirectShowCameras(DirectShowCameraParameters parameters, CameraDisplayParameters displayParameters)
        {
            return Enumerable.Range(0, ManagedCameraLib.WebCamera.GetCameraCount()).Select(index => new DirectShowCamera(
                index, parameters.DefaultWidth, parameters.DefaultHeight, parameters.UseMaxResolution, (double)displayParameters.DefaultCameraFPS));
        }

        private IEnumerable<CameraBase> CreateSaperaCameras(CameraLinkParameters cameraLinkParameters)
        {
            var cameras = new List<CameraBase>();
            for (int s = 0; s < DALSA.SaperaLT.SapClassBasic.SapManager.GetServerCount(); s++)
            {
                string server = DALSA.SaperaLT.SapClassBasic.SapManager.GetServerName(s);
                if (DALSA.SaperaLT.SapClassBasic.SapManager.GetResourceCount(server, DALSA.SaperaLT.SapClassBasic.SapManager.ResourceType.AcqDevice) > 0)
                {
                    cameras.Add(new SapCamera(server));
                }

                // A frame grabber is offered only with the Camera Link camera that its serial port reaches.
                int grabberCount = DALSA.SaperaLT.SapClassBasic.SapManager.GetResourceCount(server, DALSA.SaperaLT.SapClassBasic.SapManager.ResourceType.Acq);
                for (int i = 0; i < grabberCount; i++)
                {
                    var grabber = new SapFrameGrabber(server, i, cameraLinkParameters.ConfigFile);
                    if (_cameraLinkCameras.Any(grabber.TryAssociateCamera))
                    {
                        cameras.Add(grabber);
                    }
                    else
                    {
                        grabber.Dispose();
                    }
                }
            }
            return cameras;
        }

        private static IEnumerable<CameraBase> CreatePhantomCameras(PhantomCameraParameters parameters)
        {
            PhSharp.PhCon.PhGetCameraCount(out int count).CheckError();
            return Enumerable.Range(0, count).Select(number => new PhantomCamera((uint)number, parameters.PreserveExternalSettings));
        }

        private static IEnumerable<CameraBase> CreatePhotronCameras(ChronosCameraParameters parameters)
        {
            return SplitAddresses(parameters.ChronosIpAddresses)
                .SelectMany(PhotronCamera.InitializeAndDetectCameras)
                .Select(info => new PhotronCamera(info));
        }

        private static IEnumerable<CameraBase> CreateChronosCameras(ChronosCameraParameters parameters, ChronosShowDialogMethod showDialogMethod)
        {
            var cameras = new List<CameraBase>();
            foreach (var ip in SplitAddresses(parameters.ChronosIpAddresses))
            {
                var camera = new ChronosCamera(ip, showDialogMethod, parameters);
                if (camera.Exists)
                {
                    cameras.Add(camera);
                }
                else
                {
                    Log.Warn("No Chronos camera answers at " + ip + ".");
                    camera.Dispose();
                }
            }
            return cameras;
        }

        private static IEnumerable<CameraBase> CreateInfratecCameras()
        {
            var camera = new InfratecCamera();
            if (camera.iDevCount > 0)
            {
                return new[] { camera };
            }
            camera.Dispose();
            return new CameraBase[0];
        }

        private static IEnumerable<string> SplitAddresses(string addresses)
        {
            return (addresses ?? string.Empty).Split(';').Select(ip => ip.Trim()).Where(ip => ip.Length > 0);
        }
    }
}
