/*
 * Drives the tools panel of a single camera view. On window open it binds to the first coordinate
 * system of the selected plane (only when the scene storage is an IMonoStorage), to the camera's
 * measuring and reference tracked data, to project data clearing and to frame seeks; on close it
 * detaches the same handlers and nulls the fields. Panel actions call the public setters, which
 * switch the active primitive type on the tracked data. The resulting PropertyChanged events
 * return to the handlers here, which work out checked states across all camera storages and push
 * them to the view. Test or recompute runs disable the whole UI until they stop.
 */
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Domain.Workflow;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.UI.Base.Controls.Overlays;
using EvraRen.Utilities;
using System.Linq;
using System;

namespace EvraRen.Presenter.Panels
{
    public class ToolsPresenter : CameraSingleViewSceneProjectPresenter<IToolsView>
    {
        /// <summary>
        /// Image measuring data of this presenter's camera, captured in OnWindowOpen and nulled in
        /// OnWindowClose, so the caliper setters and ClearAllTools are only usable while the window
        /// is open.
        /// </summary>
        private ReferenceTrackedData _measuringDataPx;
        /// <summary>
        /// Reference data of the same camera; cross-section input and grid area path selection act
        /// on it.
        /// </summary>
        private ReferenceTrackedData _refDataPx;
        /// <summary>
        /// Its PropertyChanged subscription must follow whichever object this field holds, which is
        /// why every reassignment except the plain property setter detaches the old handler first.
        /// </summary>
        private CoordinateSystem2D _coordinateSystem;
        private ScaleCaliperLinesOverlay _scaleCaliperOverlay;

        protected ToolsPresenter(EvraRenApplicationUiServices appServices, IToolsView view)
            : base(appServices, view)
        { }

        /// <summary>
        /// The setter only stores the value and touches no subscriptions; SetCoordinateSystem is
        /// the variant that also moves the PropertyChanged handler.
        /// </summary>
        public CoordinateSystem2D CoordinateSystem
        {
            get
            {
                return _coordinateSystem;
            }
            set
            {
                _coordinateSystem = value;
            }
        }

        /// <summary>
        /// Only stored here; SetScaleCaliperLinesOverlay stores it and also hands it to the view.
        /// </summary>
        public ScaleCaliperLinesOverlay ScaleCaliperOverlay
        {
            get
            {
                return _scaleCaliperOverlay;
            }
            set
            {
                _scaleCaliperOverlay = value;
            }
        }

        /// <summary>
        /// Wires everything up after the base class has opened the window; OnWindowClose undoes
        /// each subscription made here.
        /// </summary>
        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            if (SceneStorage is IMonoStorage monoStorage)
            {
                SetScaleCaliperVisible(true);
                // Index 0 requires the selected plane to have at least one coordinate system.
                CoordinateSystem = monoStorage.CoordinateSystemsForSelectedPlane[0];
                monoStorage.CoordinateSystemSelectedPlaneChanged += CoordinateSystem_SelectedPlaneChanged;
                View.SetCoordinateSystem(CoordinateSystem); 
            }
            else
            {
                // Scenes that are not IMonoStorage hide the scale caliper and take no coordinate
                // system from storage.
                SetScaleCaliperVisible(false);
            }
            
            _measuringDataPx = CameraStorage.ImageMeasuringData;
            _measuringDataPx.PropertyChanged += MeasuringDataPx_PropertyChanged;

            _refDataPx = CameraStorage.ReferenceData;
            _refDataPx.PropertyChanged += RefDataPx_PropertyChanged;

            ProjectStorage.DataCleared += ProjectStorage_DataCleared;
            ShownFramesManager.ShownFrames += ShownFramesManager_ShownFrames;

            // Covers both the mono case above and a system set earlier through
            // SetCoordinateSystem; with neither, no lock handling happens.
            if (CoordinateSystem != null)
            {
                CoordinateSystem.PropertyChanged += CoordinateSystem_PropertyChanged;
            }

            // The area section is offered only when computation succeeded and the reference
            // computed data has a grid area.
            View.SetAreaSectionEnabled(SceneStorage.ComputationSucceeded &&
                                       SceneStorage.ReferenceComputedData.GetGridArea() != null);
        }

