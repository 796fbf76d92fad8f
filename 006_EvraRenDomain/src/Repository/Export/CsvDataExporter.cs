/*
 * Writes project measurement data to delimited text files in three layouts: graph series per
 * frame, values along selected sections of grid areas, and per-grid-point values of one polygonal
 * area. Each export checks its arguments and picks a frame range from the project storage: the
 * whole storage, the reference-to-end range, or a single marked slice. It then sets up a
 * CsvFormatter with field and decimal separators, applies the decimal separator, and restores it
 * in a finally block. Rows are written through a CsvStreamExporter, header first. Numbers use a
 * fixed-point format built from the requested decimal places, or default formatting when none is
 * given.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings.ExportParameters;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.Utilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;

namespace EvraRen.Domain.Repository.Export
{
    /// <summary>
    /// Its only state is the project storage. Each export method builds its own formatter and
    /// stream exporter on every call.
    /// </summary>
    public class CsvDataExporter
    {
        /// <summary>
        /// Supplies the frames, scenes, reference and end frame indices, time slice mark and
        /// measured frame data that every export reads.
        /// </summary>
        private readonly ProjectStorage _projectStorage;

        public CsvDataExporter(ProjectStorage projectStorage)
        {
            // Rejecting null here lets every method use the storage without null checks.
            _projectStorage =
                projectStorage ??
                throw new ArgumentNullException(nameof(projectStorage));
        }

        /// <summary>
        /// Writes one header row, then one row per frame in the range. The columns are the optional
        /// frame info followed by the selected series, in the order the caller lists them.
        /// </summary>
        public void ExportGraphDataToCsv(IReadOnlyList<string> selectedSeries, string filePath, GraphDataCsvExportParameters parameters)
        {
            if (selectedSeries == null)
                throw new ArgumentNullException(nameof(selectedSeries));
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException(nameof(filePath));
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            // With SelectedRangeOnly the bounds come from the reference and end frame indices;
            // otherwise the range is 0 to FrameStorage.Count - 1. The loop is inclusive and only
            // runs when from <= to.
            int from = parameters.SelectedRangeOnly ? _projectStorage.ReferenceFrameIndexOrNegative : 0;
            int to = parameters.SelectedRangeOnly ? _projectStorage.EndFrameIndexOrNegative : _projectStorage.FrameStorage.Count - 1;
            CommonUtilities.SwapIfGreater(ref from, ref to);

            var csv = new CsvFormatter(); // decimal separators
            
            // Both separators are set before ApplyDecimalSeparator, which uses the decimal
            // separator set here.
            csv.SetFieldSeparator(parameters.FieldSeparator);
            csv.SetDecimalSeparator(parameters.DecimalSeparator);
            // Applies the chosen decimal separator for number formatting while exporting; the
            // matching restore runs in the finally block, also when an exception is thrown.
            csv.ApplyDecimalSeparator();
            // Everything after the apply is inside this try, so the restore in the finally runs
            // even if a lookup or a write throws.
            try
            {
                // Reference data in mm (not scaled):
                GraphFrameData refDataMm = _projectStorage.GetReferenceGraphData(ExternalDataBackstopType.None);

                // We want the output to contain series in the order specified by `selectedSeries`. The array
                // below contains indices of the desired series in the order of their appearance in the output.
                int[] selectedSeriesIndices = selectedSeries.Select(item => refDataMm.GetGraphDataIndex(true, item)).ToArray();

                // Three decimal places give "F3", so 2.5 is written as "2.500". Null gives a null
                // format, which makes double.ToString use its default formatting.
                string decimalFormat = GetDecimalFormat(parameters.DecimalPlaces);

                // The using block disposes the exporter before the finally restores the separator.
                using (var csvExporter = new CsvStreamExporter(filePath, csv))
                {
                    // The header is built from the first frame's units inside the loop, so an
                    // empty range writes no rows at all, not even a header.
                    bool first = true;
                    for (int i = from; i <= to; ++i)
                    {
                        // Units are picked by the precomputed indices. Entries may be null, and
                        // the lambdas below handle that.
                        GraphDataUnitBase[] data = _projectStorage.GetGraphData(i, ExternalDataBackstopType.None).GetGraphDataUnitsByIndices(selectedSeriesIndices);
                        if (first)
                        {
                            var headerValues = new List<string>();
                            if (parameters.IncludeFrameInfo)
                            {
                                // Header columns always come from frame 0's measured data, even
                                // when the range starts later. The values added for each frame i
                                // must therefore give the same column count.
                                IEnumerable<string> values = _projectStorage.FrameStorage.GetMeasuredData(0).ExtractCsvHeaders();
                                headerValues.AddRange(values);
                            }
                            // A null unit still gets an empty header cell, so header columns stay
                            // aligned with the value columns.
                            IEnumerable<string> seriesNames = data.Select(item => item?.SeriesName.Trim() ?? string.Empty);
                            csvExporter.Export(headerValues.Concat(seriesNames));
                            first = false;
                        }

                        var frameValues = new List<string>();
                        if (parameters.IncludeFrameInfo)
                        {
                            IEnumerable<string> values = _projectStorage.FrameStorage.GetMeasuredData(i).ExtractCsvValues(decimalFormat);
                            frameValues.AddRange(values);
                        }
                        // A missing unit or a missing value gives an empty cell rather than
                        // dropping the column.
                        IEnumerable<string> seriesValues = data.Select(item => item?.DataValue?.ToString(decimalFormat) ?? string.Empty);
                        csvExporter.Export(frameValues.Concat(seriesValues));
                    }
                }
            }
            finally
            {
                csv.RestoreDecimalSeparator();
            }
        }

        /// <summary>
        /// Writes one row per frame, kept section and path point, but only where that point has at
        /// least one value. Value columns are grouped per section and value type, and each row
        /// fills only its own section's columns.
        /// </summary>
        public void ExportAreaSectionsDataToCsv(IReadOnlyList<string> selectedSectionNames, string filePath,
            AreaSectionsCsvExportParameters parameters)
        {
            if (selectedSectionNames == null)
                throw new ArgumentNullException(nameof(selectedSectionNames));
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException(nameof(filePath));
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            int from, to;
            // EntireRange covers all stored frames, SelectedRange the reference-to-end frames, and
            // MarkedSlice the single frame in TimeSliceMark.
            switch (parameters.SourceType)
            {
                case AreaExportSourceType.EntireRange:
                    from = 0;
                    to = _projectStorage.FrameStorage.Count - 1;
                    break;
                case AreaExportSourceType.SelectedRange:
                    from = _projectStorage.ReferenceFrameIndexOrNegative;
                    to = _projectStorage.EndFrameIndexOrNegative;
                    break;
                case AreaExportSourceType.MarkedSlice:
                    if (_projectStorage.TimeSliceMark == null)
                        throw new InvalidOperationException("Time slice mark is not specified!");
                    from = to = _projectStorage.TimeSliceMark.Value;
                    break;
                default:
                    // Any other source type throws instead of exporting an undefined range.
                    throw new ArgumentOutOfRangeException();
            }
            CommonUtilities.SwapIfGreater(ref from, ref to);

            var csv = new CsvFormatter();

            csv.SetFieldSeparator(parameters.FieldSeparator);
            csv.SetDecimalSeparator(parameters.DecimalSeparator);
            csv.ApplyDecimalSeparator();
            try
            {
                string decimalFormat = GetDecimalFormat(parameters.DecimalPlaces);

                // Descriptors come back in scene order and then path order, not in the order of
                // selectedSectionNames.
                List<SectionDescriptor> allSections = CollectSectionDescriptors(selectedSectionNames);

                // Section+valueType pairs that have at least one valid (non-null) value in the range
                var activeValueTypes = new Dictionary<SectionDescriptor, List<GraphDataValueType>>(
                    ReferenceEqualityComparer<SectionDescriptor>.Default);

                bool hasPosition = false;
                // This first pass scans every frame in the range so that columns with no value
                // anywhere are left out. It reads the computed data once here and again when the
                // rows are written.
                foreach (SectionDescriptor section in allSections)
                {
                    foreach (GraphDataValueType valueType in section.GridInfo.SelectedValueTypes)
                        if (AreaSectionsHasAnyNonNull(section, valueType, from, to))
                        {
                            if (!activeValueTypes.TryGetValue(section, out List<GraphDataValueType> list))
                            {
                                list = new List<GraphDataValueType>();
                                activeValueTypes.Add(section, list);
                            }

                            list.Add(valueType);
                        }

                    // One section with any non-null position is enough to add the Position column,
                    // which then appears for every section.
                    if (AreaSectionsHasAnyNonNullPosition(section, from, to))
                        hasPosition = true;
                }

                // Column groups in display order: (section, valueType) pairs with ≥1 valid value each
                var allGroups = new List<(SectionDescriptor section, GraphDataValueType valueType)>();
                // Groups follow the section order and then each section's SelectedValueTypes
                // order. The header and each row's vals array both use this indexing.
                foreach (SectionDescriptor section in allSections)
                {
                    if (activeValueTypes.TryGetValue(section, out List<GraphDataValueType> valueTypes))
                        foreach (GraphDataValueType valueType in valueTypes)
                            allGroups.Add((section, valueType));
                }

                // Only keep sections that have at least one group with valid data.
                List<SectionDescriptor> sectionDescriptors = allSections
                    .Where(s => activeValueTypes.ContainsKey(s))
                    .ToList();

                // The section name is put in front of column headers only when more than one
                // section is kept, for example "Grid - Section A: <description> [<unit>]".
                bool hasMultipleSections = sectionDescriptors.Count > 1;

                using (var csvExporter = new CsvStreamExporter(filePath, csv))
                {
                    // Write the CSV header
                    var values = new List<string>();

                    if (parameters.IncludeFrameInfo)
                    {
                        // Frame Index is 1-based in the rows below, where frame 0 is written as
                        // "1".
                        values.Add("Frame Index");
                        values.AddRange(_projectStorage.FrameStorage.GetMeasuredData(0).ExtractCsvHeaders());
                    }

                    values.Add("Scene Index");
                    values.Add("Section");
                    values.Add("Path Point Index");
                    if (hasPosition)
                        values.Add("Position [mm]");

                    foreach ((SectionDescriptor section, GraphDataValueType valueType) in allGroups)
                    {
                        // Headers read "description [quantity]", from the value type's description
                        // helpers.
                        string baseHeader = $"{valueType.GetDescription()} [{valueType.GetValueQuantityDescription()}]";
                        values.Add(hasMultipleSections ? $"{section.Name}: {baseHeader}" : baseHeader);
                    }

                    csvExporter.Export(values);

                    // Write the CSV data
                    for (int i = from; i <= to; ++i)
                    {
                        // Sections without any active value type were filtered out, so the lookup
                        // into activeValueTypes below cannot miss.
                        foreach (SectionDescriptor section in sectionDescriptors)
                        {
                            List<GraphDataValueType> selectedValueTypes = activeValueTypes[section];
                            // A frame with no computed data leaves gridData null. That makes
                            // positions and every value array null, so every cell is empty and no
                            // row is written.
                            DeformedGridArea gridData = section.SceneStorage.ComputedData[i]?.GetGridArea();
                            List<double?> positions = gridData != null ? section.Path.GetPathPointsPositions(gridData) : null;
                            Dictionary<GraphDataValueType, double?[]> allValues =
                                selectedValueTypes.ToDictionary(
                                    vt => vt, vt => gridData?.GetValues(section.Path, vt));

                            // The row count per section follows the reference path's point count.
                            // A value array shorter than that gives empty cells through the length
                            // check below.
                            for (int j = 0; j < section.PointCount; ++j)
                            {
                                // vals covers all groups, so cells that belong to other sections
                                // stay empty.
                                var vals = new string[allGroups.Count];
                                bool anyGroupExported = false;

                                for (int g = 0; g < allGroups.Count; ++g)
                                {
                                    (SectionDescriptor groupSection, GraphDataValueType groupValueType) = allGroups[g];
                                    // Groups from other sections are matched by identity, the same
                                    // comparison the dictionary uses.
                                    if (!ReferenceEquals(groupSection, section)) { vals[g] = string.Empty; continue; }
                                    double?[] arr = allValues[groupValueType];
                                    double? val = arr != null && j < arr.Length ? arr[j] : null;
                                    if (val == null) { vals[g] = string.Empty; continue; }
                                    anyGroupExported = true;
                                    vals[g] = val.Value.ToString(decimalFormat);
                                }

                                // Points whose value cells are all empty are skipped, even if they
                                // have a position.
                                if (anyGroupExported)
                                {
                                    var row = new List<string>();
                                    if (parameters.IncludeFrameInfo)
                                    {
                                        // The frame index is written 1-based, while the point
                                        // index j below stays 0-based.
                                        row.Add((i + 1).ToString());
                                        row.AddRange(_projectStorage.FrameStorage.GetMeasuredData(i).ExtractCsvValues(decimalFormat));
                                    }
                                    row.Add(section.SceneIndex.ToString());
                                    row.Add(section.Name);
                                    row.Add(j.ToString());
                                    if (hasPosition)
                                    {
                                        var pos = positions?[j];
                                        row.Add(pos?.ToString(decimalFormat) ?? string.Empty);
                                    }
                                    row.AddRange(vals);
                                    csvExporter.Export(row);
                                }
                            }
                        }
                    }
                }
            }
            finally
            {
                csv.RestoreDecimalSeparator();
            }
        }
		
        /// <summary>
        /// Writes the named area of the first scene that has it: one row per valid grid point and frame with the
        /// frame info, the point index, and the columns the area names (image coordinates of each camera and scene
        /// coordinates as the parameters ask, one column per selected value type). With OneFilePerSlice each frame goes to its own
        /// file, numbered like "area_0007.csv".
        /// </summary>
        public void ExportAreaToCsv(string selectedAreaName, string filePath, AreaDataCsvExportParameters parameters)
        {
            if (selectedAreaName == null)
                throw new ArgumentNullException(nameof(selectedAreaName));
            if (string.IsNullOrEmpty(filePath))
                throw new ArgumentNullException(nameof(filePath));
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));

            // EntireRange uses the full storage. Every other source type starts from the reference
            // and end frame indices, and MarkedSlice then replaces both bounds with the mark.
            int from = parameters.SourceType == AreaExportSourceType.EntireRange ? 0 : _projectStorage.ReferenceFrameIndexOrNegative;
            int to = parameters.SourceType == AreaExportSourceType.EntireRange ? _projectStorage.FrameStorage.Count - 1 : _projectStorage.EndFrameIndexOrNegative;
            if (parameters.SourceType == AreaExportSourceType.MarkedSlice)
                from = to = _projectStorage.TimeSliceMark ?? throw new InvalidOperationException("Time slice mark is not specified!");
            CommonUtilities.SwapIfGreater(ref from, ref to);

            // Takes the first scene whose camera 0 reference data has a primitive with this exact
            // name. If no scene has one, the method returns without creating any file.
            ISceneStorage scene = _projectStorage.SceneStorages.FirstOrDefault(item =>
                item.CameraStorages[0].ReferenceData.AllPrimitives.Any(primitive => primitive.Name == selectedAreaName));
            if (scene == null)
                return;
            // areaIndex is also used to index the computed primitives of the scene and of each
            // camera, so those lists must keep the reference primitive order. The cast below
            // throws if the named primitive is not a ReferencePolygonalArea.
            int areaIndex = scene.CameraStorages[0].ReferenceData.AllPrimitives.ToList().FindIndex(item => item.Name == selectedAreaName);
            var area = (ReferencePolygonalArea)scene.CameraStorages[0].ReferenceData.AllPrimitives[areaIndex];
            GraphDataValueType[] valueTypes = area.SelectedValueTypes.ToArray();
            // Stereo scenes add a Z column for scene coordinates.
            bool stereo = scene is IStereoStorage;

            var header = new List<string>();
            if (parameters.IncludeFrameInfo)
            {
                header.Add("Frame Index");
                header.AddRange(_projectStorage.FrameStorage.GetMeasuredData(0).ExtractCsvHeaders());
            }
            header.Add("Point Index");
            // The row code below writes image X/Y for each camera, then scene X, Y and Z for
            // stereo, then the value types in order. The headers must list the columns in that
            // same order.
            header.AddRange(area.ExtractCsvHeaders(parameters.IncludeImageCoordinates, scene.CameraStorages.Count, parameters.IncludeSceneCoordinates, stereo));

            // The formatter is set up after the header is built, because the header holds no
            // numbers.
            var csv = new CsvFormatter();
            csv.SetFieldSeparator(parameters.FieldSeparator);
            csv.SetDecimalSeparator(parameters.DecimalSeparator);
            csv.ApplyDecimalSeparator();
            string decimalFormat = GetDecimalFormat(parameters.DecimalPlaces);

            // The exporter is kept outside a using block so it can be replaced once per frame when
            // OneFilePerSlice is set.
            CsvStreamExporter csvExporter = null;
            try
            {
                for (int i = from; i <= to; i++)
                {
                    // In single-file mode this opens the file once, on the first frame. In
                    // per-slice mode every frame, including one without computed data, gets a new
                    // file with its own header.
                    if (csvExporter == null || parameters.OneFilePerSlice)
                    {
                        // The previous file is closed before the next one is opened.
                        csvExporter?.Dispose();
                        // A single-frame range keeps the plain filePath even in per-slice mode.
                        // Numbered names use i + 1, so frame 6 gets the suffix "_0007".
                        string path = parameters.OneFilePerSlice && from != to
                            ? Path.Combine(Path.GetDirectoryName(Path.GetFullPath(filePath)),
                                string.Format("{0}_{1:0000}{2}", Path.GetFileNameWithoutExtension(filePath), i + 1, Path.GetExtension(filePath)))
                            : filePath;
                        csvExporter = new CsvStreamExporter(path, csv);
                        csvExporter.Export(header);
                    }

                    // A frame without computed data gives no rows.
                    if (scene.ComputedData[i] == null)
                        continue;
                    // The scene's computed area provides the grid points and values. Each point's
                    // index j also picks the matching image grid point and value.
                    var sceneArea = (ComputedPolygonArea)scene.ComputedData[i].AllPrimitives[areaIndex];
                    // A camera without computed image data for this frame gets a null entry, which
                    // becomes empty coordinate cells below.
                    var imageAreas = scene.CameraStorages.Select(camera => (ComputedPolygonArea)camera.ComputedImageData[i]?.AllPrimitives[areaIndex]).ToArray();
                    // One array per selected value type, in the same order as the value headers.
                    double?[][] values = valueTypes.Select(valueType => sceneArea.Values.Get(valueType)).ToArray();

                    for (int j = 0; j < sceneArea.GridPoints.Length; j++)
                    {
                        DoublePoint point = sceneArea.GridPoints[j];
                        // Invalid scene points are skipped but keep their index j, so Point Index
                        // values can have gaps.
                        if (!point.IsValid)
                            continue;

                        var row = new List<string>();
                        if (parameters.IncludeFrameInfo)
                        {
                            row.Add((i + 1).ToString());
                            row.AddRange(_projectStorage.FrameStorage.GetMeasuredData(i).ExtractCsvValues(decimalFormat));
                        }
                        row.Add(j.ToString());
                        if (parameters.IncludeImageCoordinates)
                            foreach (ComputedPolygonArea imageArea in imageAreas)
                            {
                                // When the image area is missing, the default point is never
                                // written, because valid is false.
                                DoublePoint imagePoint = imageArea?.GridPoints[j] ?? default;
                                bool valid = imageArea != null && imagePoint.IsValid;
                                row.Add(valid ? imagePoint.X.ToString(decimalFormat) : string.Empty);
                                row.Add(valid ? imagePoint.Y.ToString(decimalFormat) : string.Empty);
                            }
                        if (parameters.IncludeSceneCoordinates)
                        {
                            row.Add(point.X.ToString(decimalFormat));
                            row.Add(point.Y.ToString(decimalFormat));
                            if (stereo)
                                row.Add(point.Z.ToString(decimalFormat));
                        }
                        // A value array shorter than the grid gives empty cells for the remaining
                        // points.
                        row.AddRange(values.Select(item => j < item.Length ? item[j]?.ToString(decimalFormat) ?? string.Empty : string.Empty));
                        csvExporter.Export(row);
                    }
                }
            }
            finally
            {
                // Disposes whichever file is still open, then restores the decimal separator.
                csvExporter?.Dispose();
                csv.RestoreDecimalSeparator();
            }
        }

        /// <summary>
        /// Scans frames in order and returns true at the first non-null path position. A frame with
        /// no computed data has no positions and is skipped.
        /// </summary>
        private static bool AreaSectionsHasAnyNonNullPosition(SectionDescriptor section, int from, int to)
        {
            for (int i = from; i <= to; i++)
            {
                DeformedGridArea gridData = section.SceneStorage.ComputedData[i]?.GetGridArea();
                List<double?> positions = gridData != null ? section.Path.GetPathPointsPositions(gridData) : null;
                if (positions != null)
                    for (int j = 0; j < positions.Count; j++)
                        if (positions[j] != null) return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true at the first non-null value of this type along the section path in any
        /// frame. In the worst case it reads every value of every frame in the range.
        /// </summary>
        private static bool AreaSectionsHasAnyNonNull(SectionDescriptor section, GraphDataValueType valueType,
            int from, int to)
        {
            for (int i = from; i <= to; i++)
            {
                DeformedGridArea gridData = section.SceneStorage.ComputedData[i]?.GetGridArea();
                double?[] values = gridData?.GetValues(section.Path, valueType);
                if (values != null)
                    foreach (double? v in values)
                        if (v != null) return true;
            }

            return false;
        }
		
        /// <summary>
        /// Builds "gridName - Section pathName" for each selected path of each scene's grid area
        /// and keeps the exact matches. sceneIndex counts every scene, including skipped ones, so
        /// it stays the 0-based position in SceneStorages.
        /// </summary>
        private List<SectionDescriptor> CollectSectionDescriptors(IReadOnlyList<string> selectedSectionNames)
        {
            var result = new List<SectionDescriptor>();

            int sceneIndex = 0;
            foreach (ISceneStorage currentScene in _projectStorage.SceneStorages)
            {
                ReferenceGridArea gridInfo = currentScene.CameraStorages[0].ReferenceData.GetGridArea();
                // Scenes without a grid area, without selected paths or without selected value
                // types give no sections.
                if (gridInfo?.SelectedPaths == null ||
                    !gridInfo.SelectedValueTypes.Any())
                {
                    ++sceneIndex;
                    continue;
                }

                foreach (ISelectedPath path in gridInfo.SelectedPaths)
                {
                    string fullPathName = $"{gridInfo.Name} - Section {path.Name}";
                    // Matching is exact and case-sensitive. Listing a name twice in the selection
                    // adds only one descriptor.
                    if (selectedSectionNames.Contains(fullPathName))
                        result.Add(new SectionDescriptor(sceneIndex, currentScene, gridInfo, path, fullPathName));
                }

                ++sceneIndex;
            }

            return result;
        }

        /// <summary>
        /// Null means no fixed number of decimal places. Any other value n gives "Fn".
        /// </summary>
        private static string GetDecimalFormat(uint? decimalPlaces)
        {
            if (decimalPlaces == null)
                return null;
            return $"F{decimalPlaces}";
        }

        /// <summary>
        /// Bundles a matched section with its scene, its position in the scene list, its grid area,
        /// its path and its display name.
        /// </summary>
        private class SectionDescriptor
        {
            public SectionDescriptor(int sceneIndex, ISceneStorage sceneStorage, ReferenceGridArea gridInfo,
                ISelectedPath path, string name)
            {
                SceneIndex = sceneIndex;
                SceneStorage = sceneStorage;
                GridInfo = gridInfo;
                Path = path;
                Name = name;
            }

            public int SceneIndex { get; }
            public ISceneStorage SceneStorage { get; }
            public ReferenceGridArea GridInfo { get; }
            public ISelectedPath Path { get; }
            public string Name { get; }
            /// <summary>
            /// The number of rows written per section for each frame with values.
            /// </summary>
            public int PointCount => Path.Points.Count;
        }

        /// <summary>
        /// Keys the active-type dictionary by object identity. RuntimeHelpers.GetHashCode returns
        /// the identity hash and ignores any override of GetHashCode.
        /// </summary>
        private sealed class ReferenceEqualityComparer<T> : IEqualityComparer<T> where T : class
        {
            /// <summary>
            /// The comparer holds no state, so one shared instance serves every dictionary.
            /// </summary>
            public static readonly ReferenceEqualityComparer<T> Default = new ReferenceEqualityComparer<T>();
            bool IEqualityComparer<T>.Equals(T x, T y) => ReferenceEquals(x, y);
            int IEqualityComparer<T>.GetHashCode(T obj) => RuntimeHelpers.GetHashCode(obj);
        }
    }
}
