/*
 * Presents several cameras as one property camera. Reads come from a single main camera, and
 * writes go to every camera that is not an IInfraCamera. StartingOrStopping and PropertyChanged
 * are forwarded from the main camera only, with the group as sender. Changing the main camera
 * moves those handlers to the new camera, and Dispose removes them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using EvraRen.Utilities;
using EvraRen.Domain.Cameras.CameraTypes;
using ManagedCameraLib;
using Basler.Pylon;
using tc.cam.net;
using log4net;

namespace EvraRen.Domain.Cameras
{
    sealed class PropertyCameraGroup : IPropertyCameras
    {
        private readonly IPropertyCameraWithAoi[] _allCameras;
        /// <summary>
        /// Index into _allCameras of the camera whose values the getters return and whose events
        /// are forwarded; it is set in the constructor and changed only by
        /// ChangeMasterCameraInGroup.
        /// </summary>
        private int _mainGroupCameraIndex;

        internal IPropertyCamera MainGroupCamera { get { return _allCameras[_mainGroupCameraIndex]; } }

        internal PropertyCameraGroup(bool previewOnly, params IPropertyCameraWithAoi[] cameras)
        {
            if (cameras == null) {
                throw new ArgumentNullException("cameras");
            }
            if (cameras.Length == 0) {
                throw new ArgumentException("cameras array cannot be empty.");
            }
            if (cameras.Any(item => item == null)) {
                throw new ArgumentNullException("cameras");
            }
            // Passing the same camera twice is rejected, so each camera appears at most once in
            // the group.
            if (cameras.Distinct().Count() != cameras.Length) {
                throw new ArgumentException("All cameras must be unique.");
            }
            // The one-IR-camera limit applies only outside preview mode; in preview mode
            // InfraCamera stays null.
            if (!previewOnly)
            {
                if (cameras.Count(c => c is IInfraCamera) > 1) {
                    throw new ArgumentException("Only a single IR camera is allowed per scene.");
                }
            }

            _allCameras = cameras;
            // With more than one camera, the main camera is the first non-infra one, and Math.Max
            // turns a negative index into 0. Example: [IR, RGB] gives index 1; a single camera
            // always gives 0.
            _mainGroupCameraIndex = cameras.Length > 1 ? Math.Max(0, cameras.IndexOfFirst(cam => !(cam is IInfraCamera), 0)) : 0;

            if (!previewOnly)
            {
                InfraCamera = cameras.OfType<IInfraCamera>().SingleOrDefault();
            }

            // Handlers go only on the main camera, so events raised by the other cameras are not
            // forwarded.
            RegisterEvents();
        }

        public IInfraCamera InfraCamera { get; }

        /// <summary>
        /// Only removes the event handlers; the cameras in the group are not disposed here.
        /// </summary>
        public void Dispose()
        {
            UnregisterEvents();
        }
        public IReadOnlyList<IPropertyCameraWithAoi> Cameras { get { return _allCameras; } }

        private IEnumerable<IPropertyCamera> NonInfraCameras { get { return _allCameras.Where(cam => !(cam is IInfraCamera)); } }

        private void RegisterEvents()
        {
            MainGroupCamera.StartingOrStopping += MasterCamera_StartingOrStopping;
            MainGroupCamera.PropertyChanged += MasterCamera_PropertyChanged;
        }

        private void UnregisterEvents()
        {
            MainGroupCamera.StartingOrStopping -= MasterCamera_StartingOrStopping;
            MainGroupCamera.PropertyChanged -= MasterCamera_PropertyChanged;
        }

        private void MasterCamera_PropertyChanged(object sender, LiveCameraPropertyName args)
        {
            PropertyChanged?.Invoke(this, args);
        }

        private void MasterCamera_StartingOrStopping(object sender, EventArgs e)
        {
            StartingOrStopping?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler StartingOrStopping;
        public event TypeSafePropertyChangedEventHandler<LiveCameraPropertyName> PropertyChanged;


        #region IPropertyCamera
        /// <summary>
        /// Builds one info object for the whole group. Names and ids are joined with a trailing
        /// space after each, so cameras "A" and "B" give "A B ". Availability is true only if every
        /// camera is available, and brand types are OR-combined.
        /// </summary>
        public DeviceCameraInfo DeviceCameraInfo { get
            {
                var cameraNames = "";
                var cameraIds = "";
                var availability = true;

                foreach (var cam in _allCameras)
                {
                    cameraNames += cam.DeviceCameraInfo.CameraName + ' ';
                    cameraIds += cam.DeviceCameraInfo.CameraId + ' ';
                    availability = availability && cam.DeviceCameraInfo.IsAvailable;
                }

                return new DeviceCameraInfo(
                    _allCameras.Select(cam => cam.DeviceCameraInfo.BrandType).EnumsBitOr(),
                    cameraIds, availability, cameraNames);


            }
        }
        /// <summary>
        /// Flags are AND-combined over the non-infra cameras, so the group reports only the
        /// features that all of them share; the IR camera's features do not count.
        /// </summary>
        public CameraSupportedFeature SupportedFeaturesWhenOpen { get { return NonInfraCameras.Select(cam => cam.SupportedFeaturesWhenOpen).EnumsBitAnd(); } }
        public CameraSupportedFeature SupportedFeaturesWhenRunning { get { return NonInfraCameras.Select(cam => cam.SupportedFeaturesWhenRunning).EnumsBitAnd(); } }


        //All- properties have just one set. The get value in accordance with the main device in group.
        public DecimalValueAndRange ShutterMs { get { return MainGroupCamera.ShutterMs; } set { NonInfraCameras.ForEach(cam => cam.ShutterMs = value); } }
        /// <summary>
        /// Each getter reads the main camera only, and each setter applies the value to every
        /// non-infra camera.
        /// </summary>
        public DecimalValueAndRange GainIso { get { return MainGroupCamera.GainIso; } set { NonInfraCameras.ForEach(cam => cam.GainIso = value); } }
        public DecimalValueAndRange Fps { get { return MainGroupCamera.Fps; } set { NonInfraCameras.ForEach(cam => cam.Fps = value); } }
        public DecimalValueAndRangeItems HighSnr { get { return MainGroupCamera.HighSnr; } set { NonInfraCameras.ForEach(cam => cam.HighSnr = value); } }
        public bool AutoShutterEnabled { get { return MainGroupCamera.AutoShutterEnabled; } set { NonInfraCameras.ForEach(cam => cam.AutoShutterEnabled = value); } }
        public bool AutoGainEnabled { get { return MainGroupCamera.AutoGainEnabled; } set { NonInfraCameras.ForEach(cam => cam.AutoGainEnabled = value); } }
        public bool LightsEnabled { get { return MainGroupCamera.LightsEnabled; } set { NonInfraCameras.ForEach(cam => cam.LightsEnabled = value); } }

        public CameraDataFlowInfo GetEstimatedDataFlowInfo()
        {
            var fps = MainGroupCamera.GetEstimatedDataFlowInfo().CurrentFps;
            // The main camera's fps decides the result. When it reports none, for example a
            // CameraBase that is not open, an empty info is returned; otherwise every camera,
            // including the IR one, is aggregated at that fps.
            if (fps == null)
            {
                return new CameraDataFlowInfo();
            }
            return CameraDataFlowInfo.Aggregate(fps.Value, Cameras.Select(cam => cam.GetEstimatedDataFlowInfo()));
        }

        public void ShowConfigDialog()
        {
            NonInfraCameras.ForEach(cam => cam.ShowConfigDialog());
        }

        public bool IsRunning { get { return MainGroupCamera.IsRunning; } }

        #endregion

        /// <summary>
        /// Changes the master camera of the camera view.
        /// </summary>
        /// <param name="cameraId">Id of the camera to set as the new master camera.</param>
        /// <exception cref="ArgumentException"/>
        public void ChangeMasterCameraInGroup(string cameraId)
        {
            if (!ContainsMasterCamera(cameraId))
            {
                throw new ArgumentException("cameraId does not exists in this PropertyCameraGroup");
            }
            // If several cameras share an id, the first match becomes the main camera.
            var newMasterPropCam = _allCameras.First(camera => camera.DeviceCameraInfo.CameraId == cameraId); //Replacement MasterCamera to substitute current MasterCamera.
            // Handlers must be removed while the index still points at the old camera; otherwise
            // they would stay attached to it and events would be forwarded twice.
            UnregisterEvents();
            _mainGroupCameraIndex = _allCameras.ToList().IndexOf(newMasterPropCam);
            RegisterEvents();
        }

        /// <summary>
        /// Checks if the cameraId exists in the camera group.
        /// </summary>
        /// <param name="cameraId">The Id of the camera to look for.</param>
        /// <returns>Returns true if the camera is in this camera group view.</returns>
        public bool ContainsMasterCamera(string cameraId)
        {
            // Matches any camera in the group by id, the IR camera included.
            return _allCameras.FirstOrDefault(c => c.DeviceCameraInfo.CameraId == cameraId) != null;
        }
    }
}