        /// <summary>
        /// Reacts only to PositionLocked. Locked turns off the scale caliper, interactivity and
        /// manipulation, while selection is re-enabled in both states; for example PositionLocked
        /// true gives scale caliper false, interactivity false, selection true, manipulation false.
        /// </summary>
        private void CoordinateSystem_PropertyChanged(object sender, CoordinateSystem2DPropertyName name)
        {
            if (name == CoordinateSystem2DPropertyName.PositionLocked)
            {
                SetScaleCaliperEnabled(!CoordinateSystem.PositionLocked);
                SetInteractivityEnabled(!CoordinateSystem.PositionLocked);
                SetSelectionEnabled(true);
                SetManipulationEnabled(!CoordinateSystem.PositionLocked);
            }
        }

        /// <summary>
        /// On a plane change the handler moves from the old system to the new plane's first system,
        /// and the PositionLocked handler is replayed so the controls match the new system's lock
        /// state straight away.
        /// </summary>
        private void CoordinateSystem_SelectedPlaneChanged(object sender, CoordinateSystemsSelectedPlaneChangedAttributes attrs)
        {
            if (SceneStorage is IMonoStorage monoStorage)
            {
                CoordinateSystem.PropertyChanged -= CoordinateSystem_PropertyChanged;

                CoordinateSystem = monoStorage.CoordinateSystemsForSelectedPlane[0];
                CoordinateSystem.PropertyChanged += CoordinateSystem_PropertyChanged;
                View.SetCoordinateSystem(CoordinateSystem);
                CoordinateSystem_PropertyChanged(CoordinateSystem, CoordinateSystem2DPropertyName.PositionLocked);
            }
        }

        private void SetSelectionEnabled(bool isEnabled)
        {
            View.SetSelectionEnabled(isEnabled);
        }

        private void SetInteractivityEnabled(bool isEnabled)
        {
            View.SetInteractivityEnabled(isEnabled);
        }

        private void SetManipulationEnabled(bool isEnabled)
        {
            View.SetManipulationEnabled(isEnabled);
        }

        /// <summary>
        /// Reverses OnWindowOpen, with the base call last so the storages are still reachable while
        /// unsubscribing.
        /// </summary>
        protected override void OnWindowClose()
        {
            ProjectStorage.DataCleared -= ProjectStorage_DataCleared;
            ShownFramesManager.ShownFrames -= ShownFramesManager_ShownFrames;

            if (SceneStorage is IMonoStorage monoStorage)
            {
                monoStorage.CoordinateSystemSelectedPlaneChanged -= CoordinateSystem_SelectedPlaneChanged;
            }
            
            if (_refDataPx != null)
            {
                _refDataPx.PropertyChanged -= RefDataPx_PropertyChanged;
                _refDataPx = null;
            }

            if (_measuringDataPx != null)
            {
                _measuringDataPx.PropertyChanged -= MeasuringDataPx_PropertyChanged;
                _measuringDataPx = null;
            }
            
            if (CoordinateSystem != null)
            {
                CoordinateSystem.PropertyChanged -= CoordinateSystem_PropertyChanged;
                CoordinateSystem = null;
            }

            base.OnWindowClose();
        }

        /// <summary>
        /// Only test or recompute start disables the UI; other states leave it as is.
        /// </summary>
        protected override void OnTestStateChanging(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanging(sender, e);
            switch (e.TestState)
            {
                case DomainTestState.TestStarting:
                case DomainTestState.RecomputeStarting:
                    View.EnableUi(false);
                    break;
            }
        }

        /// <summary>
        /// Stopping either a test or a recompute re-enables the UI.
        /// </summary>
        protected override void OnTestStateChanged(object sender, TestStateEventArgs e)
        {
            base.OnTestStateChanged(sender, e);
            switch (e.TestState)
            {
                case DomainTestState.TestStopped:
                case DomainTestState.RecomputeStopped:
                    View.EnableUi(true);
                    break;
            }
        }

        public void SetScaleCaliperEnabled(bool isEnabled)
        {
            View.SetScaleCaliperEnabled(isEnabled);
        }

        public void SetCaliperEnabled(bool isEnabled)
        {
            View.SetCaliperEnabled(isEnabled);
        }
        
        public void SetScaleCaliperVisible(bool isVisible)
        {
            View.SetScaleCaliperVisible(isVisible);
        }

        public void SetPanelVisible(bool isVisible)
        {
            View.SetPanelVisible(isVisible);
        }

        public void SetDistanceNud()
        {
            View.SetScaleCaliperDistanceNudValue();
        }
        
