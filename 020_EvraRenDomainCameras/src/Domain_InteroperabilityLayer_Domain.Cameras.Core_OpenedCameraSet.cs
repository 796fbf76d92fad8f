using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.Cameras.Devices.HighSpeed;
using EvraRen.Utilities;

using log4net;
using System.Reflection;

namespace EvraRen.Domain.Cameras {
    // This is the preferred way to save single camera timestamp drift for multiple running cameras - create new scope with required cameras, start them, begin capturing frames and dispose either after capturing is over or cameras should be utilized separately.
    public sealed class OpenedCameraSet : IOpenedCameraSet {
        private static readonly ILog Log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private readonly PropertyCameraGroup[] _cameraGroups;
        private readonly IMultiFrameSourceInternal _multiCamera;

        private OpenedCameraSet(CameraLibrary cameraLibrary, DeviceCameraInfo[][] groups, int bufferSize, bool previewOnly) {
            if(cameraLibrary == null) throw new ArgumentNullException(nameof(cameraLibrary));
            if(groups == null) throw new ArgumentNullException(nameof(groups));

            // The multi-camera is built from the union of all groups, deduplicated by camera id. A
            // camera listed in two groups is therefore opened and configured once, using its first
            // occurrence.
            _multiCamera = CreateMultiCameraUsingCameraIds(cameraLibrary.Cameras, ExtractUniqueCameraInfos(groups), bufferSize, previewOnly);
            SyncedCameras = new SyncedCameraSet(_multiCamera.Cameras);

            _cameraGroups = new PropertyCameraGroup[groups.Length];

            for(int c = 0; c < groups.Length; c++) {
                // Duplicates are allowed across groups but not within one. This check runs after
                // all cameras were opened, so a failure here leaves them open and any unused pool
                // cameras already closed.
                if(groups[c].DistinctBy(info => info.CameraId).Count() != groups[c].Length)
                    throw new InvalidOperationException("All camera ids in one group must be unique.");

                var allOpenedCams = _multiCamera.Cameras.Cast<IPropertyCameraWithAoi>();
                // First throws if an id is missing. That cannot happen for a valid group, since
                // every id was resolved or rejected when the multi-camera was built.
                var group = groups[c].Select(info => allOpenedCams.First(item => item.DeviceCameraInfo.CameraId.Equals(info.CameraId))).ToArray();
                _cameraGroups[c] = new PropertyCameraGroup(previewOnly, group);
            }
        }

        public void Dispose() {
            // The multi-camera is disposed before the groups, and each slot is then set to null.
            // After Dispose, PropertyCameras holds nulls.
            _multiCamera.Dispose();
            for(int c = 0; c < _cameraGroups.Length; c++) {
                _cameraGroups[c].Dispose();
                _cameraGroups[c] = null;
            }
        }

        //Static
        public static IOpenedCameraSet CreateForSpecifiedCameras(CameraLibrary cameraLibrary, DeviceCameraInfo[][] groups, int bufferSize, bool previewOnly) {
            return new OpenedCameraSet(cameraLibrary, groups, bufferSize, previewOnly);
        }

        public static IOpenedCameraSet CreateForAllCameras(CameraLibrary cameraLibrary, CameraParameters cameraParameters) {
            if(cameraLibrary == null) throw new ArgumentNullException(nameof(cameraLibrary));
            if(cameraParameters == null) throw new ArgumentNullException(nameof(cameraParameters));

            try {
                var infos = cameraLibrary.GetConnectedCamerasInfo();
                // Every camera that is available becomes essential. Unavailable ones are still
                // included because previewOnly lets them pass without throwing.
                infos.ForEach(item => item.IsEssential = item.IsAvailable);
                var bufferSize = cameraParameters.CameraFrameInputBufferSize;

                return new OpenedCameraSet(cameraLibrary, new[] { infos }, bufferSize, previewOnly: true);
            } catch(Exception e) {
                Log.Warn(e.Message);
                return null;
            }
        }

