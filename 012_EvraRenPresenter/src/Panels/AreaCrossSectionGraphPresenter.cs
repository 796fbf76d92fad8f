/*
 * Plots the cross-section graph. For the shown frame and a chosen section index it takes each
 * scene's selected grid path and adds one series per selected value type, with the Y axis covering
 * the global ranges of every scene's selected value types. Handlers attached on project open and
 * detached on closing rebuild the section list when selected paths change and redraw the
 * remembered section on each seek. _currentSectionIndex keeps the last drawn section so seeks
 * redraw the same one.
 */
using System.Collections.Generic;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System.Linq;

namespace EvraRen.Presenter.Panels
{
    public partial class AreaCrossSectionGraphPresenter : MasterViewProjectLifetimeAwarePresenter<IMainCrossSectionGraphView>
    {
        /// <summary>
        /// Updated only after a graph has been finalized, so a skipped redraw keeps the previous
        /// index.
        /// </summary>
        private int _currentSectionIndex;

        protected AreaCrossSectionGraphPresenter(EvraRenApplicationUiServices appServices,
                                                 IMainCrossSectionGraphView view)
            : base(appServices, view)
        { }

        protected override void OnProjectOpened()
        {
            foreach (var storageObject in ProjectStorageOrNull.SceneStorages)
                storageObject.ReferenceDataChanged += SceneStorage_ReferenceDataChanged;

            ShownFramesManagerOrNull.ShownFrames += ShownFramesManager_ShownFrames;
        }

        protected override void OnProjectClosing()
        {
            ShownFramesManagerOrNull.ShownFrames -= ShownFramesManager_ShownFrames;
            foreach (var storageObject in ProjectStorageOrNull.SceneStorages)
                storageObject.ReferenceDataChanged -= SceneStorage_ReferenceDataChanged;
        }

        /// <summary>
        /// Public entry that draws the given section for whichever frame is currently shown.
        /// </summary>
        public void ShowCrossSectionDataInGraph(int sectionIndex)
        {
            ShowCrossSectionDataInGraph(ShownFramesManagerOrNull.FrameIndexOrNegative, sectionIndex);
        }

        private void ShowCrossSectionDataInGraph(int momentIndex, int sectionIndex)
        {
            // With no frames, or no frame shown, there is nothing to index into ComputedData, so
            // the previous graph is left untouched.
            if (ProjectStorageOrNull.FrameStorage.Count == 0 || momentIndex < 0) return;

            // Clearing comes before the axis and series are set, so a redraw never mixes old and
            // new series.
            MasterView.ClearGraph();

            SetAxisYScale();

            // Scenes without a grid area, selected paths, selected value types or computed data
            // for the frame are skipped. A scene with two paths is also skipped for sectionIndex 2
            // while other scenes are still drawn.
            for (int i = 0; i < ProjectStorageOrNull.SceneStorages.Count; i++)
            {
                var selectedTrackedData = ProjectStorageOrNull.SceneStorages[i].CameraStorages[0].ReferenceData;
                var gridInfo = selectedTrackedData.GetGridArea();
                if (gridInfo?.SelectedPaths == null || !gridInfo.SelectedValueTypes.Any())
                {
                    continue;
                }

                // A null entry in ComputedData gives a null gridData through ?., so the scene is
                // skipped below.
                var deformedTrackedData = (DeformedTrackedData)ProjectStorageOrNull.SceneStorages[i].ComputedData[momentIndex];
                var gridData = deformedTrackedData?.GetGridArea();
                if (gridData == null || sectionIndex >= gridInfo.SelectedPaths.Count)
                {
                    continue;
                }

                AddSeries(gridInfo, gridData, gridInfo.SelectedPaths[sectionIndex]);
            }

            var settings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            MasterView.FinalizeGraph(settings.GraphParameters);
            _currentSectionIndex = sectionIndex;
        }

        /// <summary>
        /// X values are the path points' positions on the grid; at least two non-null positions are
        /// needed, so [null, 1.5, null] draws nothing. Value types whose grid values are all null
        /// are left out, and each label reads "name: description quantity".
        /// </summary>
        private void AddSeries(ReferencePrimitiveBase gridInfo, IGridData gridData,
                               ISelectedPath selectedPath)
        {
            if (selectedPath.Points.Count == 0) return;

            var xValues = selectedPath.GetPathPointsPositions(gridData);

            if (xValues == null || xValues.Count(item => item.HasValue) < 2) return;

            foreach (var valueType in gridInfo.SelectedValueTypes)
            {
                if (gridData.GetValues(valueType).All(o => o == null))
                {
                    continue;
                }

                var yValues = gridData.GetValues(selectedPath, valueType);
                string label = gridInfo.Name + ": " + valueType.GetDescription() +
                               " " + valueType.GetValueQuantityDescription();

                MasterView.AddSeries(label, xValues, yValues);
            }
        }

        /// <summary>
        /// Min and Max only move outward: if one scene spans -2 to 5 and another 0 to 8, the axis
        /// ends with Min at most -2 and Max at least 8.
        /// </summary>
        private void SetAxisYScale()
        {
            var fullRange = new RangeF();

            for (int i = 0; i < ProjectStorageOrNull.SceneStorages.Count; i++)
            {
                var selectedTrackedData = ProjectStorageOrNull.SceneStorages[i].CameraStorages[0].ReferenceData;
                var gridInfo = selectedTrackedData.GetGridArea();
                if (gridInfo != null)
                {
                    var values = new List<float>();
                    foreach (var valueType in gridInfo.SelectedValueTypes)
                    {
                        var currentGlobalRange = gridInfo.GlobalRanges.Get(valueType);
                        values.Add(currentGlobalRange.Min);
                        values.Add(currentGlobalRange.Max);
                    }

                    // A scene that has a grid but no selected value types is skipped; later
                    // scenes still widen the range.
                    if (values.Count.Equals(0))
                    {
                        continue;
                    }

                    if (values.Min() < fullRange.Min)
                    {
                        fullRange.Min = values.Min();
                    }

                    if (values.Max() > fullRange.Max)
                    {
                        fullRange.Max = values.Max();
                    }
                }
            }

            // Applied even when no scene contributed, leaving the RangeF defaults.
            MasterView.SetAxisYScale(fullRange.Min, fullRange.Max);
        }

        /// <summary>
        /// A change of the cross-section paths lists the sections anew, named after the first scene
        /// that has paths; the last one is selected, so a newly drawn section is shown at once.
        /// </summary>
        private void SceneStorage_ReferenceDataChanged(object sender, ReferenceTrackedDataChangedEventArgs e)
        {
            if (e.Reason != DataChangeReason.SelectedPathsChanged) return;

            // Gives an empty list when no scene's grid area has selected paths.
            var sectionNames = ProjectStorageOrNull.SceneStorages
                .Select(scene => scene.CameraStorages[0].ReferenceData.GetGridArea()?.SelectedPaths)
                .FirstOrDefault(paths => paths != null)?
                .Select(path => PresenterStrings.sectionStr + " " + path.Name)
                .ToArray() ?? new string[0];
            MasterView.SetSelectionItems(sectionNames, true);
        }

        private void ShownFramesManager_ShownFrames(object sender, ShownFramesEventArgs e)
        {
            // Only a seek redraws; other frame events keep the current graph.
            if (e.EventType != ShownFramesEventType.SeekPerformed) return;

            // Redraws with the seeked frame and the section last drawn.
            ShowCrossSectionDataInGraph(e.FrameIndexOrNegative, _currentSectionIndex);
        }
    }
}
