/*
 * Drives the section graph panel: it lists the selected FLC paths as sections and plots the strain
 * profile along one of them at the marked time slice. For a section it sets the Y axis to the
 * range of all FLC strain values in the grid and adds one series for each FLC strain the reference
 * grid carries. When both major and minor strains are present, it fits parabolas through
 * FlcAnalyzer and draws them with outliers and the center point highlighted. The scene used is the
 * only one whose reference data has a grid area. FLC storage opening enables the UI and shows
 * section 0, closing clears it, and committed paths rebuild the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.FlcAnalysis.Regression;
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.FlcAnalysis.Panels.Views;
using EvraRen.Presenter.FlcAnalysis.Services;
using EvraRen.Utilities;

namespace EvraRen.Presenter.FlcAnalysis.Panels
{
    public class SectionGraphPresenter : FlcPresenterBase<ISectionGraphView>
    {
        protected SectionGraphPresenter(FlcApplicationUiServices applicationUiServices, ISectionGraphView view)
            : base(applicationUiServices, view)
        {
        }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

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

        private void ProjectManager_FlcStorageOpened(object sender, EventArgs e)
        {
            if (ProjectAggregator == null)
                return;

            View.EnableUi(true);
            UpdateSectionSelection();
        }

        private void ProjectManager_FlcStorageClosing(object sender, EventArgs e)
        {
            if (ProjectAggregator == null)
                return;

            View.Clear();
            View.EnableUi(false);
        }

        private void UpdateSectionSelection()
        {
            if (FlcStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);

            // Items follow the order of SelectedPaths, so a list index is also the section index
            // passed back to ShowSectionData. Null paths give a null list.
            var items = FlcStorage.SelectedPaths?
                .Select(item => $"{Resources.section} {item.Name}")
                .ToArray();

            View.SetSelectionItems(items);
            // Section 0 is shown by default. ShowSectionData skips an index past the last path, so
            // an empty list still yields a cleared, finalized graph.
            ShowSectionData(0);
        }

        public void ShowSectionData(int sectionIndex)
        {
            if (ProjectStorage == null || FlcStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpenToDisplaySectionDetails);
            if (ProjectStorage.TimeSliceMark == null)
                throw new InvalidOperationException(Resources.openedProjectDoesNotHaveMarkedTimeSlice);

            // Each call starts from a cleared graph and ends with FinalizeGraph, even when no
            // series is added.
            View.Clear();

            SetSectionAxisYScale();

            var sceneStorage = GetSceneStorageWithGridArea();
            var gridInfo = sceneStorage.CameraStorages[0].ReferenceData.GetGridArea();
            var referenceValueTypes = gridInfo?.GlobalRanges.GetValueTypes();
            // Series are added only when the reference grid's ranges contain at least one FLC
            // strain type.
            if (referenceValueTypes != null && referenceValueTypes.Intersect(GraphDataValueTypeExtensions.FlcStrains).Any())
            {
                if (FlcStorage?.SelectedPaths != null)
                {
                    var gridData = sceneStorage.ComputedData[ProjectStorage.TimeSliceMark.Value]?.GetGridArea();
                    if (sectionIndex < FlcStorage.SelectedPaths.Count)
                        AddSectionSeries(gridInfo, gridData, FlcStorage.SelectedPaths[sectionIndex]);
                }
            }

            View.FinalizeGraph();
        }

        private void SetSectionAxisYScale()
        {
            if (ProjectStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);
            if (ProjectStorage.TimeSliceMark == null)
                throw new InvalidOperationException(Resources.openedProjectDoesNotHaveMarkedTimeSlice);

            var gridData = GetSceneStorageWithGridArea().ComputedData[ProjectStorage.TimeSliceMark.Value].GetGridArea();
            // Throws when the marked time slice has no grid area.
            if(gridData == null)
                throw new InvalidOperationException(Resources.gridAreaMustExistAtMarkedTimeSlice);

            var valueList = new List<double?>();
            foreach (var valueType in GraphDataValueTypeExtensions.FlcStrains)
            {
                var values = gridData.Values.Get(valueType);
                valueList.AddRange(values);
            }

            // Min and Max skip null values; an empty list, or one holding only nulls, falls back
            // to a 0..0 scale.
            View.SetAxisYScale(valueList.Min() ?? 0, valueList.Max() ?? 0);
        }

        private void AddSectionSeries(ReferenceGridArea gridInfo, IGridData gridData, ISelectedPath selectedPath)
        {
            // Paths without points, or whose positions resolve to fewer than two non-null values,
            // draw nothing, since a line needs at least two points.
            if (selectedPath.Points.Count == 0)
                return;

            var xValues = selectedPath.GetPathPointsPositions(gridData);
            if (xValues == null || xValues.Count(item => item != null) < 2)
                return;

            // Local function that prefixes the grid area name to each series name.
            string SeriesName(string desc) => $"{gridInfo.Name}: {desc}";

            var strainValuesDictionary = new Dictionary<GraphDataValueType, double?[]>();
            var containingValueTypes = gridInfo.GlobalRanges.GetValueTypes();
            foreach (var valueType in GraphDataValueTypeExtensions.FlcStrains)
            {
                if (!containingValueTypes.Contains(valueType))
                    continue;

                var gridAreaValues = gridData.GetValues(valueType);
                // Strain types with no value anywhere in the grid are skipped, so they get no
                // series and no entry for the fit.
                if (gridAreaValues.All(o => o == null))
                    continue;

                var yValues = gridData.GetValues(selectedPath, valueType).ToArray();
                View.AddSeries(SeriesName(valueType.GetDescription()), xValues, yValues);
                strainValuesDictionary.Add(valueType, yValues);
            }

            // The parabola fit needs both the major and the minor strain series.
            if (!strainValuesDictionary.ContainsKey(GraphDataValueType.StrainE1)
                || !strainValuesDictionary.ContainsKey(GraphDataValueType.StrainE2))
                return;

            var xx = strainValuesDictionary[GraphDataValueType.StrainE1];
            var xy = strainValuesDictionary[GraphDataValueType.StrainE2];
            var positions = FlcCrossSectionData.InterpolateMissingPositions(xValues);
            var sectionData = new FlcCrossSectionData(positions, xx, xy);
            double centerPoint = 0;
            Func<double, double> xParabola = null;
            Func<double, double> yParabola = null;
            bool[] isOutlier = null;
            // Any result other than Ok leaves only the raw strain series on the graph.
            if (FlcAnalyzer.AnalyzeCrossSection(sectionData, out centerPoint, out xParabola, out yParabola, out isOutlier) !=
                FlcAnalysisResult.Ok)
                return;

            // isOutlier is indexed by position. For each outlier, whichever of the two strain
            // values exist are highlighted in the normal style.
            for (var i = 0; i < positions.Count; i++)
            {
                if (!isOutlier[i])
                    continue;

                if (xy[i] != null)
                    View.AddHighlightedPoint(positions[i], xy[i].Value, false);
                if (xx[i] != null)
                    View.AddHighlightedPoint(positions[i], xx[i].Value, false);
            }

            // Both parabolas are sampled from the first to the last position, with as many samples
            // as there are positions.
            View.AddFunctionSeries(SeriesName(PresenterBaseStrings.strainE1CurveStr), xParabola, positions[0], positions[positions.Count - 1], positions.Count);
            View.AddFunctionSeries(SeriesName(PresenterBaseStrings.strainE2CurveStr), yParabola, positions[0], positions[positions.Count - 1], positions.Count);

            // The center point from the analysis is marked on both curves in the red, larger
            // style.
            View.AddHighlightedPoint(centerPoint, xParabola(centerPoint), true);
            View.AddHighlightedPoint(centerPoint, yParabola(centerPoint), true);
        }

        private ISceneStorage GetSceneStorageWithGridArea()
        {
            if (ProjectStorage == null)
                throw new InvalidOperationException(Resources.projectMustBeOpen);
            // SingleOrDefault throws if more than one scene has a grid area; finding none leads to
            // the explicit exception below.
            var sceneStorage = ProjectStorage.SceneStorages.SingleOrDefault(item => item.ReferenceComputedData.GetGridArea() != null);
            if(sceneStorage == null)
                throw new InvalidOperationException(Resources.thereShouldBeExactlyOneSceneStorageWithGridArea);
            return sceneStorage;
        }

        private void ProjectManager_PathsCommitted(object sender, EventArgs e)
        {
            UpdateSectionSelection();
        }
    }
}