        public event EventHandler StopAllDueToCameraDisconnectionHandler;
        private void StopAllDueToCameraDisconnection(object sender, EventArgs e) {
            StopAllDueToCameraDisconnectionHandler?.Invoke(null, null);
        }


        public IMultiFrameSource MultiCamera => _multiCamera;
        public SyncedCameraSet SyncedCameras { get; }
        public IReadOnlyList<IPropertyCameras> PropertyCameras => _cameraGroups;
        public bool IsRunning { get; private set; }

        public int HighSpeedCameraCount => MultiCamera.HighSpeedCameraCount;

        public void StartAll() {
            // The reset happens before starting, so frames buffered from an earlier run are not
            // mixed with the new capture.
            MultiCamera.Reset();

            SyncedCameras.StartAllSynchronized();
            _multiCamera.Cameras.Where(cam => cam.IsOpen && !cam.IsRunning).ForEach(cam => cam.RequestStart());

            IsRunning = true;
            // The handlers are attached only after the start. StopAll removes them, so calling
            // StartAll twice without StopAll attaches the handler twice.
            _multiCamera.Cameras.ForEach(cam => cam.CameraDisconnected += StopAllDueToCameraDisconnection);
        }

        public void StopAll() {
            SyncedCameras.StopAllSynchronized();
            _multiCamera.Cameras.Where(cam => cam.IsOpen && cam.IsRunning).ForEach(cam => cam.RequestStop());

            MultiCamera.Reset();
            IsRunning = false;
            _multiCamera.Cameras.ForEach(cam => cam.CameraDisconnected -= StopAllDueToCameraDisconnection);
        }

        public void ToggleAllLights(bool lightsEnabled) {
            PropertyCameras.Where(cam => cam.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.Lights)).ForEach(cam => cam.LightsEnabled = lightsEnabled);
        }

        public void SetComputerTimestampCorrectionEnabled(bool value) {
            _multiCamera.Cameras.ForEach(cam => cam.SetComputerTimestampCorrectionEnabled(value));
        }

        public IReadOnlyList<CameraDataFlowInfo> GetTotalEstimatedDataFlowInfos() {
            return PropertyCameras.Select(cam => cam.GetEstimatedDataFlowInfo()).ToArray();
        }

        public IHighSpeedCameraGroup GetHighSpeedCameras() {
            var hsCams = _multiCamera.Cameras.OfType<IHighSpeedCamera>().ToList();
            if(hsCams.Count == 0) return null;
            return new HighSpeedCameraGroup(hsCams);
        }


        //Any term "RealFps" is useful only when you really know why you need to use it.
        //The rest part of program rarely use it since there are no reasons to use it in most cases.
        public double RealFps => PropertyCameras.Where(cam => cam.DeviceCameraInfo.IsEssential).Min(cam => (double)cam.Fps.Value);

        public void ValidateCameraParameters(DeviceCameraInfo[][] groups) {
            var cameraInfos = ExtractUniqueCameraInfos(groups);
            foreach(var cameraGroup in _cameraGroups) {
                var info = cameraInfos.FirstOrDefault(item => item.Equals(cameraGroup.MainGroupCamera.DeviceCameraInfo));
                if(info == null) throw new MultiCameraException("All camera infos must be specified.");

                if(info.ShutterMs > 0 && cameraGroup.ShutterMs.Value != info.ShutterMs) {
                    // When the group holds a Phantom that preserves external settings, continue
                    // skips every remaining check for this group, including gain and FPS.
                    if(ShouldPreservePhantomExternalSettings(cameraGroup.Cameras)) continue;
                    cameraGroup.ShutterMs = new DecimalValueAndRange { Value = info.ShutterMs };

                    // The value is read back after setting it, because the camera may clamp or
                    // round the request. A mismatch is only logged, not thrown.
                    if(cameraGroup.ShutterMs.Value != info.ShutterMs) Log.Warn("Shutter mismatch in camera " + info.CameraId + "!");
                }

                if(info.GainIso != null && cameraGroup.GainIso.Value != info.GainIso) {
                    if(ShouldPreservePhantomExternalSettings(cameraGroup.Cameras)) continue;
                    cameraGroup.GainIso = new DecimalValueAndRange { Value = info.GainIso.Value };

                    if(cameraGroup.GainIso.Value != info.GainIso)
                        Log.Warn("Gain mismatch in camera " + info.CameraId + "!");
                }

                // Unlike shutter and gain, an FPS check on a preserving Phantom group only skips
                // itself, not the rest of the loop. Since it is the last check, the effect is the
                // same.
                if(info.RequestedFps > 0 && cameraGroup.Fps.Value != info.RequestedFps && !ShouldPreservePhantomExternalSettings(cameraGroup.Cameras)) {
                    cameraGroup.Fps = new DecimalValueAndRange { Value = info.RequestedFps };

                    if(cameraGroup.Fps.Value != info.RequestedFps)
                        Log.Warn("FPS mismatch in camera " + info.CameraId + "!");
                }
            }
        }


