/*
 * Drives a stitched stereo scene window and mirrors whether the storage holds a camera calibration
 * onto the view. It uses the same open/close pairing as the other scene presenters: the storage is
 * cast after the base open, subscribed to and synced once. On close it is unsubscribed and cleared
 * before the base close. LoadCalibration loads a stitched-stereo calibration for the view's scene
 * group, stores it as one entry and saves entry 0. Toggling calibration always throws.
 */
using System;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;


namespace EvraRen.Presenter.Windows
{
    public class StitchedStereoScenePresenter : MainScenePresenter
    {
        private readonly IStitchedStereoSceneView _stitchedStereoSceneView;
        private StitchedStereoSceneStorage _stitchedStereoSceneStorage;

        protected StitchedStereoScenePresenter(EvraRenApplicationUiServices appServices, IStitchedStereoSceneView view)
            : base(appServices, view)
        {
            _stitchedStereoSceneView = view;
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // Requires base.OnWindowOpen to have set SceneStorage to a StitchedStereoSceneStorage;
            // any other type makes the cast throw.
            _stitchedStereoSceneStorage = (StitchedStereoSceneStorage)SceneStorage;
            _stitchedStereoSceneStorage.CameraCalibrationChanged += StitchedStereoSceneStorage_CameraCalibrationChanged;
            // Syncs the view once now, because the handler runs only on later calibration changes.
            _stitchedStereoSceneView.SetStereoCamerasCalibrated(_stitchedStereoSceneStorage.CameraCalibration != null);
        }

        protected override void OnWindowClose()
        {
            _stitchedStereoSceneStorage.CameraCalibrationChanged -= StitchedStereoSceneStorage_CameraCalibrationChanged;
            // Done after unsubscribing so a late event cannot reach the handler with a null field.
            _stitchedStereoSceneStorage = null;

            base.OnWindowClose();
        }

        public override void LoadCalibration(string calibrationFilePath)
        {
            // Loading is skipped entirely when reference frames cannot be shown.
            if (!ShowReferenceFramesIfPossible())
                return;

            CameraCalibration calibration =
                ProjectManager.LoadCameraCalibration(calibrationFilePath, CalibrationType.StereoStitched, _stitchedStereoSceneView.Id.SceneGroupIndex, null);
            if (calibration != null)
            {
                // One calibration is wrapped in a one-element array, which is why the save call
                // uses index 0.
                _stitchedStereoSceneStorage.SetCalibration(new[] { calibration });
                _stitchedStereoSceneStorage.SaveCameraCalibrationIfAny(0);
            }
        }

        public override void ToggleCalibration()
        {
            throw new InvalidOperationException(
                "Stereo calibration is mandatory for stereo cameras and is therefore not allowed to toggle!");
        }

        protected override string GetWindowHeaderPrefix()
        {
            return $"{PresenterStrings.stereoStitchingStr} {SceneIndex}";
        }

        private void StitchedStereoSceneStorage_CameraCalibrationChanged(object sender, EventArgs e)
        {
            _stitchedStereoSceneView.SetStereoCamerasCalibrated(_stitchedStereoSceneStorage.CameraCalibration != null);
        }

    }
}
