/*
 * Presents a merged GL canvas panel for a scene whose storage is mono storage, keeping the view's
 * 2D coordinate system display in step with the coordinate systems of the currently selected
 * plane. On project open it takes the scene storage as mono storage, then subscribes to plane
 * changes and to property changes of the selected plane's coordinate systems; on closing it
 * removes those subscriptions before the base class closes. A plane change moves the property
 * subscriptions from the old plane's systems to the new plane's and redraws them through
 * RefreshCoordinateSystems. Requests to show the coordinate system or the metrology tool set the
 * flag on the systems of every plane, but are refused with a warning when the other flag is
 * already on and a shown frame slot is null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using EvraRen.Utilities;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.DataTypes.Settings;

using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Base.Panels.Views;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;

namespace EvraRen.Presenter.Base.Panels
{
    public class MergedGLCanvasMonoPresenter : MergedGLCanvasPresenter
    {
        /// <summary>
        /// Assigned only in OnProjectOpened, so every member that reads it needs a project to have
        /// been opened first.
        /// </summary>
        private IMonoStorage _monoStorage;

        protected MergedGLCanvasMonoPresenter(IApplicationUiServices appServices, IMergedGLCanvasPanelView view)
            : base(appServices, view)
        {
        }

        protected override void OnProjectOpened()
        {
            base.OnProjectOpened();
            // If the scene storage is not mono storage, opening fails with
            // InvalidOperationException and no events are subscribed.
            IMonoStorage monoStorage = SceneStorage as IMonoStorage;
            if (monoStorage == null)
            {
                throw new InvalidOperationException();
            }
            _monoStorage = monoStorage;

            _monoStorage.CoordinateSystemSelectedPlaneChanged += CoordinateSystem_SelectedPlaneChanged;

            // Subscribes only the selected plane's systems; CoordinateSystem_SelectedPlaneChanged
            // moves these subscriptions when the plane changes, and OnProjectClosing removes them.
            _monoStorage.CoordinateSystemsForSelectedPlane.ForEach(coordinateSystem =>
            {
                coordinateSystem.PropertyChanged += CoordinateSystem_PropertyChanged;
            });
        }
        /// <summary>
        /// Reads element 0 for the button state, so the selected plane must have at least one
        /// coordinate system or this throws.
        /// </summary>
        protected void RefreshCoordinateSystems()
        {
            MasterView.IsCoordinateSystemBtnChecked = _monoStorage.CoordinateSystemsForSelectedPlane[0].Shown;

            for (int i = 0; i < _monoStorage.CoordinateSystemsForSelectedPlane.Length; i++)
            {
                CoordinateSystem2D coordinateSystem = _monoStorage.CoordinateSystemsForSelectedPlane[i];
                // The plane change has subscribed it already, so it is taken off first and keeps
                // one subscription.
                coordinateSystem.PropertyChanged -= CoordinateSystem_PropertyChanged;
                coordinateSystem.PropertyChanged += CoordinateSystem_PropertyChanged;
                // Each system is pushed to the view under its own array index, so view slot i
                // matches CoordinateSystemsForSelectedPlane[i].
                MasterView.SetCoordinateSystem2D(i, coordinateSystem, true, false);

                MasterView.SetCameraCalibrated(coordinateSystem.CameraCalibration != null);

                // When reference data is locked, ShowMeasuringData(true) refreshes the canvas
                // itself; when unlocked, it is called with false and the refresh comes from the
                // reference data call on the UI thread.
                bool refLocked = ProjectStorageOrNull.ReferenceDataLocked;

                ShowMeasuringData(refLocked);
                if (!refLocked)
                {
                    ShowReferenceDataWithTemplatesAndRefreshCanvasOnUiThread();
                }
            }
        }

        protected override void OnProjectClosing()
        {
            // Unsubscribes before the base closes, mirroring the order in OnProjectOpened; only
            // the selected plane's systems carry the property handler at this point.
            _monoStorage.CoordinateSystemSelectedPlaneChanged -= CoordinateSystem_SelectedPlaneChanged;

            foreach (CoordinateSystem2D item in _monoStorage.CoordinateSystemsForSelectedPlane)
            {
                item.PropertyChanged -= CoordinateSystem_PropertyChanged;
            }

            base.OnProjectClosing();
        }

        protected override IReadOnlyList<int> GetCameraFrameIndices()
        {
            // Frame indices are taken for this view's scene group only.
            return ProjectStorageOrNull.FrameStorage.GetCameraFrameIndices(MasterView.Id.SceneGroupIndex);
        }

        /// <summary>
        /// Returns false and changes nothing when the user turns the coordinate system on while the
        /// first system's metrology tool is shown and a shown frame slot is null. For example,
        /// value true, metrology shown, frames [A, null] gives a warning and false. Turning it off
        /// is never refused.
        /// </summary>
        public override bool SetCoordSystemShown(bool value)
        {
            /* When the Metrology tool is already shown and is not locked, we do not allow the user to change the CoordinateSystem2D.Shown property */
            if (value && _monoStorage.CoordinateSystemsForSelectedPlane[0].MetrologyToolShown)
            {
                // The using block disposes the list of counted frame references once the null
                // check is done.
                using (DisposableIList<CountedRef<CameraFrameData>> shownFrames = ShownFramesManagerOrNull.GetShownFrames(MasterView.Id.SceneGroupIndex))
                {
                    if (shownFrames.Any(item => item == null))
                    {
                        MessageReporter.ReportWarning(Properties.PresenterBaseStrings.metrologyToolWarning, null);
                        return false;
                    }
                }
            }

            // Writes Shown on the systems of every plane and on the selected plane's list inside
            // one blocking, error-reporting call, then reports success with true.
            MessageReporter.RunBlockingWithReporting(() =>
            {
                _monoStorage.CoordinateSystemPlanes.ForEach(csp => 
                {
                    csp.CoordinateSystems.ForEach(item => item.Shown = value);
                });
                _monoStorage.CoordinateSystemsForSelectedPlane.ForEach(item => item.Shown = value);
            });

            return true;
        }

        /// <summary>
        /// Mirrors SetCoordSystemShown with the flags swapped: turning the metrology tool on is
        /// refused with false while the first system is shown and any shown frame slot is null.
        /// </summary>
        public override bool SetMetrologyToolShown(bool value)
        {
            /* When the Coordinate System is already shown and is not locked, we do not allow the user to change the CoordinateSystem2D.MetrologyToolShown property */
            if (value && _monoStorage.CoordinateSystemsForSelectedPlane[0].Shown)
            {
                using (DisposableIList<CountedRef<CameraFrameData>> shownFrames = ShownFramesManagerOrNull.GetShownFrames(MasterView.Id.SceneGroupIndex))
                {
                    if (shownFrames.Any(item => item == null))
                    {
                        MessageReporter.ReportWarning(Properties.PresenterBaseStrings.metrologyToolWarning, null);
                        return false;
                    }
                }
            }

            MessageReporter.RunBlockingWithReporting(() =>
            {
                _monoStorage.CoordinateSystemPlanes.ForEach(csp =>
                {
                    csp.CoordinateSystems.ForEach(item => item.MetrologyToolShown = value);
                });
                _monoStorage.CoordinateSystemsForSelectedPlane.ForEach(item => item.MetrologyToolShown = value);
            });

            return true;
        }

        protected override void InitReferenceData()
        {
            // Passes one reference data entry per camera storage, in camera storage order.
            MasterView.InitReferenceData(
                SceneStorage.CameraStorages.Select(item => item.ReferenceData).ToArray());
        }

        protected override void RefreshTemplates()
        {
            // Detached parameters, when present, override the template sizes from the computation
            // settings.
            if (SceneStorage.DetachedParameters != null)
            {
                MasterView.SetTemplateSize(SceneStorage.DetachedParameters.Value.TemplateSizeInTime,
                    SceneStorage.DetachedParameters.Value.TemplateSizeWidth);
            }
            else
            {
                MasterView.SetTemplateSize(ComputationSettings.CorrelationParameters.InTimeCameraCorrelationTemplate,
                    ComputationSettings.WidthMeasurementParameters.WidthCorrelationTemplate);
            }
        }

        protected override void ShowReferenceData()
        {
            // The final true marks this call as reference data; ShowDeformedData passes false for
            // computed data at a given index.
            MasterView.ShowDeformedTrackedData(SceneStorage.ReferenceComputedData, SceneStorage.GetReferenceGraphData(), true);
        }

        protected override void ShowDeformedData(int index)
        {
            MasterView.ShowDeformedTrackedData(SceneStorage.ComputedData[index], SceneStorage.GetGraphData(index), false);
        }

        protected override void ShowMeasuringData(bool refreshCanvas)
        {
            MasterView.ShowMeasuringData(SceneStorage.SceneMeasuringData, SceneStorage.MeasuringGraphData, refreshCanvas);
        }

        /// <summary>
        /// Finds the sender's position among the selected plane's systems, leaving index at -1 when
        /// it is not among them. PointCoordinates redraws only slot 0 but updates the calibration
        /// state for any system; Shown touches the view only for slot 0. PositionLocked indexes the
        /// array with index, so there the sender must belong to the selected plane.
        /// </summary>
        private void CoordinateSystem_PropertyChanged(object sender, CoordinateSystem2DPropertyName name)
        {
            CoordinateSystem2D coordinateSystem = (CoordinateSystem2D)sender;
            int index = -1;
            for (int i = 0; i < _monoStorage.CoordinateSystemsForSelectedPlane.Length; i++)
            {
                if (coordinateSystem == _monoStorage.CoordinateSystemsForSelectedPlane[i])
                {
                    index = i;
                    break;
                }
            }

            switch (name)
            {
                case CoordinateSystem2DPropertyName.PointCoordinates:
                    if (index == 0)
                    {
                        MasterView.SetCoordinateSystem2D(index, coordinateSystem, false, true);
                    }
                    MasterView.SetCameraCalibrated(coordinateSystem.CameraCalibration != null);
                    break;

                case CoordinateSystem2DPropertyName.Shown:
                    if (index == 0)
                    {
                        MasterView.SetCoordinateSystem2D(index, coordinateSystem, false, true);
                        MasterView.SetCameraCalibrated(coordinateSystem.CameraCalibration != null);
                        MasterView.IsCoordinateSystemBtnChecked = coordinateSystem.Shown;
                    }
                    break;

                case CoordinateSystem2DPropertyName.PositionLocked:
                    bool refLocked = ProjectStorageOrNull.ReferenceDataLocked;

                    // Redraws with the same flags as RefreshCoordinateSystems, followed by the
                    // same locked or unlocked reference data handling.
                    MasterView.SetCoordinateSystem2D(index, _monoStorage.CoordinateSystemsForSelectedPlane[index], true, false);
                    MasterView.SetCameraCalibrated(_monoStorage.CoordinateSystemsForSelectedPlane[index].CameraCalibration != null);
                    ShowMeasuringData(refLocked);
                    if (!refLocked)
                    {
                        ShowReferenceDataWithTemplatesAndRefreshCanvasOnUiThread();
                    }

                    break;
            }
        }

        private void CoordinateSystem_SelectedPlaneChanged(object sender, CoordinateSystemsSelectedPlaneChangedAttributes attrs)
        {
            // The old plane's systems lose the handler before the new plane's gain it, so only
            // systems of the current plane raise redraws. RefreshCoordinateSystems then removes
            // and re-adds the handler, which leaves exactly one subscription per system.
            attrs.oldValue.CoordinateSystems.ForEach(coordinateSystem => 
            { 
                coordinateSystem.PropertyChanged -= CoordinateSystem_PropertyChanged;
            });

            attrs.newValue.CoordinateSystems.ForEach(coordinateSystem => 
            { 
                coordinateSystem.PropertyChanged += CoordinateSystem_PropertyChanged;
            });

            RefreshCoordinateSystems();
        }


        protected override void PresentationSettings_PropertyChanged(object sender, PresentationSettingPropertyName name)
        {
            // Only a change of screen frame scale gets extra handling here; the base handler runs
            // afterwards for every property.
            if (name == PresentationSettingPropertyName.ScreenFrameScale)
            {
                using (DisposableIList<CountedRef<CameraFrameData>> shownFrames = ShownFramesManagerOrNull.GetShownFrames(MasterView.Id.SceneGroupIndex))
                {
                    // Continues only when every shown frame slot holds a frame; a single null slot
                    // skips the redraw entirely.
                    if (shownFrames.All(item => item != null)) // Metrology tool shown if it is not null
                    {
                        MessageReporter.RunBlockingWithReporting(() =>
                            {
                                CoordinateSystem2D coordinateSystem = _monoStorage.CoordinateSystemsForSelectedPlane[0];
                                // The first system is redrawn only when both the coordinate system
                                // and its metrology tool are shown.
                                if (coordinateSystem.Shown && coordinateSystem.MetrologyToolShown)
                                {
                                    MasterView.SetCoordinateSystem2D(0, coordinateSystem, false, false);
                                }
                            });

                        MasterView.RunOnUiThread(() =>
                            {
                                // This should be refreshed anyway (by the center crosshair for instance)
                                MasterView.SetCameraFrameData(shownFrames.GetValuesAndOrNulls());
                                MasterView.RefreshCanvas();
                            });
                    }
                }
            }

            base.PresentationSettings_PropertyChanged(sender, name);
        }
    }
}
