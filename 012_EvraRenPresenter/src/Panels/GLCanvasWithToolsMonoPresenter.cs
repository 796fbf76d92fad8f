/*
 * Connects a single-camera scene, held in a MonoSceneStorage, to one canvas view with tools, using
 * the first coordinate system of the selected plane as the source of what is drawn. OnWindowOpen
 * casts the scene storage, subscribes to that coordinate system's property changes, to
 * selected-plane switches and to thermal calibration changes, and then pushes the initial state to
 * the view. OnWindowClose removes those subscriptions. User toggles write the new flag both to the
 * first coordinate system of every plane and to the selected plane's, so switching planes keeps
 * the setting. The property-change handler then updates the view for each changed property.
 * _monoStorage is only set in OnWindowOpen, so that method must run before any other member here.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services.UiStates;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;

namespace EvraRen.Presenter.Panels
{
    /// <summary>
    /// Mono variant of the canvas presenter. Every viewIndex parameter is ignored, because there is
    /// only one view and one coordinate system slot, index 0.
    /// </summary>
    public class GLCanvasWithToolsMonoPresenter : GLCanvasWithToolsPresenter
    {
        /// <summary>
        /// Used only to read the post-processing state when a coordinate system is unlocked.
        /// </summary>
        private readonly UiStateManager _uiStateManager;

        /// <summary>
        /// Stays null until OnWindowOpen. Methods that dereference it throw NullReferenceException
        /// if they are called earlier.
        /// </summary>
        private MonoSceneStorage _monoStorage;

        /// <summary>
        /// The single view is wrapped in a one-element array for the base class, and the View
        /// property reads it back from Views[0].
        /// </summary>
        protected GLCanvasWithToolsMonoPresenter(EvraRenApplicationUiServices appServices, IGLCanvasWithToolsView view) : base(appServices, new[] { view })
        {
            _uiStateManager = appServices.UiStateManager;
        }

        private IGLCanvasWithToolsView View =>
            Views[0];

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();
            // A non-mono scene storage is a hard error here, because every other member depends on
            // the mono-specific coordinate system planes.
            _monoStorage = SceneStorage as MonoSceneStorage;
            if (_monoStorage == null)
            {
                throw new InvalidOperationException();
            }

            // This subscribes only to the currently selected plane's coordinate system.
            // CoordinateSystem_SelectedPlaneChanged moves the subscription when the plane changes,
            // so OnWindowClose detaches from whichever plane is selected at that time.
            _monoStorage.CoordinateSystemsForSelectedPlane[0].PropertyChanged += CoordinateSystem_PropertyChanged;
            _monoStorage.CoordinateSystemSelectedPlaneChanged += CoordinateSystem_SelectedPlaneChanged;
            _monoStorage.ThermalCalibrationChanged += MonoStorage_ThermalCalibrationChanged;
            // Size.Empty makes ShowOrHideDistortionsMap look up the resolution of the frame
            // currently shown.
            ShowOrHideDistortionsMap(0, Size.Empty);
            RefreshCoordinateSystem();
            var storage = GetCameraStorage(View);
            View.UpdateToolsPresenter();
            View.ShowMeasuringData(storage.ImageMeasuringData, SceneStorage.MeasuringGraphData, false);
            View.SetThermalCalibrationActive(_monoStorage.ThermalCalibration != null);

            UpdateOpticalAxisBtn(0, false);
            UpdateOpticalAxisCenterIfNeeded(0, false);
            if (ProjectStorage.IsEmpty)
            {
                ShowReferenceDataOnUiThreadAndRefreshCanvas();
            }
        }

        /// <summary>
        /// Re-applies the complete state of the selected plane's coordinate system to the view:
        /// distortions map, overlay, calibration and button flags, optical axis, and measuring
        /// data. It is called on open and after every plane switch.
        /// </summary>
        protected void RefreshCoordinateSystem()
        {
            ShowOrHideDistortionsMap(0, Size.Empty);
            View.SetCoordinateSystem2D(_monoStorage.CoordinateSystemsForSelectedPlane[0], false);
            View.SetCameraCalibrated(_monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibration != null);
            View.SetCoordinateSystemBtnChecked(_monoStorage.CoordinateSystemsForSelectedPlane[0].Shown);
            UpdateOpticalAxisBtn(0, false);
            UpdateOpticalAxisCenterIfNeeded(0, false);

            // When reference data is locked, only measuring data is shown and the reference data
            // redraw is skipped.
            var lockings = ProjectStorage.ReferenceDataLocked;
            ShowMeasuringData(lockings);
            if (!lockings)
            {
                ShowReferenceDataOnUiThreadAndRefreshCanvas();
            }
        }

        protected override void OnWindowClose()
        {
            _monoStorage.CoordinateSystemsForSelectedPlane[0].PropertyChanged -= CoordinateSystem_PropertyChanged;
            _monoStorage.CoordinateSystemSelectedPlaneChanged -= CoordinateSystem_SelectedPlaneChanged;
            _monoStorage.ThermalCalibrationChanged -= MonoStorage_ThermalCalibrationChanged;
            // The base close runs last, after the mono subscriptions are gone.
            base.OnWindowClose();
        }

        protected override IReadOnlyCollection<IDisplayedCanvasImageProvider> GetImageProviders() =>
            new[] { View };

        /// <summary>
        /// The button is enabled when either a scene camera exists or camera calibration is active.
        /// Its checked state comes from SceneStorage.OpticalAxisShown.
        /// </summary>
        protected override void UpdateOpticalAxisBtn(int viewIndex, bool refreshCanvas)
        {
            var published = SceneCameraOrNull != null || _monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibrationActive;
            View.SetOpticalAxisBtnEnabledAndChecked(published, SceneStorage.OpticalAxisShown, refreshCanvas);
        }

        /// <summary>
        /// Chooses the optical centre in this order. First comes the calibrated centre, which needs
        /// a calibration that is both present and active. Next comes the centre of the scene
        /// camera's AOI. With neither available, the view keeps its previous axis position.
        /// </summary>
        protected override void UpdateOpticalAxisCenterIfNeeded(int viewIndex, bool refreshCanvas)
        {
            DoublePoint? point;
            if (_monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibration != null && _monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibrationActive)
            {
                point = _monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibration.GetOpticalCenterPx(0);
            }
            else if (SceneCameraOrNull != null)
            {
                // Single() throws unless the scene camera holds exactly one camera. For example,
                // an AOI of 1281 by 1024 gives the point (640, 512) after truncation to int.
                var pair = SceneCameraOrNull.Cameras.Single().Aoi;
                point = new DoublePoint(new Point((int)(pair.Width / 2), (int)(pair.Height / 2)));
            }
            else
            {
                return;
            }

            View.SetOpticalAxis(point.Value, refreshCanvas);
        }

        protected override bool IsViewCalibrated(int viewIndex) =>
            _monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibrationActive;

        /// <summary>
        /// Showing the coordinate system while the metrology tool is already shown needs a
        /// displayed frame. Without one, the user gets a warning, false is returned and nothing
        /// changes. Hiding is never blocked.
        /// </summary>
        public override bool SetCoordSystemShown(bool value)
        {
            if (value && _monoStorage.CoordinateSystemsForSelectedPlane[0].MetrologyToolShown)
            {
                // The frame is obtained only to test for its presence and is disposed right away.
                using (var frame = ShownFramesManager.GetShownFrame(View.Id.SceneGroupIndex, View.Id.CamStorageIndex))
                {
                    if (frame == null)
                    {
                        MessageReporter.ReportWarning(PresenterBaseStrings.metrologyToolWarning, null);
                        return false;
                    }
                }
            }

            MessageReporter.RunBlockingWithReporting(delegate
            {
                // The value is written to every plane's first coordinate system and to the
                // selected plane's, so all planes stay in step.
                _monoStorage.CoordinateSystemPlanes.ForEach(csp => csp.CoordinateSystems[0].Shown = value);
                _monoStorage.CoordinateSystemsForSelectedPlane[0].Shown = value;
            });
            return true;
        }

        /// <summary>
        /// Mirrors SetCoordSystemShown with the roles swapped: the metrology tool needs a shown
        /// frame only when the coordinate system is already visible.
        /// </summary>
        public override bool SetMetrologyToolShown(bool value)
        {
            if (value && _monoStorage.CoordinateSystemsForSelectedPlane[0].Shown)
            {
                using (var frame = ShownFramesManager.GetShownFrame(View.Id.SceneGroupIndex, View.Id.CamStorageIndex))
                {
                    if (frame == null)
                    {
                        MessageReporter.ReportWarning(PresenterBaseStrings.metrologyToolWarning, null);
                        return false;
                    }
                }
            }

            MessageReporter.RunBlockingWithReporting(delegate
            {
                _monoStorage.CoordinateSystemPlanes.ForEach(csp => csp.CoordinateSystems[0].MetrologyToolShown = value);
                _monoStorage.CoordinateSystemsForSelectedPlane[0].MetrologyToolShown = value;
            });
            return true;
        }

        public override void RescaleCoordSystem(int viewIndex, int frameWidth, int frameHeight)
        {
            // Rescaling happens only for a coordinate system in the Default state. Other states keep
            // their geometry.
            if (_monoStorage.CoordinateSystemsForSelectedPlane[0].Status == CoordinateSystem2DStatus.Default)
            {
                // The Default status is checked only on the selected plane, yet every plane's
                // first coordinate system is rescaled and reset when it passes.
                _monoStorage.CoordinateSystemPlanes.ForEach(csp => csp.CoordinateSystems[0].RescaleToFrameAndReset(frameWidth, frameHeight));
                _monoStorage.CoordinateSystemsForSelectedPlane[0].RescaleToFrameAndReset(frameWidth, frameHeight);
            }
        }

        /// <summary>
        /// Clears the distortions map flag on every plane, then tells the user the feature is not
        /// supported.
        /// </summary>
        public override void HideDistortionMapForLackingSupport()
        {
            _monoStorage.CoordinateSystemPlanes.ForEach(csp => csp.CoordinateSystems[0].DistortionsMapShown = false);
            _monoStorage.CoordinateSystemsForSelectedPlane[0].DistortionsMapShown = false;
            MessageReporter.ReportWarning(PresenterStrings.notSupportedWarning, null);
        }

        public override void ShowOrHideDistortionsMap(int viewIndex, Size frameResolution)
        {
            if (_monoStorage.CoordinateSystemsForSelectedPlane[0].DistortionsMapShown)
            {
                // An empty frameResolution falls back to the resolution of the shown frame for
                // this scene and camera slot.
                var frameSizeEffective = frameResolution.IsEmpty ? ShownFramesManager.GetShownFrameResolution(SceneIndex, View.Id.CamStorageIndex) : frameResolution;
                // With no resolution available, the map cannot be built, so the flag is switched
                // off on all planes instead of drawing anything.
                if (frameSizeEffective.IsEmpty)
                {
                    _monoStorage.CoordinateSystemPlanes.ForEach(csp => csp.CoordinateSystems[0].DistortionsMapShown = false);
                    _monoStorage.CoordinateSystemsForSelectedPlane[0].DistortionsMapShown = false;
                }
                else
                {
                    // CreateDistortionsMap returns the map points and gives back, through out
                    // parameters, the origin offset in the reference frame. The view needs that
                    // offset to place the points.
                    var points = _monoStorage.CoordinateSystemsForSelectedPlane[0].CreateDistortionsMap(frameSizeEffective.Width, frameSizeEffective.Height, out var originInRefFrameX, out var originInRefFrameY);
                    View.ShowOrHideDistortionsMap(true, points, originInRefFrameX, originInRefFrameY);
                }
            }
            else
            {
                View.ShowOrHideDistortionsMap(false, null, 0, 0);
            }
        }

        /// <summary>
        /// Translates a property change on the selected coordinate system into the matching view
        /// updates. The Shown, Status and MetrologyToolShown cases pass true as the second argument
        /// of SetCoordinateSystem2D, while the other cases pass false.
        /// </summary>
        private void CoordinateSystem_PropertyChanged(object sender, CoordinateSystem2DPropertyName name)
        {
            switch (name)
            {
                case CoordinateSystem2DPropertyName.Shown:
                    View.SetCoordinateSystem2D(_monoStorage.CoordinateSystemsForSelectedPlane[0], true);
                    View.SetCameraCalibrated(_monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibration != null);
                    View.SetCoordinateSystemBtnChecked(_monoStorage.CoordinateSystemsForSelectedPlane[0].Shown);
                    break;

                // Follows the same measuring and reference data steps as the end of
                // RefreshCoordinateSystem.
                case CoordinateSystem2DPropertyName.CameraCalibration:
                {
                    var flag = ProjectStorage.ReferenceDataLocked;
                    View.SetCoordinateSystem2D(_monoStorage.CoordinateSystemsForSelectedPlane[0], false);
                    View.SetCameraCalibrated(_monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibration != null);
                    ShowMeasuringData(flag);
                    if (!flag)
                    {
                        ShowReferenceDataOnUiThreadAndRefreshCanvas();
                    }

                    break;
                }

                case CoordinateSystem2DPropertyName.PositionLocked:
                    // Extra handling applies only when a position is unlocked while the whole
                    // project is locked.
                    if (!_monoStorage.CoordinateSystemsForSelectedPlane[0].PositionLocked && ProjectStorage.ProjectLocked)
                    {
                        var hasChainProbes = SceneStorage.ReferenceComputedData.GetChainProbes().Any();
                        var hasPolylineProbes = SceneStorage.ReferenceComputedData.GetPolylineProbes().Any();
                        var hasStrainGauges = SceneStorage.ReferenceComputedData.GetStrainGauges().Any();
                        var hasNeckGauges = SceneStorage.ReferenceComputedData.GetNeckGauges().Any();
                        var hasShearProbes = SceneStorage.ReferenceComputedData.GetShearProbes().Any();
                        // If any probes or gauges are computed, the user is asked whether to clear
                        // all computed data. Yes unlocks the project and clears it. No re-locks
                        // the position on every plane and returns without a view update.
                        if (hasChainProbes || hasPolylineProbes || hasStrainGauges || hasNeckGauges || hasShearProbes)
                        {
                            var settings = SettingsLocator.Instance.GetSettings<SystemSettings>();
                            if (MessageReporter.ShowYesNoDialogIfNecessary(PresenterBaseStrings.clearComputedDataQuestion + "\n\n" + PresenterBaseStrings.computedProbesWarning, settings.DebuggingParameters, x => x.DoNotShowClearComputedDataDialog))
                            {
                                ProjectStorage.UnlockProjectAndClearAllData();
                                // The invariant-culture text of the same resource is passed beside
                                // the localized one.
                                var str = PresenterBaseStrings.ResourceManager.GetString("referenceUnlockedInfo", CultureInfo.InvariantCulture);
                                MessageReporter.ReportInfoSilent(PresenterBaseStrings.referenceUnlockedInfo, str);
                            }
                            else
                            {
                                _monoStorage.CoordinateSystemPlanes.ForEach(csp => csp.CoordinateSystems[0].PositionLocked = true);
                                _monoStorage.CoordinateSystemsForSelectedPlane[0].PositionLocked = true;
                                return;
                            }
                        }
                        else if (_uiStateManager.CurrentState.IsPostProcessingExecutingEnabled == null)
                        {
                            MessageReporter.ReportWarning(PresenterStrings.coordSystemPostProcessNeededWarning, string.Empty);
                        }
                    }

                    View.SetCoordinateSystem2D(_monoStorage.CoordinateSystemsForSelectedPlane[0], false);
                    View.SetCameraCalibrated(_monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibration != null);
                    break;

                // An AOI change affects only the optical axis button and its centre, and both
                // redraw the canvas.
                case CoordinateSystem2DPropertyName.Aoi:
                    UpdateOpticalAxisBtn(0, true);
                    UpdateOpticalAxisCenterIfNeeded(0, true);
                    break;

                case CoordinateSystem2DPropertyName.PointCoordinates:
                    View.SetCoordinateSystem2D(_monoStorage.CoordinateSystemsForSelectedPlane[0], false);
                    View.SetCameraCalibrated(_monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibration != null);
                    // Moved points can change the calibrated optical centre, so the axis is
                    // recomputed and the canvas refreshed.
                    UpdateOpticalAxisCenterIfNeeded(0, true);
                    break;

                case CoordinateSystem2DPropertyName.DistortionsMapShown:
                    ShowOrHideDistortionsMap(0, Size.Empty);
                    break;

                case CoordinateSystem2DPropertyName.Status:
                case CoordinateSystem2DPropertyName.MetrologyToolShown:
                    View.SetCoordinateSystem2D(_monoStorage.CoordinateSystemsForSelectedPlane[0], true);
                    View.SetCameraCalibrated(_monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibration != null);
                    break;
            }
        }

        /// <summary>
        /// Moves the single property subscription from the old plane's coordinate system to the new
        /// one, so only the selected plane raises view updates. It then redraws the full state.
        /// </summary>
        private void CoordinateSystem_SelectedPlaneChanged(object sender, CoordinateSystemsSelectedPlaneChangedAttributes attrs)
        {
            attrs.oldValue.CoordinateSystems[0].PropertyChanged -= CoordinateSystem_PropertyChanged;
            attrs.newValue.CoordinateSystems[0].PropertyChanged += CoordinateSystem_PropertyChanged;
            RefreshCoordinateSystem();
        }

        /// <summary>
        /// Enables the thermal calibration indicator exactly when the storage holds a thermal
        /// calibration.
        /// </summary>
        private void MonoStorage_ThermalCalibrationChanged(object sender, EventArgs e)
        {
            View.SetThermalCalibrationActive(_monoStorage.ThermalCalibration != null);
        }

        protected override void PresentationSettings_PropertyChanged(object sender, PresentationSettingPropertyName name)
        {
            // A change to metrology tool parameters needs a redraw of the overlay and the scene
            // image, and that is only possible while a frame is shown.
            if (name == PresentationSettingPropertyName.MetrologyToolParameters)
            {
                using (var frame = ShownFramesManager.GetShownFrame(View.Id.SceneGroupIndex, View.Id.CamStorageIndex))
                {
                    if (frame != null)
                    {
                        MessageReporter.RunBlockingWithReporting(delegate
                        {
                            // The overlay is redrawn only when both the coordinate system and its
                            // metrology tool are visible.
                            if (_monoStorage.CoordinateSystemsForSelectedPlane[0].Shown && _monoStorage.CoordinateSystemsForSelectedPlane[0].MetrologyToolShown)
                            {
                                View.SetCoordinateSystem2D(_monoStorage.CoordinateSystemsForSelectedPlane[0], false);
                                View.SetCameraCalibrated(_monoStorage.CoordinateSystemsForSelectedPlane[0].CameraCalibration != null);
                            }

                            View.RunOnUiThread(() =>
                            {
                                // The image is redrawn on the UI thread with the motion matrix and
                                // motion system at index 0, matching the single view.
                                View.DisplaySceneImage(frame.GetValueOrNull(), ShownFrameMotionMatrices[0], ShownFrameMotionSystems[0]);
                                View.RefreshCanvas();
                            });
                        });
                    }
                    else
                    {
                        // With no frame shown, the metrology tool is turned off on every plane
                        // instead of being redrawn.
                        _monoStorage.CoordinateSystemPlanes.ForEach(csp => csp.CoordinateSystems[0].MetrologyToolShown = false);
                        _monoStorage.CoordinateSystemsForSelectedPlane[0].MetrologyToolShown = false;
                    }
                }
            }
            // Base handling runs for every setting, including MetrologyToolParameters, after the
            // mono-specific redraw.
            base.PresentationSettings_PropertyChanged(sender, name);
        }
    }
}