        private static MultiFrameSource CreateMultiCameraUsingCameraIds(ICollection<CameraBase> cameraPool, DeviceCameraInfo[] cameraInfos, int bufferSize, bool previewOnly) {
            var multiCameraCameras = new CameraBase[cameraInfos.Length];
            var multiCameraIds = new bool[cameraInfos.Length];

            for(int c = 0; c < cameraInfos.Length; c++) {
                var cameraInfo = cameraInfos[c];
                if(cameraInfo == null) throw new MultiCameraException("All camera infos must be specified.");

                var camera = cameraPool.FirstOrDefault(cam => cam.DeviceCameraInfo.CameraId.Equals(cameraInfo.CameraId));
                if(camera == null) throw new MultiCameraException("The camera with id " + cameraInfo.CameraId + " has not been found.");

                // A camera that is unavailable is not configured. In preview mode it is still
                // added to the set unopened; otherwise it aborts the whole construction.
                if(camera.DeviceCameraInfo.IsAvailable) {
                    if(!camera.IsOpen) camera.OpenCamera();

                    // A running camera is stopped before its settings are applied, so they are not
                    // changed mid-capture.
                    if(camera.IsRunning) camera.RequestStop();

                    // For a Phantom that preserves its external settings, nothing is written to
                    // the hardware. Instead the camera's current state is copied back into
                    // cameraInfo.
                    if(ShouldPreservePhantomExternalSettings(camera)) {
                        AdoptCurrentCameraSettings(camera, cameraInfo);
                    } else {
                        // Zero, null or empty values mean "keep the camera's current setting".
                        // Auto modes are only switched on here, never off.
                        if(!cameraInfo.Aoi.IsEmpty) camera.Aoi = cameraInfo.Aoi;
                        if(cameraInfo.GainIso != null) camera.GainIso = new DecimalValueAndRange { Value = cameraInfo.GainIso.Value };
                        if(cameraInfo.ShutterMs > 0) camera.ShutterMs = new DecimalValueAndRange { Value = cameraInfo.ShutterMs };
                        if(cameraInfo.RequestedFps > 0) camera.Fps = new DecimalValueAndRange { Value = cameraInfo.RequestedFps };

                        if(cameraInfo.AutoShutterEnabled) camera.AutoShutterEnabled = true;
                        if(cameraInfo.AutoGainEnabled) camera.AutoGainEnabled = true;

                        // The feature is checked first, so AutoFunctionAoi is only written to
                        // cameras that report support for it while open.
                        if(camera.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.AutoFunctionAoi))
                            camera.AutoFunctionAoi = cameraInfo.AutoFunctionAoi;
                    }

                    // Thermal settings are applied even on a preserving Phantom, but only to infra
                    // cameras. Each null or empty field leaves that setting unchanged.
                    if(cameraInfo.ThermalCameraInfo != null && camera is IInfraCamera infraCamera) {
                        if(cameraInfo.ThermalCameraInfo.ShownTemperatures != null) infraCamera.ShownTemperatures = cameraInfo.ThermalCameraInfo.ShownTemperatures;
                        if(cameraInfo.ThermalCameraInfo.CalibrationFilePath != null) infraCamera.LoadCalibration(cameraInfo.ThermalCameraInfo.CalibrationFilePath);
                        if(cameraInfo.ThermalCameraInfo.AmbientTemperature.HasValue) infraCamera.AmbientTemperature = cameraInfo.ThermalCameraInfo.AmbientTemperature.Value;
                        if(cameraInfo.ThermalCameraInfo.AtmosphereTemperature.HasValue) infraCamera.AtmosphereTemperature = cameraInfo.ThermalCameraInfo.AtmosphereTemperature.Value;
                        if(cameraInfo.ThermalCameraInfo.Emissivity.HasValue) infraCamera.Emissivity = cameraInfo.ThermalCameraInfo.Emissivity.Value;
                        if(cameraInfo.ThermalCameraInfo.Transmittance.HasValue) infraCamera.Transmittance = cameraInfo.ThermalCameraInfo.Transmittance.Value;
                        if(cameraInfo.ThermalCameraInfo.Humidity.HasValue) infraCamera.Humidity = cameraInfo.ThermalCameraInfo.Humidity.Value;
                        if(cameraInfo.ThermalCameraInfo.ObjectDistance.HasValue) infraCamera.ObjectDistance = cameraInfo.ThermalCameraInfo.ObjectDistance.Value;
                    }
                } else if(!previewOnly) {
                    throw new MultiCameraException("The camera with id " + cameraInfo.CameraId + " is no longer available.");
                }

                multiCameraCameras[c] = camera;
                // The essential flag goes into the same index as the camera, so the two arrays
                // stay parallel.
                multiCameraIds[c] = cameraInfo.IsEssential;

                if(!previewOnly)
                    Log.Info(string.Format("The camera {0} with id {1} successfully assigned. ({2})", cameraInfo.CameraName, cameraInfo.CameraId, cameraInfo.BrandType));
            }

