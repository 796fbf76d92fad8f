/*
 * Drives the section editor panel for the open project's FLC storage. When FLC storage opens, it
 * enables the view and pushes crack-line availability, section parameters and the project's
 * geometry. It then picks the first scene whose reference data has a grid area, shows that
 * reference area over the marked time slice, and shows the frame at the mark. Frame navigation is
 * an offset from the marked time slice, and changes to reference data or committed paths refresh
 * the area display. Closing FLC storage detaches from the reference data and blanks the view.
 */
using System;
using System.Linq;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.FlcAnalysis.ProjectAggregation;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.FlcAnalysis.Panels.Views;
using EvraRen.Presenter.FlcAnalysis.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using GraphDataValueType = EvraRen.Domain.DataTypes.GraphData.GraphDataValueType;

namespace EvraRen.Presenter.FlcAnalysis.Panels
{
    public class SectionEditorPresenter : FlcPresenterBase<ISectionEditorView>
    {
        /// <summary>
        /// Number of frames past the marked time slice; 0 means the marked frame. It is reset by
        /// ReturnToMarkedFrame and InitializeFramesAndData and increased by AdvanceToNextFrame.
        /// </summary>
        private int _frameOffset;
        /// <summary>
        /// Index in SceneStorages of the first scene whose reference data has a grid area. It is
        /// set in InitializeFramesAndData and selects the scene for frame loading.
        /// </summary>
        private int _currentSceneIndex;
        /// <summary>
        /// Reference data whose DataChanged event is subscribed. It is kept so that FLC storage
        /// closing can unsubscribe from the same instance.
        /// </summary>
        private ReferenceTrackedData _referenceData;

        protected SectionEditorPresenter(FlcApplicationUiServices appServices, ISectionEditorView masterView)
            : base(appServices, masterView)
        {
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // The UI starts disabled and is enabled only once FLC storage has opened.
            View.EnableUi(false);

            ProjectManager.FlcStorageOpened += ProjectManager_FlcStorageOpened;
            ProjectManager.FlcStorageClosing += ProjectManager_FlcStorageClosing;
            ProjectManager.PathsCommitted += ProjectManager_PathsCommitted;
        }

        protected override void OnWindowClose()
        {
            base.OnWindowClose();

            ProjectManager.FlcStorageOpened -= ProjectManager_FlcStorageOpened;
            ProjectManager.FlcStorageClosing -= ProjectManager_FlcStorageClosing;
            ProjectManager.PathsCommitted -= ProjectManager_PathsCommitted;
        }

        protected override void OnProjectOpened()
        {
        }

        protected override void OnProjectClosing()
        {
        }

        /// <summary>
        /// Returns quietly when no aggregator exists. The geometry lookup uses First, so it throws
        /// if the aggregator has no entry whose project name equals the open project's file name.
        /// </summary>
        private void ProjectManager_FlcStorageOpened(object sender, EventArgs e)
        {
            if (ProjectAggregator == null)
                return;
            if (ProjectStorage == null || FlcStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);

            View.EnableUi(true);
            View.SetCrackLineAvailable(FlcStorage.CrackLine.IsValid);
            View.SetSectionData(FlcStorage, FlcStorage.SectionParameters);
            View.SetGeometryMm(ProjectAggregator.ProjectFlcData.First(item => item.Description.ProjectName == ProjectStorage.FilePaths.ProjectFileName).GeometryMm);
            InitializeFramesAndData();
            UpdateAverageSegmentCount();
        }

        private void ProjectManager_FlcStorageClosing(object sender, EventArgs e)
        {
            if (ProjectAggregator == null)
                return;

            // Unsubscribing before dropping the reference stops later data changes from refreshing
            // a view that is being cleared.
            if (_referenceData != null)
            {
                _referenceData.DataChanged -= ReferenceData_DataChanged;
                _referenceData = null;
            }

            View.SetAverageSegmentCount(0);
            View.SetSectionData(null, null);
            View.DisplaySceneImage(null, true, true);
            View.EnableUi(false);
        }

        /// <summary>
        /// These setters write straight into FlcStorage and make no view call of their own.
        /// </summary>
        public void SetSectionCount(int count)
        {
            if (FlcStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);
            FlcStorage.SectionParameters.Count = count;
        }

        public void SetSectionSpacingMm(double spacingMm)
        {
            if (FlcStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);
            FlcStorage.SectionParameters.SpacingMm = spacingMm;
        }

        public void SetGeometryMm(int geometryMm)
        {
            if (FlcStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);
            FlcStorage.GeometryMm = geometryMm;
        }

        public void ReturnToMarkedFrame()
        {
            _frameOffset = 0;
            UpdateDisplayedFrame();
        }

