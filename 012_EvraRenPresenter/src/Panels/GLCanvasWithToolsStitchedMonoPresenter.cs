/*
 * Presents a stitched mono scene, in which several OpenGL canvas views each show one camera's part
 * of the scene and a separate merged canvas is also fed with images. When the window opens, the
 * presenter casts the scene storage to StitchedMonoSceneStorage and subscribes to the coordinate
 * systems of the selected plane, to plane changes and to thermal-calibration changes. It then
 * pushes each view's coordinate system, calibration state, optical axis and distortion map to that
 * view, and closing the window removes the same handlers. Throughout, view i is paired with
 * coordinate system i of the selected plane, so that array and Views must line up. The
 * coordinate-system and metrology-tool show toggles are applied to every coordinate system at
 * once, and enabling them is gated on the first view's shown frames.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EvraRen.Domain.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Presenter.Base.Panels;
using EvraRen.Presenter.Base.Panels.Views;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;

namespace EvraRen.Presenter.Panels
{
    public class GLCanvasWithToolsStitchedMonoPresenter : GLCanvasWithToolsPresenter
    {
        /// <summary>
        /// The merged canvas is not one of Views; it only takes part as an extra image provider.
        /// </summary>
        private readonly IMergedGLCanvasPanelView _mergedCanvasView;
        /// <summary>
        /// This field is assigned in OnWindowOpen and dereferenced without null checks by the other
        /// members, so they rely on the window having been opened first.
        /// </summary>
        private StitchedMonoSceneStorage _stitchedMonoStorage;

        protected GLCanvasWithToolsStitchedMonoPresenter(EvraRenApplicationUiServices appServices,
            IGLCanvasWithToolsView[] views, IMergedGLCanvasPanelView mergedCanvasView)
            : base(appServices, views)
        {
            // A stitched scene needs at least two per-camera canvases. With fewer, the constructor
            // throws before the merged view is stored.
            if (views.Length < 2)
                throw new ArgumentException("Stitched mono scene must contain at least 2 OpenGL Canvas views.");
            _mergedCanvasView = mergedCanvasView;
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // For any other storage type the cast yields null, and opening the window fails with
            // InvalidOperationException.
            _stitchedMonoStorage = SceneStorage as StitchedMonoSceneStorage;
            if (_stitchedMonoStorage == null)
                throw new InvalidOperationException();

            // Handlers are attached only to the selected plane's coordinate systems.
            // CoordinateSystem_SelectedPlaneChanged moves them when the plane changes, so
            // OnWindowClose detaches from the right set.
            _stitchedMonoStorage.CoordinateSystemsForSelectedPlane.ForEach(item =>
                item.PropertyChanged += CoordinateSystem_PropertyChanged);
            _stitchedMonoStorage.CoordinateSystemSelectedPlaneChanged += CoordinateSystem_SelectedPlaneChanged;

            _stitchedMonoStorage.ThermalCalibrationChanged += StitchedMonoStorage_ThermalCalibrationChanged;

            // The loop assumes that CoordinateSystemsForSelectedPlane has at least Views.Count
            // entries, because index i is used for both.
            for (var viewIndex = 0; viewIndex < Views.Count; viewIndex++)
            {
                var coordSystem = _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[viewIndex];
                // Passing Size.Empty makes ShowOrHideDistortionsMap read the resolution from
                // frames already shown for this view.
                ShowOrHideDistortionsMap(viewIndex, Size.Empty);
                // This needs to be called before SetCoordinateSystemShown(CoordSystems[i].Shown)
                // below otherwise the drawing of the coord system ticks does not look proper for
                // tilted world-to-nominal-image calibrations.
                Views[viewIndex].SetCoordinateSystem2D(coordSystem, refreshCanvas: false);
                Views[viewIndex].SetCameraCalibrated(coordSystem.CameraCalibration != null);
                Views[viewIndex].SetCoordinateSystemBtnChecked(coordSystem.Shown);
                Views[viewIndex].SetThermalCalibrationActive(_stitchedMonoStorage.ThermalCalibration != null);
                UpdateOpticalAxisBtn(viewIndex, false);
                UpdateOpticalAxisCenterIfNeeded(viewIndex, false);

                // ShowMeasuringData is called once per view with the same lock flag, and the
                // reference data is shown only for an empty project, once after all views are set.
                ShowMeasuringData(ProjectStorage.ReferenceDataLocked);
            }

            if (ProjectStorage.IsEmpty)
                ShowReferenceDataOnUiThreadAndRefreshCanvas();
        }

        protected override void OnWindowClose()
        {
            // These unsubscriptions mirror OnWindowOpen and must run before the base class closes,
            // while _stitchedMonoStorage is still set.
            _stitchedMonoStorage.CoordinateSystemsForSelectedPlane.ForEach(item =>
                item.PropertyChanged -= CoordinateSystem_PropertyChanged);
            _stitchedMonoStorage.CoordinateSystemSelectedPlaneChanged -= CoordinateSystem_SelectedPlaneChanged;

            _stitchedMonoStorage.ThermalCalibrationChanged -= StitchedMonoStorage_ThermalCalibrationChanged;

            base.OnWindowClose();
        }

        protected override IReadOnlyCollection<IDisplayedCanvasImageProvider> GetImageProviders()
        {
            // The per-camera views come first and the merged canvas is appended last, so provider
            // index Views.Count is the merged view.
            return Views
                .ConcatOne<IDisplayedCanvasImageProvider>(_mergedCanvasView).ToArray();
        }

        protected override void UpdateOpticalAxisBtn(int viewIndex, bool refreshCanvas)
        {
            var coordSystem2D = _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[viewIndex];
            // The button is enabled when the scene has a camera, or when this view's coordinate
            // system has an active calibration. Its checked state comes from the scene-wide
            // OpticalAxisShown.
            var opticalAxisBtnEnabled = SceneCameraOrNull != null ||
                                        (coordSystem2D != null && coordSystem2D.CameraCalibrationActive);
            Views[viewIndex].SetOpticalAxisBtnEnabledAndChecked(opticalAxisBtnEnabled, SceneStorage.OpticalAxisShown,
                refreshCanvas);
        }

        /// <summary>
        /// The optical centre comes from the active calibration if there is one, otherwise from the
        /// centre of the camera's AOI. If neither exists, the view keeps its previous axis and no
        /// refresh happens.
        /// </summary>
        protected override void UpdateOpticalAxisCenterIfNeeded(int viewIndex, bool refreshCanvas)
        {
            DoublePoint optAxis;

            var coordSystem2D = _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[viewIndex];
            // Compute the distorted principal point and use this as the optical center for rendering.
            if (coordSystem2D.CameraCalibration != null && coordSystem2D.CameraCalibrationActive)
                optAxis = ((CameraCalibration)coordSystem2D.CameraCalibration).GetOpticalCenterPx(0);
            else if (SceneCameraOrNull != null)
            {
                // Use the center of the aoi as the optical axis
                var aoi = SceneCameraOrNull.Cameras[viewIndex].Aoi;
                // The halves are truncated to int, so an AOI of 641 x 480 gives an optical axis of
                // (320, 240).
                optAxis = new DoublePoint(new Point((int)(aoi.Width / 2.0), (int)(aoi.Height / 2.0)));
            }
            else
            {
                return;
            }
            Views[viewIndex].SetOpticalAxis(optAxis, refreshCanvas);
        }

        protected override bool IsViewCalibrated(int viewIndex)
        {
            var coordSystem = _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[viewIndex];
            // A coordinate system that has a calibration which is not active counts as
            // uncalibrated here.
            return coordSystem != null && coordSystem.CameraCalibrationActive;
        }

        public override bool SetCoordSystemShown(bool value)
        {
            // Switching the coordinate system on while the metrology tool is shown requires every
            // shown frame in the first view's scene group to be present. If any frame is missing,
            // the method warns and returns false without changing anything. Switching off is never
            // blocked.
            if (value && _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[0].MetrologyToolShown)
            {
                // The frames are only inspected and are disposed at the end of the using block.
                using (var disposables = ShownFramesManager.GetShownFrames(Views[0].Id.SceneGroupIndex))
                {
                    if (disposables.Any(item => item == null))
                    {
                        MessageReporter.ReportWarning(PresenterBaseStrings.metrologyToolWarning, null);
                        return false;
                    }
                }
            }

            // The new value is applied to every coordinate system of the plane, not just the
            // first, which keeps the views consistent with the checks on index 0.
            MessageReporter.RunBlockingWithReporting(() => _stitchedMonoStorage.CoordinateSystemsForSelectedPlane
                .ForEach(item => item.Shown = value));
            return true;
        }

        public override bool SetMetrologyToolShown(bool value)
        {
            // This mirrors SetCoordSystemShown with the roles swapped. Enabling the tool while the
            // coordinate system is shown needs all of the first view's frames.
            if (value && _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[0].Shown)
            {
                using (var disposables = ShownFramesManager.GetShownFrames(Views[0].Id.SceneGroupIndex))
                {
                    if (disposables.Any(item => item == null))
                    {
                        MessageReporter.ReportWarning(PresenterBaseStrings.metrologyToolWarning, null);
                        return false;
                    }
                }
            }
            MessageReporter.RunBlockingWithReporting(() => _stitchedMonoStorage.CoordinateSystemsForSelectedPlane
                .ForEach(item => item.MetrologyToolShown = value));
            return true;
        }

        public override void RescaleCoordSystem(int viewIndex, int frameWidth, int frameHeight)
        {
            // The same viewIndex selects both the coordinate system and its x offset in the
            // stitched scene.
            var coordSys = _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[viewIndex];
            // Only a coordinate system in its default state is rescaled. The third argument offsets each view by
            // whole frame widths across the stitched scene, so view 2 with 640-pixel frames starts
            // at x = 1280.
            if (coordSys.Status == CoordinateSystem2DStatus.Default)
                coordSys.RescaleToFrameAndReset(frameWidth, frameHeight, viewIndex * frameWidth);
        }

        public override void HideDistortionMapForLackingSupport()
        {
            // The map is switched off for every coordinate system of the plane, and the user is
            // warned once afterwards.
            _stitchedMonoStorage.CoordinateSystemsForSelectedPlane.ForEach(item => item.DistortionsMapShown = false);
            MessageReporter.ReportWarning(PresenterStrings.notSupportedWarning, null);
        }

        /// <summary>
        /// This method gets called from the latency test in order to render the DMV distortion as the video gets analyzed
        /// in background.
        /// </summary>
        public override void ShowOrHideDistortionsMap(int viewIndex, Size frameResolution)
        {
            // The view at viewIndex displays the coordinate system at viewIndex, so both arrays
            // are indexed alike.
            var coordSystem2D = _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[viewIndex];
            var view = Views[viewIndex];
            if (coordSystem2D.DistortionsMapShown)
            {
                // Set the resolution of the distortion map only when shown for the first time or
                // when the position of the co-ordinate system were changed while this distortion
                // map was disabled.

                // If frameResolution empty, try to read the resolution from existing frames
                var frameResolution2 = frameResolution.IsEmpty
                    ? ShownFramesManager.GetShownFrameResolution(SceneIndex, view.Id.CamStorageIndex)
                    : frameResolution;

                // The resolution is empty when neither the caller nor the shown frames supply one.
                // In that case the map flag is cleared on every coordinate system of the plane,
                // not only this one, and no map is sent to the view.
                if (frameResolution2.IsEmpty)
                {
                    // No distortion map is available , disable it
                    _stitchedMonoStorage.CoordinateSystemsForSelectedPlane.ForEach(item => item.DistortionsMapShown = false);
                }
                else
                {
                    // The scale factors returned with the map are passed unchanged to the view
                    // along with it.
                    var map = coordSystem2D.CreateDistortionsMap(
                        frameResolution2.Width,
                        frameResolution2.Height,
                        out var scaleX,
                        out var scaleY);

                    view.ShowOrHideDistortionsMap(true, map, scaleX, scaleY);
                }
            }
            else
                view.ShowOrHideDistortionsMap(false, null, 0, 0);
        }

        #region Private methods

        /// <summary>
        /// Finds the view index by reference comparison against the selected plane's coordinate
        /// systems. If the sender is not in that array, viewIndex stays -1.
        /// </summary>
        private void CoordinateSystem_PropertyChanged(object sender, CoordinateSystem2DPropertyName name)
        {
            var coordSystem2D = (CoordinateSystem2D)sender;

            // Lookup the index of parameter value
            var viewIndex = -1;
            for (var i = 0; i < _stitchedMonoStorage.CoordinateSystemsForSelectedPlane.Length; i++)
            {
                if (coordSystem2D == _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[i])
                {
                    viewIndex = i;
                    break;
                }
            }

            switch (name)
            {
                case CoordinateSystem2DPropertyName.Shown:
                    // Shown is the only case that refreshes the canvas while setting the
                    // coordinate system, since visibility changes must appear immediately.
                    var view = Views[viewIndex];
                    view.SetCoordinateSystem2D(coordSystem2D, refreshCanvas: true);
                    view.SetCameraCalibrated(coordSystem2D.CameraCalibration != null);
                    view.SetCoordinateSystemBtnChecked(coordSystem2D.Shown);
                    break;
                case CoordinateSystem2DPropertyName.CameraCalibration:
                    // The lock flag is read once so that ShowMeasuringData and the reference-data
                    // refresh act on the same value.
                    var referenceDataLocked = ProjectStorage.ReferenceDataLocked;
                    Views[viewIndex].SetCoordinateSystem2D(coordSystem2D, refreshCanvas:false);
                    Views[viewIndex].SetCameraCalibrated(coordSystem2D.CameraCalibration != null);
                    ShowMeasuringData(referenceDataLocked);

                    if (!referenceDataLocked)
                        ShowReferenceDataOnUiThreadAndRefreshCanvas();

                    break;
                case CoordinateSystem2DPropertyName.Aoi:
                    // An AOI change can alter both whether the optical-axis button is enabled and
                    // where the centre lies, so both are refreshed immediately.
                    UpdateOpticalAxisBtn(viewIndex, true);
                    UpdateOpticalAxisCenterIfNeeded(viewIndex, true);
                    break;
                case CoordinateSystem2DPropertyName.PointCoordinates:
                    Views[viewIndex].SetCoordinateSystem2D(coordSystem2D, refreshCanvas: false);
                    Views[viewIndex].SetCameraCalibrated(coordSystem2D.CameraCalibration != null);
                    // The canvas is refreshed here only if UpdateOpticalAxisCenterIfNeeded finds a
                    // centre. Otherwise it returns before calling the view, and the new points
                    // stay undrawn until the next refresh.
                    UpdateOpticalAxisCenterIfNeeded(viewIndex, true);
                    break;
                case CoordinateSystem2DPropertyName.DistortionsMapShown:
                    // Size.Empty makes the map size follow the frames currently shown for this
                    // view.
                    ShowOrHideDistortionsMap(viewIndex, Size.Empty);
                    break;
                case CoordinateSystem2DPropertyName.Status:
                    Views[viewIndex].SetCoordinateSystem2D(coordSystem2D, true);
                    Views[viewIndex].SetCameraCalibrated(coordSystem2D.CameraCalibration != null);
                    break;
                // These properties need no view update in this presenter.
                case CoordinateSystem2DPropertyName.FreeEditingEnabled:
                case CoordinateSystem2DPropertyName.PositionLocked:
                case CoordinateSystem2DPropertyName.MetrologyToolShown:
                    break;
            }
        }

        private void CoordinateSystem_SelectedPlaneChanged(object sender,
            CoordinateSystemsSelectedPlaneChangedAttributes attrs)
        {
            // The PropertyChanged subscription moves from the old plane's coordinate systems to
            // the new plane's, so only one plane is observed at a time.
            attrs.oldValue.CoordinateSystems.ForEach(item => item.PropertyChanged -= CoordinateSystem_PropertyChanged);
            attrs.newValue.CoordinateSystems.ForEach(item => item.PropertyChanged += CoordinateSystem_PropertyChanged);
            // This ForEach overload supplies each item's position, which is used directly as the
            // view index.
            attrs.newValue.CoordinateSystems.ForEach((item, id) => ShowOrHideDistortionsMap(id, Size.Empty));

            for (var viewIndex = 0; viewIndex < Views.Count; viewIndex++)
            {
                var coordSystem = attrs.newValue.CoordinateSystems[viewIndex];
                Views[viewIndex].SetCoordinateSystem2D(coordSystem, refreshCanvas: false);
                Views[viewIndex].SetCoordinateSystemBtnChecked(coordSystem.Shown);
                Views[viewIndex].SetThermalCalibrationActive(_stitchedMonoStorage.ThermalCalibration != null);
                Views[viewIndex].SetCameraCalibrated(coordSystem.CameraCalibration != null);

                UpdateOpticalAxisBtn(viewIndex, false);
                UpdateOpticalAxisCenterIfNeeded(viewIndex, false);

                // Unlike OnWindowOpen, the reference data is refreshed inside the loop for every
                // view when the data is not locked. For an empty project it is shown once more
                // after the loop.
                var locked = ProjectStorage.ReferenceDataLocked;
                ShowMeasuringData(locked);
                if (!locked)
                    ShowReferenceDataOnUiThreadAndRefreshCanvas();
            }

            if (ProjectStorage.IsEmpty)
                ShowReferenceDataOnUiThreadAndRefreshCanvas();
        }

        private void StitchedMonoStorage_ThermalCalibrationChanged(object sender, EventArgs e)
        {
            // The thermal calibration is shared by the whole stitched scene, so every view gets
            // the same active flag.
            Views.ForEach(view =>
            {
                view.SetThermalCalibrationActive(_stitchedMonoStorage.ThermalCalibration != null);
            });
        }

        protected override void PresentationSettings_PropertyChanged(object sender, PresentationSettingPropertyName name)
        {
            switch (name)
            {
                case PresentationSettingPropertyName.MetrologyToolParameters:
                    // Only a change to the metrology tool parameters is handled here, and every
                    // property change still reaches the base handler afterwards.
                    using (var disposables = ShownFramesManager.GetShownFrames(Views[0].Id.SceneGroupIndex))
                    {
                        // Active frames for the first view.
                        if (disposables.All(item => item != null))
                        {
                            MessageReporter.RunBlockingWithReporting(() =>
                            {
                                for (var i = 0; i < Views.Count; i++)
                                {
                                    var view = Views[i];
                                    // The flags of the first coordinate system decide for every
                                    // view, since the show toggles always set all systems
                                    // together.
                                    if (_stitchedMonoStorage.CoordinateSystemsForSelectedPlane[0].Shown &&
                                        _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[0].MetrologyToolShown)
                                    {
                                        view.SetCoordinateSystem2D(_stitchedMonoStorage.CoordinateSystemsForSelectedPlane[i],
                                            refreshCanvas: false);
                                        view.SetCameraCalibrated(
                                            _stitchedMonoStorage.CoordinateSystemsForSelectedPlane[i].CameraCalibration != null);
                                    }

                                    // RunOnUiThread runs the callback blocking, so the frames
                                    // are drawn inside the using block.
                                    view.RunOnUiThread(() =>
                                    {
                                        // The callback runs before the loop goes on, so the
                                        // captured loop variable i is still this view's index.
                                        view.DisplaySceneImage(disposables[i].GetValueOrNull(), ShownFrameMotionMatrices[i],
                                            ShownFrameMotionSystems[i]);
                                        view.RefreshCanvas();
                                    });
                                }
                            });
                        }
                        else
                        {
                            // If any of the first view's frames is missing, the metrology tool is
                            // switched off on all coordinate systems instead of redrawing the
                            // views.
                            _stitchedMonoStorage.CoordinateSystemsForSelectedPlane
                                .ForEach(item => item.MetrologyToolShown = false);
                        }
                    }
                    break;
            }

            base.PresentationSettings_PropertyChanged(sender, name);
        }
        #endregion
    }
}