            // Every camera in the pool that was not picked for this set is stopped if running and
            // then closed. This frees it, but any other holder of it loses it.
            var cams = cameraPool.Except(multiCameraCameras).ToArray();
            foreach(var cam in cams) {
                if(cam.IsOpen) {
                    if(cam.IsRunning) cam.RequestStop();
                    cam.CloseCamera();
                }
            }

            // The last flag is true only outside preview mode.
            return new MultiFrameSource(multiCameraCameras, multiCameraIds, bufferSize, !previewOnly);
        }

        private static bool ShouldPreservePhantomExternalSettings(IEnumerable<IPropertyCameraWithAoi> cameras) =>
            cameras.Any(ShouldPreservePhantomExternalSettings);

        private static bool ShouldPreservePhantomExternalSettings(object camera) =>
            camera is PhantomCamera phantomCamera && phantomCamera.PreserveExternalSettings;

        private static void AdoptCurrentCameraSettings(CameraBase cameraSource, DeviceCameraInfo cameraInfo) {
            // Useful for external publishers: adopt the current hardware state into project metadata.
            cameraInfo.Aoi = cameraSource.Aoi;
            // FPS and AOI are always adopted. Shutter and gain are only read when the camera
            // reports those features, so unsupported values are not copied.
            cameraInfo.RequestedFps = cameraSource.Fps.Value;
            if(cameraSource.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.ShutterMs))
                cameraInfo.ShutterMs = cameraSource.ShutterMs.Value;
            if(cameraSource.SupportedFeaturesWhenOpen.HasFlag(CameraSupportedFeature.GainIso))
                cameraInfo.GainIso = cameraSource.GainIso.Value;

            Log.Info("Preserved external Phantom camera settings for " + cameraInfo.CameraId + "; adopted current hardware state into project metadata.");
        }

        private static DeviceCameraInfo[] ExtractUniqueCameraInfos(DeviceCameraInfo[][] groups) {
            // The first info for each camera id wins, and the order of the groups is kept. Null
            // infos are not filtered out.
            return groups.SelectMany(group => group).DistinctBy(info => info.CameraId).ToArray();
        }
    }
}