        /// <summary>
        /// Accepts null. The handler moves with the value, but the view is not told; callers that
        /// need the view updated do that themselves.
        /// </summary>
        public void SetCoordinateSystem(CoordinateSystem2D system)
        {
            if (CoordinateSystem != null)
            {
                CoordinateSystem.PropertyChanged -= CoordinateSystem_PropertyChanged;
            }

            CoordinateSystem = system;

            if (CoordinateSystem != null)
            {
                CoordinateSystem.PropertyChanged += CoordinateSystem_PropertyChanged;
            }
        }

        public void SetScaleCaliperLinesOverlay(ScaleCaliperLinesOverlay overlay)
        {
            ScaleCaliperOverlay = overlay;
            View.SetScaleCaliperLinesOverlay(overlay);
        }
 
        /// <summary>
        /// Disabling sets None, which clears whatever primitive type is active on the measuring
        /// data, not only the line segment.
        /// </summary>
        public void SetCaliperLineInput(bool enabled)
        {
            _measuringDataPx.SetActivePrimitiveType(
                                enabled ? PrimitiveType.LineSegmentPx : PrimitiveType.None, false);
        }

        public void SetScaleCaliperLineInput(bool enabled)
        {
            _measuringDataPx.SetActivePrimitiveType(
                                enabled ? PrimitiveType.ScaleCaliperLinePx : PrimitiveType.None, false);
        }

        /// <summary>
        /// Unlike the caliper setters this acts on the reference data, so it does not disturb an
        /// active measuring primitive.
        /// </summary>
        public void SetAreaCrossSectionInput(bool enabled)
        {
            _refDataPx.SetActivePrimitiveType(
                                enabled ? PrimitiveType.CrossSectionLinePx : PrimitiveType.None, false);
        }

        /// <summary>
        /// Removes every measuring primitive; then, for the grid area and the thermal grid area
        /// separately, if present, deactivates the active reference primitive and clears that
        /// area's selected paths.
        /// </summary>
        public void ClearAllTools()
        {
            _measuringDataPx.RemoveEverything();

            if (_refDataPx.GetGridArea() != null)
            {
                _refDataPx.SetActivePrimitiveType(PrimitiveType.None, false);

                _refDataPx.ResultingGridModifier.ClearSelectedPaths(PrimitiveType.GridArea);
            }

            if (_refDataPx.GetThermalGridArea() != null)
            {
                _refDataPx.SetActivePrimitiveType(PrimitiveType.None, false);

                _refDataPx.ResultingGridModifier.ClearSelectedPaths(PrimitiveType.ThermalGridArea);
            }
        }

        /// <summary>
        /// While a live test or recomputation runs the area section is left alone. If any camera
        /// storage has cross-section input active, only this presenter's reference data is switched
        /// to None.
        /// </summary>
        private void ProjectStorage_DataCleared(object sender, EventArgs e)
        {
            if (!TestManager.LiveTestRunning && !TestManager.RecomputationRunning)
            {
                View.SetAreaSectionEnabled(false);
            }

            if (SceneStorage.CameraStorages.Any(item => item.ReferenceData.ActivePrimitiveType == PrimitiveType.CrossSectionLinePx))
            {
                _refDataPx.SetActivePrimitiveType(PrimitiveType.None, false);
            }
        }

        /// <summary>
        /// Only seeks matter; the section is enabled when computed data exists for the seeked frame
        /// and the reference computed data has a grid area.
        /// </summary>
        private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
        {
            if (e.EventType != ShownFramesEventType.SeekPerformed) return;

            View.SetAreaSectionEnabled(SceneStorage.ComputedData[e.FrameIndexOrNegative] != null &&
                                       SceneStorage.ReferenceComputedData.GetGridArea() != null);
        }

        /// <summary>
        /// Checked states are derived from all camera storages, so a caliper active in any camera
        /// shows as checked; the coordinate system is then re-sent to the view.
        /// </summary>
        private void MeasuringDataPx_PropertyChanged(object sender, ReferenceTrackedDataPropertyName name)
        {
            if (name == ReferenceTrackedDataPropertyName.ActivePrimitiveType)
            {
                bool isLineEnabled = SceneStorage.CameraStorages.Any(item => item.ImageMeasuringData.ActivePrimitiveType == PrimitiveType.LineSegmentPx);
                View.SetCaliperChecked(isLineEnabled);

                bool isScaleLineEnabled = SceneStorage.CameraStorages.Any(item => item.ImageMeasuringData.ActivePrimitiveType == PrimitiveType.ScaleCaliperLinePx);
                View.SetScaleCaliperChecked(isScaleLineEnabled);
                View.SetCoordinateSystem(CoordinateSystem);
            }
        }

