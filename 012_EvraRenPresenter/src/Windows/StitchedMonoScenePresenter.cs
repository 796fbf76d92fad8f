/*
 * Drives a stitched mono scene window and reports two flags to the view: whether every camera of
 * the selected plane is calibrated, and whether a thermal calibration exists. It holds the
 * coordinate-system array of the selected plane but listens only to element 0's PropertyChanged.
 * Each notification re-checks the whole array. When the selected plane changes, that single
 * subscription moves to element 0 of the new array. Subscriptions are made after base.OnWindowOpen
 * and removed before base.OnWindowClose. Loading calibration does nothing, and toggling is
 * refused.
 */
using System;
using System.Drawing;
using System.Linq;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Computation;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;


namespace EvraRen.Presenter.Windows
{
    public class StitchedMonoScenePresenter : MainScenePresenter
    {
        private readonly IStitchedMonoSceneView _stitchedMonoSceneView;
        private StitchedMonoSceneStorage _stitchedMonoSceneStorage;
        /// <summary>
        /// Array for the currently selected plane; element 0 is the only one carrying the
        /// PropertyChanged subscription.
        /// </summary>
        private CoordinateSystem2D[] _coordinateSystems;

        protected StitchedMonoScenePresenter(EvraRenApplicationUiServices appServices, IStitchedMonoSceneView view)
            : base(appServices, view)
        {
            _stitchedMonoSceneView = view;
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            _stitchedMonoSceneStorage = (StitchedMonoSceneStorage)SceneStorage;
            // Indexing [0] below throws if the selected plane has no coordinate systems.
            _coordinateSystems = _stitchedMonoSceneStorage.CoordinateSystemsForSelectedPlane;

            _coordinateSystems[0].PropertyChanged += PrimaryCoordinateSystem_PropertyChanged;
            _stitchedMonoSceneStorage.CoordinateSystemSelectedPlaneChanged += PrimaryCoordinateSystem_SelectedPlaneChanged;
            // True only if every entry has a calibration; for example, two of three calibrated
            // gives false.
            _stitchedMonoSceneView.SetCamerasCalibrated(_coordinateSystems.All(item => item.CameraCalibration != null));

            _stitchedMonoSceneStorage.ThermalCalibrationChanged += StitchedMonoSceneStorage_ThermalCalibrationChanged;
            // Initial sync, since ThermalCalibrationChanged fires only on later changes.
            UpdateThermalCalibrationStatus();
        }

        protected override void OnWindowClose()
        {
            // Removes the handler from the same element 0 that the plane-change handler last
            // subscribed to, so no stale subscription remains.
            _coordinateSystems[0].PropertyChanged -= PrimaryCoordinateSystem_PropertyChanged;
            _stitchedMonoSceneStorage.CoordinateSystemSelectedPlaneChanged -= PrimaryCoordinateSystem_SelectedPlaneChanged;
            _stitchedMonoSceneStorage.ThermalCalibrationChanged -= StitchedMonoSceneStorage_ThermalCalibrationChanged;
            _coordinateSystems = null;

            base.OnWindowClose();
        }

        /// <summary>
        /// Intentionally a no-op for stitched mono scenes, so a calibration file path is ignored
        /// here.
        /// </summary>
        public override void LoadCalibration(string calibrationFilePath)
        {
        }

        public override void ToggleCalibration()
        {
            throw new InvalidOperationException(
                "It is not allowed to toggle calibration of stitched cameras!");
        }

        protected override string GetWindowHeaderPrefix()
        {
            return $"{PresenterStrings.monoStitchingStr} {SceneIndex}";
        }

        private void PrimaryCoordinateSystem_PropertyChanged(object sender, CoordinateSystem2DPropertyName name)
        {
            // Other property names are ignored, since only the calibration affects the view flag.
            if (name == CoordinateSystem2DPropertyName.CameraCalibration)
            {
                _stitchedMonoSceneView.SetCamerasCalibrated(_coordinateSystems.All(item => item.CameraCalibration != null));
            }
        }

        private void PrimaryCoordinateSystem_SelectedPlaneChanged(object sender, CoordinateSystemsSelectedPlaneChangedAttributes changes)
        {
            // The old array's first element must be unsubscribed before the field is replaced, or
            // it would keep calling this presenter for a plane no longer shown.
            _coordinateSystems[0].PropertyChanged -= PrimaryCoordinateSystem_PropertyChanged;
            _coordinateSystems = _stitchedMonoSceneStorage.CoordinateSystemsForSelectedPlane;
            _coordinateSystems[0].PropertyChanged += PrimaryCoordinateSystem_PropertyChanged;
            // Recomputed at once because the new plane can have a different calibration state.
            _stitchedMonoSceneView.SetCamerasCalibrated(_coordinateSystems.All(item => item.CameraCalibration != null));
        }

        private void StitchedMonoSceneStorage_ThermalCalibrationChanged(object sender, EventArgs e)
        {
            UpdateThermalCalibrationStatus();
        }

        private void UpdateThermalCalibrationStatus()
        {
            _stitchedMonoSceneView.SetThermalCalibrationStatus(_stitchedMonoSceneStorage.ThermalCalibration != null);
        }

    }
}
