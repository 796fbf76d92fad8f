/*
 * Drives a stereo scene window and keeps the view's stereo-calibrated flag in step with the scene
 * storage. OnWindowOpen needs the base open to have set SceneStorage first. It then subscribes to
 * calibration changes and pushes the current state once, and OnWindowClose undoes the subscription
 * before the base close runs. LoadCalibration loads a stereo calibration for the view's scene
 * group, stores it as a single entry and saves it. Toggling calibration is refused.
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
    public class StereoScenePresenter : MainScenePresenter
    {
        private readonly IStereoSceneView _stereoSceneView;
        private StereoSceneStorage _stereoSceneStorage;

        protected StereoScenePresenter(EvraRenApplicationUiServices appServices, IStereoSceneView view)
            : base(appServices, view)
        {
            _stereoSceneView = view;
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // SceneStorage is read only after base.OnWindowOpen, and must really be a
            // StereoSceneStorage or the cast throws InvalidCastException.
            _stereoSceneStorage = (StereoSceneStorage)SceneStorage;
            _stereoSceneStorage.CameraCalibrationChanged += StereoSceneStorage_CameraCalibrationChanged;
            // The event reports only later changes, so the view is synced once here with the
            // present state.
            _stereoSceneView.SetStereoCameraCalibrated(_stereoSceneStorage.CameraCalibration != null);
        }

        protected override void OnWindowClose()
        {
            // Unsubscribing before nulling the field stops the storage from calling a handler that
            // would dereference null.
            _stereoSceneStorage.CameraCalibrationChanged -= StereoSceneStorage_CameraCalibrationChanged;
            _stereoSceneStorage = null;

            base.OnWindowClose();
        }

        public override void LoadCalibration(string calibrationFilePath)
        {
            // When this returns false nothing is loaded and the storage stays unchanged.
            if (!ShowReferenceFramesIfPossible())
                return;

            CameraCalibration calibration =
                ProjectManager.LoadCameraCalibration(calibrationFilePath, CalibrationType.Stereo, _stereoSceneView.Id.SceneGroupIndex, null);
            if (calibration != null)
            {
                // The calibration goes in as a one-element array, so index 0 is the one saved
                // next; a null load result leaves the storage alone.
                _stereoSceneStorage.SetCalibration(new[] { calibration });
                _stereoSceneStorage.SaveCameraCalibrationIfAny(0);
            }
        }

        public override void ToggleCalibration()
        {
            // Always throws, so callers must not offer this action for stereo scenes.
            throw new InvalidOperationException(
                "Stereo calibration is mandatory for stereo cameras and is therefore not allowed to toggle!");
        }

        protected override string GetWindowHeaderPrefix()
        {
            return $"{PresenterStrings.stereoPairStr} {SceneIndex}";
        }

        private void StereoSceneStorage_CameraCalibrationChanged(object sender, EventArgs e)
        {
            _stereoSceneView.SetStereoCameraCalibrated(_stereoSceneStorage.CameraCalibration != null);
        }

    }
}