        /// <summary>
        /// As above, the cross-section check reflects every camera storage, not only the sender.
        /// </summary>
        private void RefDataPx_PropertyChanged(object sender, ReferenceTrackedDataPropertyName name)
        {
            if (name == ReferenceTrackedDataPropertyName.ActivePrimitiveType)
            {
                bool isChecked = SceneStorage.CameraStorages.Any(item => item.ReferenceData.ActivePrimitiveType == PrimitiveType.CrossSectionLinePx);

                View.SetAreaSectionChecked(isChecked);
            }
        }

        /// <summary>
        /// Rescales the selected plane's first coordinate system by real over measured length. For
        /// example DistanceMm 50, real 120, measured 100 gives 50 * 120 / 100 = 60. Interpolated
        /// planes are refused with a warning, and non-mono scenes do nothing.
        /// </summary>
        public void ShowScaleFactorCalculationDialog()
        {
            if (SceneStorage is IMonoStorage monoStorage)
            {
                if (monoStorage.IsCoordinateSystemForSelectedPlaneIsInterpolated)
                {
                    MessageReporter.ReportWarning(PresenterStrings.calcScaleFactorForInterpolatedPlaneNotPossible,
                        PresenterStrings.calcScaleFactorForInterpolatedPlaneNotPossible);
                    return;
                }
                // The dialog is disposed when the block ends, whether or not the user confirmed.
                using (var dialog = AppUiServices.ViewFactory.CreateWindow<IScaleFactorCalculationView>(View.Id))
                {
                    ScaleFactorData data = new ScaleFactorData();
                    // Both lengths start equal, so confirming without edits leaves the distance
                    // unchanged.
                    data.measuredLength = 100; // defualt value
                    data.realLength = 100; // defualt value
                    dialog.ModalData = data;

                    if (dialog.ShowModal() == EnhancedDialogResult.Ok)
                    {
                        data = dialog.ModalData;
                        double newScaleFactor = monoStorage.CoordinateSystemsForSelectedPlane[0].DistanceMm * data.realLength / data.measuredLength;
                        monoStorage.CoordinateSystemsForSelectedPlane[0].ChangeDistanceMm(newScaleFactor, ScaleFactorDistanceChangedSource.CoordinateSystem2DChange);
                    }
                }
            }
        }

        public void ResetCoordinateSystems()
        {
            if (SceneStorage is IMonoStorage monoStorage)
            {
                // The first camera's reference data holds the probes that a reset would remove.
                ReferenceTrackedData referenceData = SceneStorage.CameraStorages[0].ReferenceData;

                if (monoStorage.IsCoordinateSystemForSelectedPlaneIsInterpolated)
                {
                    MessageReporter.ReportWarning(PresenterStrings.reset1to1ForInterpolatedPlaneNotPossible,
                        PresenterStrings.reset1to1ForInterpolatedPlaneNotPossible);
                    return;
                }

                // There are probes and they are being removed when the coordinate systems are reseted.
                // So wait for user to confirm this action.
                if (monoStorage.CoordinateSystemPlanes.Length != 0 &&
                    monoStorage.CoordinateSystemPlanes[0].CoordinateSystems.Length > 1 &&
                    ProjectStorage.ProjectType == ProjectType.Measurement && !referenceData.IsEmpty)
                {
                    // Yes deletes all reference primitives before resetting; any other answer
                    // aborts with no coordinate system changed.
                    if (MessageReporter.AskYesNoQuestion(PresenterStrings.clearExistingProbesQuestion, false).Result == EnhancedDialogResult.Yes)
                    {
                        referenceData.RemoveEverything();
                    }
                    else
                    {
                        return;
                    }
                }
                
                // Every coordinate system of the selected plane is reset, not only the first.
                for (int i = 0; i < monoStorage.CoordinateSystemsForSelectedPlane.Length; i++)
                {
                    monoStorage.CoordinateSystemsForSelectedPlane[i].ResetToDefaultOneToOneMapping();
                }
            }
        }
    }
}
