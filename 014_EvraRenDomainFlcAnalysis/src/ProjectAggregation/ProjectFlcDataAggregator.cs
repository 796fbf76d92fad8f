/*
 * Collects forming-limit strain points (major E1, minor E2 at the crack) for sections of one or
 * more projects into one list, and derives mean and standard deviation per geometry and per
 * project. AddOrUpdateProjectStorage takes the deformed grid at the project's time slice mark and,
 * for each selected path, calls ExtractFlcDataFromPath, which uses FlcAnalyzer. The project's
 * earlier entries are then replaced by the new ones, or by a single placeholder with null strains
 * if a path fails. Entries of a project must stay contiguous in the list, because
 * ClearProjectDataIfAny removes only one run of them. CSV export writes each stored entry beside
 * its project and geometry averages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.FlcAnalysis.Regression;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.Domain.FlcAnalysis.Properties;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;


namespace EvraRen.Domain.FlcAnalysis.ProjectAggregation
{
    public class ProjectFlcDataAggregator
    {
        /// <summary>
        /// Distinct project names, so a project with several sections counts once; placeholder
        /// entries count too.
        /// </summary>
        public int AggregatedProjectCount => _dataOfProjects.DistinctBy(o => o.Description.ProjectName).Count();
        public IReadOnlyList<FlcData> ProjectFlcData => _dataOfProjects;
        /// <summary>
        /// Each group's E1/E2 is the mean of the enabled, non-null values of that geometry, or null
        /// if there are none. The description joins the project name of every entry, so projects A
        /// (two sections) and B (one) at the same geometry give "A,A,B".
        /// </summary>
        public IReadOnlyList<AggregatedFlcData> GetGroupedPointsByGeometry()
        {
            var result = new List<AggregatedFlcData>();
            foreach (int group in _dataOfProjects.Select(item => item.GeometryMm).Distinct())
            {
                FlcData[] flcDataSubset = _dataOfProjects.Where(item => item.GeometryMm == group).ToArray();
                AggregationStatistics e1Statistics = GetStatistics(flcDataSubset, o => o.E1Max);
                AggregationStatistics e2Statistics = GetStatistics(flcDataSubset, o => o.E2Min);
                var projectNames = flcDataSubset.Select(o => o.Description.ProjectName);
                var description = new FlcDataDescription(string.Join(",", projectNames), null);
                var projectGroup = new AggregatedFlcData(e1Statistics.StrainAverage, e2Statistics.StrainAverage, 
                    group, true, description)
                {
                    StdDevE1 = e1Statistics.StrainStdDev,
                    StdDevE2 = e2Statistics.StrainStdDev
                };
                result.Add(projectGroup);
            }
            // Ordered by the averaged minor strain; under OrderBy, groups whose average is null
            // sort first.
            return result.OrderBy(item => item.E2Min).ToList();
        }
        private IReadOnlyList<AggregatedFlcData> GetGroupedPointsByProject()
        {
            var result = new List<AggregatedFlcData>();
            foreach (string projectName in _dataOfProjects.Select(item => item.Description.ProjectName).Distinct())
            {
                FlcData[] flcDataSubset = _dataOfProjects.Where(item => item.Description.ProjectName == projectName).ToArray();
                AggregationStatistics e1Statistics = GetStatistics(flcDataSubset, o => o.E1Max);
                AggregationStatistics e2Statistics = GetStatistics(flcDataSubset, o => o.E2Min);
                var description = new FlcDataDescription(projectName, null);
                // The geometry is taken from the project's first entry, so a project is assumed to
                // use a single geometry.
                var projectGroup = new AggregatedFlcData(e1Statistics.StrainAverage, e2Statistics.StrainAverage,
                    flcDataSubset[0].GeometryMm, true, description)
                {
                    StdDevE1 = e1Statistics.StrainStdDev,
                    StdDevE2 = e2Statistics.StrainStdDev
                };
                result.Add(projectGroup);
            }
            return result.OrderBy(item => item.E2Min).ToList();
        }
        /// <summary>
        /// Throws if the project, the selected paths or the time slice mark is missing; a null
        /// flcStorage is not checked and fails on the first access. Every scene that qualifies
        /// replaces the project's data, so with several such scenes the last one wins, and the
        /// first failing scene ends the call with its result.
        /// </summary>
        public FlcResult AddOrUpdateProjectStorage(ProjectStorage projectStorage, IReadOnlyFlcStorage flcStorage)
        {
            if (projectStorage == null) throw new ArgumentNullException(nameof(projectStorage));
            if (flcStorage.SelectedPaths == null) throw new ArgumentException(Properties.FlcAnalysis.errorSectionPathNotDefined);
            if (flcStorage.SelectedPaths.Count == 0) throw new ArgumentException(Properties.FlcAnalysis.errorSectionPathNotDefined);
            if (projectStorage.TimeSliceMark == null)
                throw new NotSupportedException("The time slice mark is not selected (the project is not valid)!");
            int coordinatesStepIndex = projectStorage.TimeSliceMark.Value;
            foreach (ISceneStorage sceneStorage in projectStorage.SceneStorages)
            {
                // Only the first camera's reference data is inspected; if it is not a
                // ReferencePolygonalArea, refArea and the count are null, the comparison below is
                // false and the scene is skipped.
                var refArea = sceneStorage.CameraStorages[0].ReferenceData.GetGridArea() as ReferencePolygonalArea;
                int? availableFlcData = refArea?.GlobalRanges.GetValueTypes()
                    .Intersect(GraphDataValueTypeExtensions.FlcStrains)
                    .Count();
                // Intersect yields distinct values, so the count matches only if every FLC strain
                // type is present in the reference ranges.
                if (availableFlcData == GraphDataValueTypeExtensions.FlcStrains.Length && 
                    sceneStorage.ComputedData[coordinatesStepIndex] != null)
                {
                    DeformedGridArea gridArea = sceneStorage.ComputedData[coordinatesStepIndex].GetGridArea();
                    if (gridArea != null)
                    {
                        string projectName = projectStorage.FilePaths.ProjectFileName;
                        FlcResultInternal ret = ExtractFlcDataFromPaths(gridArea, flcStorage, projectName);
                        // Clearing comes after extraction and before adding, so calling this again
                        // for the same project replaces its entries instead of duplicating them.
                        ClearProjectDataIfAny(projectName);

                        if (ret.Result != FlcAnalysisResult.Ok)
                        {
                            // The placeholder keeps the project listed and counted; GetStatistics
                            // ignores its null strains.
                            AddNotComputedFlcData(projectName, flcStorage.GeometryMm);
                            return ret;
                        }

                        AddFlcData(ret.CrossSections);
                    }
                }
            }
            return new FlcResult(FlcAnalysisResult.Ok, null);
        }
        public void AddNotComputedFlcData(string projectFileName, int storedGeometryMm)
        {
            int geometrySign = storedGeometryMm;
            var description = new FlcDataDescription(projectFileName, null);
            // The placeholder is created with null strains, the stored geometry and a true flag.
            _dataOfProjects.Add(new FlcData(null, null, geometrySign, true, description));
        }
        public void ClearProjectDataIfAny(string projectFileName)
        {
            // The run removed starts at the first match and stops at the first entry of another
            // project; it covers every entry of the project only while those entries are
            // contiguous.
            int idx = _dataOfProjects.IndexOfFirst(item => item.Description.ProjectName == projectFileName);
            if (idx == -1) return;
            while (idx < _dataOfProjects.Count && _dataOfProjects[idx].Description.ProjectName == projectFileName)
            {
                _dataOfProjects.RemoveAt(idx);
            }
        }
        /// <summary>
        /// Builds one FlcData per selected path, in path order. On the first failing path it
        /// returns that result, the partly filled array and that path's name; PathFlags is read by
        /// the same index and must have at least as many items as SelectedPaths.
        /// </summary>
        private FlcResultInternal ExtractFlcDataFromPaths(DeformedGridArea gridArea, IReadOnlyFlcStorage flcStorage, string projectName)
        {
            if (gridArea == null) throw new ArgumentNullException(nameof(gridArea));
            if (flcStorage.SelectedPaths == null) throw new ArgumentNullException(nameof(flcStorage.SelectedPaths));
            if (flcStorage.SelectedPaths.Count == 0) throw new ArgumentException(nameof(flcStorage.SelectedPaths));
            if (flcStorage.PathFlags == null) throw new ArgumentNullException(nameof(flcStorage.PathFlags));
            if (string.IsNullOrEmpty(projectName)) throw new ArgumentException(@"Value cannot be null or empty.", nameof(projectName));

            IReadOnlyList<ISelectedPath> selectedPaths = flcStorage.SelectedPaths;
            var crossSections = new FlcData[selectedPaths.Count];

            // An empty grid is reported as a result named after the first path, before
            // ExtractFlcDataFromPath would throw on it.
            if (gridArea.GridPoints.Length == 0) return new FlcResultInternal(FlcAnalysisResult.NotEnoughPointsInSectionData, 
                crossSections, selectedPaths[0].Name);

            for (int pathIndex = 0; pathIndex < selectedPaths.Count; pathIndex++)
            {
                ISelectedPath path = selectedPaths[pathIndex];
                FlcAnalysisResult ret = ExtractFlcDataFromPath(path, gridArea, out double? crackMajorStrain, out double? crackMinorStrain);
                if (ret != FlcAnalysisResult.Ok) return new FlcResultInternal(ret, crossSections, path.Name);
                var description = new FlcDataDescription(projectName, selectedPaths[pathIndex].Name);
                var flcData = new FlcData(crackMajorStrain, crackMinorStrain, flcStorage.GeometryMm, flcStorage.PathFlags[pathIndex], description);
                crossSections[pathIndex] = flcData;
            }
            return new FlcResultInternal(FlcAnalysisResult.Ok, crossSections, null);
        }
        /// <summary>
        /// Positions along the path must have at least two known values; gaps are interpolated
        /// before the analyzer finds the crack position and returns fitted curves f1 and f2 for E1
        /// and E2. The crack strains are those curves evaluated at the position, and both outputs
        /// stay null unless the result is Ok.
        /// </summary>
        internal FlcAnalysisResult ExtractFlcDataFromPath(ISelectedPath path, IGridData gridData, out double? crackMajorStrain, out double? crackMinorStrain)
        {
            if (path == null) throw new ArgumentNullException(nameof(path));
            if (gridData == null) throw new ArgumentNullException(nameof(gridData));
            if (gridData.GridPoints.Length == 0) throw new ArgumentException(@"Grid contains no points.");

            crackMajorStrain = null;
            crackMinorStrain = null;

            List<double?> startLinePositions = path.GetPathPointsPositions(gridData);
            // For example, positions [null, 1.2, null] hold one known value, so the path is
            // rejected.
            if (startLinePositions == null || startLinePositions.Count(item => item.HasValue) < 2) return FlcAnalysisResult.NotEnoughPointsInSectionData;

            double?[] majorStrains = gridData.GetValues(path, GraphDataValueType.StrainE1).ToArray();
            double?[] minorStrains = gridData.GetValues(path, GraphDataValueType.StrainE2).ToArray();

            FlcAnalysisResult result = FlcAnalyzer.AnalyzeCrossSection(
                new FlcCrossSectionData(FlcCrossSectionData.InterpolateMissingPositions(startLinePositions), majorStrains, minorStrains), 
                out double position, out Func<double, double> f1, out Func<double, double> f2, out bool[] regressionRange);

            if (result == FlcAnalysisResult.Ok)
            {
                crackMajorStrain = f1(position);
                crackMinorStrain = f2(position);
            }
            return result;
        }
        /// <summary>
        /// All entries must belong to one project so that they are stored as one contiguous run; an
        /// empty list adds nothing.
        /// </summary>
        internal void AddFlcData(IList<FlcData> flcData)
        {
            if (flcData == null) throw new ArgumentNullException(nameof(flcData));
            if (flcData.Any(o => o == null)) throw new ArgumentException(@"FlcData cannot be null");
            if (flcData.Count == 0) return;

            string projectName = flcData[0].Description.ProjectName;
            if (flcData.Any(item => item.Description.ProjectName != projectName)) throw new ArgumentException(@"Do not add FlcData of multiple projects at once!", nameof(flcData));
            _dataOfProjects.AddRange(flcData);
        }
        /// <summary>
        /// Headers go out before values; both give 13 columns in the same order.
        /// </summary>
        public void ExportToCsvFile(CsvStreamExporter exporter)
        {
            ExportCsvHeaders(exporter);
            ExportCsvValues(exporter);
        }
        private void ExportCsvHeaders(CsvStreamExporter exporter)
        {
            if (exporter == null) throw new ArgumentNullException();
            // Each row is written by six Export calls (2+2+2+2+2+3 values), and only its last call
            // passes true, as the header call does.
            exporter.Export(new[] { Properties.FlcAnalysis.csvHeaderE1, Properties.FlcAnalysis.csvHeaderE2,
                Properties.FlcAnalysis.csvHeaderMeanSampleE1, Properties.FlcAnalysis.csvHeaderMeanSampleE2,
                Properties.FlcAnalysis.csvHeaderStdDevSampleE1, Properties.FlcAnalysis.csvHeaderStdDevSampleE2,
                Properties.FlcAnalysis.csvHeaderMeanGeometryE1, Properties.FlcAnalysis.csvHeaderMeanGeometryE2,
                Properties.FlcAnalysis.csvHeaderStdDevGeometryE1, Properties.FlcAnalysis.csvHeaderStdDevGeometryE2,
                Properties.FlcAnalysis.csvHeaderSampleGeometry, Properties.FlcAnalysis.csvHeaderSample, Properties.FlcAnalysis.csvHeaderSection}, true);
        }
        private void ExportCsvValues(CsvStreamExporter exporter)
        {
            if (exporter == null) throw new ArgumentNullException();
            // Both grouped lists are computed once before the loop. Every entry's geometry and
            // project appear in them, so the First lookups below find a match.
            var pointsGeometry = GetGroupedPointsByGeometry();
            var pointsProject = GetGroupedPointsByProject();
            for (int i = 0; i < _dataOfProjects.Count; i++)
            {
                // ProjectFlcData is the same list as _dataOfProjects.
                FlcData fd = ProjectFlcData[i];
                AggregatedFlcData geometry = pointsGeometry.First(o => o.GeometryMm == fd.GeometryMm);
                AggregatedFlcData project = pointsProject.First(o => o.Description.ProjectName == fd.Description.ProjectName);
                exporter.Export(new [] { fd.E1Max, fd.E2Min }, false);
                exporter.Export(new[] { project.E1Max, project.E2Min }, false);
                exporter.Export(new[] { project.StdDevE1, project.StdDevE2 }, false);
                exporter.Export(new[] { geometry.E1Max, geometry.E2Min }, false);
                exporter.Export(new[] { geometry.StdDevE1, geometry.StdDevE2 }, false);
                exporter.Export(new[] {fd.GeometryMm.ToString(),
                    fd.Description.ProjectName, fd.Description.SectionName}, true);
            }
        }
        /// <summary>
        /// Uses only enabled entries with a non-null value and divides by n (population deviation).
        /// For example, values 0.2 and 0.4 give mean 0.3, squared differences 0.01 + 0.01 = 0.02,
        /// 0.02 / 2 = 0.01 and deviation 0.1.
        /// </summary>
        private static AggregationStatistics GetStatistics(IList<FlcData> flcData, Func<FlcData, double?> selectFunc)
        {
            var values = flcData.Where(item => selectFunc(item) != null && item.Enabled).Select(item => selectFunc(item).Value).ToList();
            double? strainAverage = null;
            double? strainStdDev = null;
            if (values.Count > 0)
            {
                strainAverage = values.Average();
                strainStdDev = Math.Sqrt(GetSumOfSquaredDifferences(values, strainAverage.Value) / values.Count);
            }
            return new AggregationStatistics(strainAverage, strainStdDev);
        }
        private static double GetSumOfSquaredDifferences(List<double> values, double mean)
        {
            return values.Select(o => Math.Pow(o - mean, 2)).Sum();
        }
        private readonly List<FlcData> _dataOfProjects = new List<FlcData>();

        /// <summary>
        /// Carries the extracted cross sections alongside the result, so AddOrUpdateProjectStorage
        /// can add them after an Ok result.
        /// </summary>
        private class FlcResultInternal : FlcResult
        {
            public FlcResultInternal(FlcAnalysisResult result, FlcData[] crossSections, string nameOfFaultingCrossSection) : base(result, nameOfFaultingCrossSection) { CrossSections = crossSections; }
            public FlcData[] CrossSections { get; }
        }
    }
    /// <summary>
    /// NameOfFaultingCrossSection is null on success and names the path whose analysis failed
    /// otherwise.
    /// </summary>
    public class FlcResult
    {
        public FlcResult(FlcAnalysisResult result, string nameOfFaultingCrossSection)
        {
            Result = result;
            NameOfFaultingCrossSection = nameOfFaultingCrossSection;
        }
        public FlcAnalysisResult Result { get; }
        public string NameOfFaultingCrossSection { get; }
    }
}