        /// <summary>
        /// The offset has no bound here; UpdateDisplayedFrame tells the view when the absolute
        /// index reaches the last frame.
        /// </summary>
        public void AdvanceToNextFrame()
        {
            _frameOffset++;
            UpdateDisplayedFrame();
        }

        private void InitializeFramesAndData()
        {
            if (ProjectStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);
            if (ProjectStorage.TimeSliceMark == null)
                throw new InvalidOperationException(Resources.invalidProject);

            // The search starts at index 0, and -1 means no scene's reference data has a grid
            // area, which counts as an invalid project.
            _currentSceneIndex = ProjectStorage.SceneStorages.IndexOfFirst(item => item.ReferenceComputedData.GetGridArea() != null, 0);
            if(_currentSceneIndex == -1)
                throw new InvalidOperationException(Resources.invalidProject);

            // Only the first camera of the chosen scene is used, both for the marked computed data
            // and for the reference data.
            var cameraStorage = ProjectStorage.SceneStorages[_currentSceneIndex].CameraStorages[0];
            var markedTrackedData = cameraStorage.ComputedImageData[ProjectStorage.TimeSliceMark.Value];
            if (markedTrackedData == null)
                throw new InvalidOperationException(Resources.invalidProject);

            var presentationSettings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            var colorScheme = CommonUtils.GetSimpleColorScheme(presentationSettings.ColorScaleParameters.LevelCount, 0.5, presentationSettings.ColorScaleParameters.HueRange, presentationSettings.ColorScaleParameters.ReverseColors);
            _referenceData = cameraStorage.ReferenceData;
            var gridArea = _referenceData.GetGridArea();
            // The editor only displays one of the two FLC strains (major, minor), so any other
            // displayed type is cycled between those two.
            if (gridArea.DisplayedDataType != GraphDataValueType.StrainE1
                && gridArea.DisplayedDataType != GraphDataValueType.StrainE2)
            {
                _referenceData.ResultingGridModifier.CycleDisplayedDataType(PrimitiveType.GridArea,
                    GraphDataValueType.StrainE1,
                    GraphDataValueType.StrainE2);
            }

            // The handler is attached after the first display, so only later changes trigger
            // RefreshAreaDisplay.
            View.DisplayAreaData(colorScheme, _referenceData, markedTrackedData);
            _referenceData.DataChanged += ReferenceData_DataChanged;

            // Every newly opened FLC storage starts at the marked frame.
            _frameOffset = 0;
            UpdateDisplayedFrame();
        }

        private void UpdateDisplayedFrame()
        {
            if (ProjectStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);
            if (ProjectStorage.TimeSliceMark == null)
                throw new InvalidOperationException(Resources.invalidProject);

            // Example: a mark at 40 and an offset of 3 load frame 43 of the current scene.
            int frameIndex = ProjectStorage.TimeSliceMark.Value + _frameOffset;
            // The loaded frame data is disposed once its image has been handed to the view.
            using (var frameData = ProjectStorage.FrameStorage.GetFrameData(frameIndex, _currentSceneIndex))
            {
                // Element 0 of the frame data is shown, and the same 0 is compared with
                // _frameOffset, so the view is told it shows the marked frame only when the offset
                // is zero.
                var markedFrameIndex = 0;
                // The last-frame flag compares the absolute frame index with Count - 1. Example: a
                // count of 100 makes frame 99 the last.
                var lastFrameIndex = ProjectStorage.FrameStorage.Count - 1;
                View.DisplaySceneImage(frameData[markedFrameIndex].GetValueOrNull(), _frameOffset == markedFrameIndex, frameIndex == lastFrameIndex);
            }
        }

        private void UpdateAverageSegmentCount()
        {
            if (FlcStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);

            // A path with n points has n - 1 segments. Null SelectedPaths or an empty list both
            // give 0. Example: paths with 5, 6 and 8 points give 4, 5 and 7 segments, an average
            // of 5.33, shown as 5.
            var averageCount = FlcStorage.SelectedPaths?.Select(item => item.Points.Count - 1).DefaultIfEmpty(0).Average() ?? 0;
            View.SetAverageSegmentCount((int)Math.Round(averageCount));
        }

        /// <summary>
        /// Committed paths can change crack-line validity and segment counts, so both are re-sent
        /// and the area is redrawn.
        /// </summary>
        private void ProjectManager_PathsCommitted(object sender, EventArgs e)
        {
            if (FlcStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);
            View.SetCrackLineAvailable(FlcStorage.CrackLine.IsValid);
            View.RefreshAreaDisplay();
            UpdateAverageSegmentCount();
        }

        private void ReferenceData_DataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            View.RefreshAreaDisplay();
        }
    }
}
