/*
 * Presenter for a tool that compares a surface measured by the stereo system with an imported
 * reference model, which can be STL, VTK, a PamStamp CSV or a plain CSV point cloud. When a
 * project opens, it takes the first stereo scene storage that has a grid area at the current time
 * slice. From that grid it builds the computed model and passes it, with the camera frames and
 * cross sections, to the master view. Each successful import replaces the imported model and
 * clears the cached correspondences. The geometry and value comparisons estimate correspondences
 * lazily and turn them into per-point distances or differences for the view and the section graph.
 * The last values, description and section index shown are cached so the graph can switch sections
 * without recomputing anything.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Collections.Generic;
using System.Drawing;
using DigitalImageCorrelation;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Domain.Repository.Scenes;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;

namespace EvraRen.Presenter.Windows
{
    /// <summary>
    /// Holds the computed and imported models and the correspondences between them. The comparison
    /// and export methods read these fields, so they need OnProjectOpened to have run first and,
    /// for the imported side, a successful import.
    /// </summary>
    public class CadFeaValidationPresenter : MasterViewProjectLifetimeAwarePresenter<ICadFeaValidationToolView>
    {
        /// <summary>
        /// Secondary view that plots values along the selected cross-section paths. It is supplied
        /// at construction and never replaced.
        /// </summary>
        private readonly ICadFeaCrossSectionGraphView _sectionGraphView;

        /// <summary>
        /// Model built from the computed grid area at the current time slice. Its Values are the
        /// originally displayed data, which RestoreValues puts back.
        /// </summary>
        private FeaModelData _computedModel;
        /// <summary>
        /// Model from the last successful import. It stays null until one succeeds, and a failed
        /// import leaves the previous model in place.
        /// </summary>
        private FeaModelData _importedModel;
        /// <summary>
        /// Cached pairs of computed and imported points, with SourceIndex pointing into the full
        /// computed Positions array. Every successful import and every call to
        /// UpdateImportedModelPositions sets it to null, so the next comparison estimates it again.
        /// </summary>
        private Correspondence[] _correspondences;
        /// <summary>
        /// Reference grid area of the first camera. It supplies the cross-section paths, the
        /// displayed data type, the name and the global value ranges.
        /// </summary>
        private ReferenceGridArea _currentReferenceGridArea;
        /// <summary>
        /// Computed grid area at the current time slice, used to place cross-section path points.
        /// </summary>
        private DeformedGridArea _computedGridArea;
        /// <summary>
        /// Storage chosen when the project opened. The Store* methods write transformation changes
        /// back into it.
        /// </summary>
        private IStereoStorage _stereoStorage;
        /// <summary>
        /// Values last drawn in the section graph. Together with the next two fields they let
        /// ShowCrossSectionDataInGraph(int) redraw another section with the same data.
        /// </summary>
        private double[] _currentSectionValues;
        private string _currentSectionDescription;
        private int _currentSectionIndex;

        /// <summary>
        /// Initializes a new instance of the CadFeaValidator presenter
        /// </summary>
        protected CadFeaValidationPresenter(
            EvraRenApplicationUiServices appServices,
            ICadFeaValidationToolView view,
            ICadFeaCrossSectionGraphView sectionGraphView) : base(appServices, view)
        {
            _sectionGraphView = sectionGraphView;
        }

        #region PRESENTER'S OVERRIDES

        /// <summary>
        /// Triggered when a project is loaded
        /// </summary>
        protected override void OnProjectOpened()
        {
            SetColorScheme();

            GetAndDisplayComputedModel();
        }

        /// <summary>
        /// Triggered when the project is about to be closed
        /// </summary>
        protected override void OnProjectClosing()
        {
        }

        #endregion

        #region PRIVATE METHODS

        /// <summary>
        /// Sets the color scheme for visualization.
        /// </summary>
        private void SetColorScheme()
        {
            var colorScaleParameters = SettingsLocator.Instance.GetSettings<PresentationSettings>().ColorScaleParameters;
            MasterView.SetColorScheme(Base.CommonUtils.GetSimpleColorScheme(
                colorScaleParameters.LevelCount,
                0.5,
                colorScaleParameters.HueRange,
                colorScaleParameters.ReverseColors));
        }

        /// <summary>
        /// Initializes the GUI with the current selected data.
        /// </summary>
        private void GetAndDisplayComputedModel()
        {
            // A time slice mark is required. Without one this throws, so opening a project with no
            // selected slice fails here.
            var dataIndex = ProjectStorageOrNull.TimeSliceMark ?? throw new InvalidOperationException("Time slice mark is not specified!");

            // Each storage is paired with its position in SceneStorages so the frame storage can
            // be queried with the same index. First throws when no stereo storage has a grid area
            // at this slice.
            var storageInfo = ProjectStorageOrNull.SceneStorages
                .Select((item, id) => (Storage: item, Index: id))
                .First(item => item.Storage is StereoSceneStorageBase storage && ((DeformedTrackedData)storage.ComputedData[dataIndex]).GetGridArea() != null);
            _stereoStorage = (IStereoStorage)storageInfo.Storage;

            // Only the first camera's reference grid is used for paths, data type and ranges.
            _currentReferenceGridArea = _stereoStorage.CameraStorages[0].ReferenceData.GetGridArea();

            _computedGridArea = ((DeformedTrackedData)_stereoStorage.ComputedData[dataIndex]).GetGridArea();

            var transformation = _stereoStorage.TransformationSettings;
            // The view starts from the stored translation, rotation and flip. StoreTranslation,
            // StoreRotation and StoreFlip write later changes back to the same settings.
            MasterView.InitTransformationParams(transformation.Translation, transformation.Rotation, transformation.Flipped);

            // There is one entry per camera. A camera without a grid area gives null instead of
            // being dropped, so both arrays stay aligned with CameraStorages.
            var referencePositions = _stereoStorage.CameraStorages
                .Select(item => item.ReferenceData.GetGridArea()?.GridPoints)
                .ToArray();
            var positions = _stereoStorage.CameraStorages
                .Select(item => item.ComputedImageData[dataIndex].GetGridArea()?.GridPoints)
                .ToArray();

            // Each triangle group is flattened to a list of vertex indices. For example, triangles
            // (0,1,2) and (2,1,3) become [0,1,2,2,1,3].
            var indices = _computedGridArea.GroupedTriangles
                .Select(item => item.SelectMany(t => new[] { t.X, t.Y, t.Z }).ToArray())
                .ToArray();
            // Values of whatever data type the reference grid area currently displays.
            var values = _computedGridArea.Values.Get(_currentReferenceGridArea.DisplayedDataType);
            
            // The frames are disposed when this block ends, after SetComputedPolygon has received
            // them.
            using (var frames = ProjectStorageOrNull.FrameStorage.GetFrameData(dataIndex, storageInfo.Index))
            {
                // A missing frame becomes a null view with Size.Empty, which keeps the frame
                // arrays aligned with the cameras.
                var frameViews = frames.Select(item => item.GetValueOrNull()).ToArray();
                var frameSizes = frameViews.Select(frame => frame?.Size ?? Size.Empty).ToArray();

                // The description has the form "<area name>: <data description>" and labels the
                // values in both the view and the graph.
                _computedModel = new FeaModelData(
                    _computedGridArea.GridPoints,
                    referencePositions,
                    positions,
                    indices,
                    values,
                    frameSizes)
                {
                    ValueDescription = _currentReferenceGridArea.Name + ": " + _currentReferenceGridArea.DisplayedDataDescription
                };

                MasterView.SetComputedPolygon(_computedModel, frameViews);
            }

            // The computed grid area is passed along so the selected paths can be evaluated on the
            // deformed grid.
            MasterView.SetCrossSections(_currentReferenceGridArea.SelectedPaths, _computedGridArea);

            // With no selected paths, the null-conditional leaves sectionNames null, and null is
            // passed to the graph view as is.
            var sectionNames = _currentReferenceGridArea.SelectedPaths?
                .Select(item => PresenterStrings.sectionStr + " " + item.Name)
                .ToArray();
            _sectionGraphView.SetSelectionItems(sectionNames, false);

            // The graph starts on section 0 with the original values. It draws nothing when there
            // are no selected paths.
            ShowCrossSectionDataInGraph(_computedModel.Values, _computedModel.ValueDescription, 0);
        }

        /// <summary>
        /// Creates initial correspondences if not present.
        /// </summary>
        private void ComputeCorrespondencesIfNecessary()
        {
            // The cached pairs are reused until an import or a position update clears them.
            if (_correspondences != null)
            {
                return;
            }

            // indMapping turns an index into the compact array of valid points back into an index
            // into the full Positions array. It records the position of each valid point in order;
            // for validity [true,false,true], indMapping becomes [0,2].
            var access = _computedModel.Positions.PruneToPoint3().ToArray();
            var indMapping = new int[access.Length];
            var nextIndex = 0;
            for (var i = 0; i < _computedModel.Positions.Length; i++)
            {
                if (_computedModel.Positions[i].IsValid)
                {
                    indMapping[nextIndex++] = i;
                }
            }

            // Correspondences are estimated between the compact valid computed points and all
            // imported points. SourceIndex therefore starts out as an index into access.
            _correspondences = PointClouds.EstimateCorrespondences(access, _importedModel.Positions.ToArrayOfPoint3().ToArray());

            // Each SourceIndex is remapped to the full computed indexing that CompareGeometry and
            // ComputeValueComparison use. The element is written back so the change persists even
            // if Correspondence is a value type.
            for (var i = 0; i < _correspondences.Length; i++)
            {
                var correspondence = _correspondences[i];
                correspondence.SourceIndex = indMapping[correspondence.SourceIndex];
                _correspondences[i] = correspondence;
            }
        }

        #endregion // PRIVATE METHODS

        #region PUBLIC METHODS

        /// <summary>
        /// Verifies that the user software is not a trial version.
        /// If it is then the user is warned.
        /// </summary>
        /// <returns>True if non trial, false is trial</returns>
        public bool CheckNonTrialLicense()
        {
            // Only the Trial designation is rejected. The warning is shown as a side effect, and
            // callers decide what to do with the result.
            bool nonTrial = RegistrationManager.Instance.CurrentLicense.LicenseDesignation != LicenseDesignation.Trial;
            if (!nonTrial)
            {
                MessageReporter.ReportWarning(PresenterStrings.unavailableInTrialWarning, null);
            }

            return nonTrial;
        }

        /// <summary>
        /// Stores the translation for the polygon in mm.
        /// </summary>
        /// <param name="translation">2D translation in mm</param>
        public void StoreTranslation(DoublePoint translation)
        {
            // The result of ChangeTranslation is assigned back to the storage property. That
            // stored value is what GetAndDisplayComputedModel passes to the view the next time a
            // project opens.
            _stereoStorage.TransformationSettings = _stereoStorage.TransformationSettings.ChangeTranslation(translation);
        }

        /// <summary>
        /// Stores the rotation for the polygon in degrees.
        /// </summary>
        /// <param name="rotation">Rotation in degrees</param>
        public void StoreRotation(DoublePoint rotation)
        {
            _stereoStorage.TransformationSettings = _stereoStorage.TransformationSettings.ChangeRotation(rotation);
        }

        /// <summary>
        /// Stores the flip state the same way translation and rotation are stored.
        /// </summary>
        public void StoreFlip(bool flipped)
        {
            _stereoStorage.TransformationSettings = _stereoStorage.TransformationSettings.Flip(flipped);
        }

        /// <summary>
        /// Imports the mesh from the specified file.
        /// </summary>
        /// <param name="filePath">STL mesh file path</param>
        public void ImportStlModel(string filePath)
        {
            // The parse runs inside a blocking call with reporting. When Read returns false, a
            // warning is shown and the previous imported model and correspondences are kept.
            MessageReporter.RunBlockingWithReporting(() =>
            {
                var stlDocument = new StlParser();
                if (!stlDocument.Read(filePath))
                {
                    ReportFailedImport();
                    return;
                }

                // Like the CSV import, the STL, VTK and PamStamp imports reset
                // _correspondences.
                _importedModel = new FeaModelData(stlDocument);
                MasterView.SetImportedPolygon(_importedModel);
                _correspondences = null;
            });
        }

        /// <summary>
        /// Imports the mesh from the specified file.
        /// </summary>
        /// <param name="path">VTK file</param>
        public void ImportVtkModel(string path)
        {
            MessageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    // Any exception from parsing or building the model is reported as a failed
                    // import, not rethrown.
                    var model = new VtkParser().Parse(path);

                    _importedModel = new FeaModelData(model);
                    MasterView.SetImportedPolygon(_importedModel);
                    _correspondences = null;
                }
                catch (Exception )
                {
                    ReportFailedImport();
                }
            });
        }

        /// <summary>
        /// Imports the mesh from the specified PamStamp-FEA file.
        /// </summary>
        /// <param name="filePath">PamStamp .csv file</param>
        public void ImportPamStampModel(string filePath)
        {
            MessageReporter.RunBlockingWithReporting(() =>
            {
                var parser = new PamStampParser();
                try
                {
                    // Same pattern as the VTK import: any exception becomes a failed-import
                    // warning.
                    var model = parser.Parse(filePath);
                    _importedModel = new FeaModelData(model);
                    MasterView.SetImportedPolygon(_importedModel);
                    _correspondences = null;
                }
                catch (Exception )
                {
                    ReportFailedImport();
                }
            });
        }
        
        /// <summary>
        /// Imports the point cloud from the specified csv file.
        /// </summary>
        /// <param name="filePath">CSV file path</param>
        /// <param name="positionColumnStartIndex">Position column start index</param>
        /// <param name="valueColumnIndex">Value column index</param>
        public void ImportCsvFile(string filePath, int positionColumnStartIndex, int valueColumnIndex = -1)
        {
            MessageReporter.RunBlockingWithReporting(() =>
            {
                var positions = new List<DoublePoint>();
                var values = new List<double>();
                string valueDescription = null;

                using (var csvParser = new CsvStreamStringImporter(filePath, new CsvFormatter()))
                {
                    // The first line is always read as a header. Its cell at valueColumnIndex
                    // becomes the value description, and with the default of -1 the header is read
                    // and discarded.
                    var line = csvParser.ParseLineTrimmed();

                    if (valueColumnIndex >= 0)
                    {
                        if (line == null || valueColumnIndex >= line.Length)
                        {
                            ReportFailedImport();
                            return;
                        }

                        valueDescription = line[valueColumnIndex];
                    }

                    while ((line = csvParser.ParseLineTrimmed()) != null)
                    {
                        // A row needs three coordinate cells starting at positionColumnStartIndex.
                        // For example, a start of 1 needs at least 4 cells, and any shorter row
                        // aborts the whole import.
                        if (positionColumnStartIndex + 2 >= line.Length || (valueColumnIndex >= 0 && valueColumnIndex >= line.Length))
                        {
                            ReportFailedImport();
                            return;
                        }
                        var maybeX = line[positionColumnStartIndex].ConvertToNullable<double>();
                        var maybeY = line[positionColumnStartIndex + 1].ConvertToNullable<double>();
                        var maybeZ = line[positionColumnStartIndex + 2].ConvertToNullable<double>();
                        // Rows with a non-numeric coordinate are skipped silently. When a value
                        // column is used, a row whose value is not numeric is skipped before
                        // either list grows, which keeps values and positions the same length.
                        if (maybeX.HasValue && maybeY.HasValue && maybeZ.HasValue)
                        {
                            if (valueColumnIndex >= 0)
                            {
                                var maybeValue = line[valueColumnIndex].ConvertToNullable<double>();
                                if (!maybeValue.HasValue)
                                {
                                    continue;
                                }
                                values.Add(maybeValue.Value);
                            }
                            positions.Add(new DoublePoint(maybeX, maybeY, maybeZ));
                        }
                    }
                }

                // Fewer than three usable points counts as a failed import.
                if (positions.Count < 3)
                {
                    ReportFailedImport();
                    return;
                }

                _importedModel = new FeaModelData(positions.ToArray(), valueColumnIndex >= 0 ? values.ToArray() : null)
                {
                    ValueDescription = Path.GetFileName(filePath) + ": " + valueDescription
                };

                MasterView.SetImportedPolygon(_importedModel);
                _correspondences = null;
            });
        }

        private void ReportFailedImport()
        {
            // The extended info is the same resource read with the invariant culture, while the
            // main message uses the current culture.
            string extendedMessageInfo = PresenterStrings.ResourceManager.GetString("cadFeaImportFailedWarning", CultureInfo.InvariantCulture);
            MessageReporter.ReportWarning(PresenterStrings.cadFeaImportFailedWarning, extendedMessageInfo);
        }

        /// <summary>
        /// Updates the adaption grid values using global rigid transformation.
        /// </summary>
        public void ShowGeometryComparison()
        {
            // The throw uses the parameter name "Values", from nameof.
            if (_computedModel.Values == null)
            {
                throw new ArgumentNullException(nameof(_computedModel.Values));
            }

            // There is one distance per computed position. Positions without a correspondence keep
            // 0.
            var alignmentDistances = CompareGeometry();

            var newValueDescription = _currentReferenceGridArea.Name + ": " + PresenterStrings.displacementMmStr;

            // The validity mask and grouped indices go along with the distances. This call passes
            // true, whereas RestoreValues passes false.
            MasterView.UpdateValues(
                _computedModel.Positions.Select(item => item.IsValid).ToArray(),
                _computedModel.GroupedIndices,
                alignmentDistances,
                newValueDescription,
                true);

            // The graph stays on the currently selected section.
            ShowCrossSectionDataInGraph(alignmentDistances, newValueDescription, _currentSectionIndex);
        }

        /// <summary>
        /// Updates and returns the correspondences.
        /// </summary>
        /// <returns>Correspondences</returns>
        public Correspondence[] UpdateAndGetCorrespondences()
        {
            ComputeCorrespondencesIfNecessary();

            return _correspondences;
        }

        /// <summary>
        /// Exposes the computed positions, including invalid ones, in full indexing.
        /// </summary>
        public DoublePoint[] ComputedModelPositions => _computedModel.Positions;

        /// <summary>
        /// Needs a prior import, because _importedModel is null until then.
        /// </summary>
        public DoublePoint[] ImportedModelPositions => _importedModel.Positions;

        /// <summary>
        /// Returns the distances between all correspondences as computed with the rigid transformation between the
        /// computed and reference grid area.
        /// </summary>
        /// <returns>Array of distances</returns>
        private double[] CompareGeometry()
        {
            ComputeCorrespondencesIfNecessary();
            // The array is sized to all computed positions so that remapped SourceIndex values
            // index it directly. For example, computed (0,0,0) matched with imported (3,4,0) gives
            // 5.
            var distances = new double[_computedModel.Positions.Length];

            foreach (var correspondence in _correspondences)
            {
                var computedIndex = correspondence.SourceIndex;
                var importedIndex = correspondence.TargetIndex;
                var difference = (_importedModel.Positions[importedIndex] - _computedModel.Positions[computedIndex]);
                distances[computedIndex] = difference.Length();
            }

            return distances;
        }

        /// <summary>
        /// Updates the adaption grid values with the differences between the computed values and the values
        /// of the selected grid area.
        /// </summary>
        public void ComputeValueComparison()
        {
            if (_computedModel.Values == null)
            {
                throw new ArgumentNullException(nameof(_computedModel.Values));
            }
            // Value comparison needs values on both sides. A CSV import without a value column
            // leaves the imported values null.
            if (_importedModel.Values == null)
            {
                throw new ArgumentNullException(nameof(_importedModel.Values));
            }

            ComputeCorrespondencesIfNecessary();

            // The array is sized by computed Values and indexed by SourceIndex, so the values must
            // be aligned with Positions. For example, computed 2.5 and imported 1.0 give 1.5
            // (computed minus imported), and unmatched points keep 0.
            var differences = new double[_computedModel.Values.Length];

            foreach (var correspondence in _correspondences)
            {
                var computedIndex = correspondence.SourceIndex;
                var importedIndex = correspondence.TargetIndex;
                differences[computedIndex] = _computedModel.Values[computedIndex] - _importedModel.Values[importedIndex];
            }

            // The original description gets the localized difference word appended in parentheses.
            var newValueDescription = _computedModel.ValueDescription + " (" + PresenterStrings.differenceStr + ")";

            MasterView.UpdateValues(
                _computedModel.Positions.Select(item => item.IsValid).ToArray(),
                _computedModel.GroupedIndices,
                differences,
                newValueDescription,
                true);

            ShowCrossSectionDataInGraph(differences, newValueDescription, _currentSectionIndex);
        }
        
        /// <summary>
        /// Sets the original values from the computed model.
        /// </summary>
        public void RestoreValues()
        {
            // Puts back the original values and description, passing false as the last flag.
            MasterView.UpdateValues(
                _computedModel.Positions.Select(item => item.IsValid).ToArray(),
                _computedModel.GroupedIndices,
                _computedModel.Values,
                _computedModel.ValueDescription,
                false);

            ShowCrossSectionDataInGraph(_computedModel.Values, _computedModel.ValueDescription, _currentSectionIndex);
        }

        /// <summary>
        /// Updates the imported model with the new position data.
        /// </summary>
        /// <param name="positions">Array of positions</param>
        public void UpdateImportedModelPositions(DoublePoint[] positions)
        {
            // Moved imported positions make the cached pairs stale, so they are cleared and
            // re-estimated on the next comparison.
            _importedModel.UpdatePositions(positions);
            _correspondences = null;
        }

        /// <summary>
        /// Updates the graph area, displaying the data from the current section with the specified index.
        /// </summary>
        /// <param name="sectionIndex">Index of the section.</param>
        public void ShowCrossSectionDataInGraph(int sectionIndex)
        {
            // Redraws the cached values and description for the chosen section.
            ShowCrossSectionDataInGraph(_currentSectionValues, _currentSectionDescription, sectionIndex);
        }

        /// <summary>
        /// Updates the graph area, displaying the data from the current section with the specified index.
        /// </summary>
        /// <param name="values">Values.</param>
        /// <param name="description">Computed data description.</param>
        /// <param name="sectionIndex">Cross-section index.</param>
        private void ShowCrossSectionDataInGraph(double[] values, string description, int sectionIndex)
        {
            // With no selected paths, nothing is drawn and the cached section fields are not
            // updated.
            if (_currentReferenceGridArea.SelectedPaths == null)
            {
                return;
            }

            _sectionGraphView.ClearGraph();
            // The Y axis spans both the reference global range and the current values. For
            // example, range [-1,2] with values from -3 to 1 gives [-3,2].
            var referenceValueRange = _currentReferenceGridArea.GlobalRanges.Get(_currentReferenceGridArea.DisplayedDataType);
            _sectionGraphView.SetAxisYScale(
                Math.Min(referenceValueRange.Min, values.Min()),
                Math.Max(referenceValueRange.Max, values.Max()));

            // sectionIndex must be a valid index into SelectedPaths.
            AddSectionSeries(_currentReferenceGridArea.SelectedPaths[sectionIndex], values, description);

            var settings = SettingsLocator.Instance.GetSettings<PresentationSettings>();
            // The graph is finalized even if AddSectionSeries added no series.
            _sectionGraphView.FinalizeGraph(settings.GraphParameters);

            // The cache is updated only after a successful draw, so later section switches reuse
            // these values.
            _currentSectionValues = values;
            _currentSectionDescription = description;
            _currentSectionIndex = sectionIndex;
        }

        /// <summary>
        /// Adds the specified reference section drawing item to the graph.
        /// </summary>
        /// <param name="selectedPath">Reference section drawing item wrapper</param>
        /// <param name="values">Values</param>
        /// <param name="description">Description</param>
        private void AddSectionSeries(ISelectedPath selectedPath, double[] values, string description)
        {
            // An empty path, or one with fewer than two positioned points on the computed grid,
            // adds no series.
            if (selectedPath.Points.Count == 0)
            {
                return;
            }

            var positions = selectedPath.GetPathPointsPositions(_computedGridArea);
            if (positions == null || positions.Count(item => item.HasValue) < 2)
            {
                return;
            }

            // For each path point, the value is looked up in the full values array converted to
            // nullable doubles.
            var sectionValues = selectedPath.Points
                .Select(p => ComputedPolygonArea.GetSelectedPointValue(p, values.Select(item => (double?) item).ToArray()))
                .ToArray();
            _sectionGraphView.AddSeries(description, positions, sectionValues);
        }

        /// <summary>
        /// Exports the results.
        /// </summary>
        /// <param name="filePath">Export path</param>
        /// <param name="values">Values.</param>
        /// <param name="valueDescription">Computed data description.</param>
        public void ExportComparison(string filePath, double?[] values, string valueDescription)
        {
            MessageReporter.RunBlockingWithReporting(() =>
            {
                try
                {
                    using (var csvExporter = new CsvStreamExporter(filePath, new CsvFormatter()))
                    {
                        // The header row is "#", the three coordinates in mm, and the value
                        // description.
                        csvExporter.Export(new[] { "#", "X [mm]", "Y [mm]", "Z [mm]", valueDescription });

                        for (var i = 0; i < _computedModel.Positions.Length; i++)
                        {
                            var point = _computedModel.Positions[i];
                            // There is one row per computed position, invalid ones included, with
                            // null coordinates for invalid points. values must therefore have an
                            // entry for every position index.
                            double?[] array = {
                                i,
                                point.IsValid ? point.X : default(double?), 
                                point.IsValid ? point.Y : default(double?), 
                                point.IsValid ? point.Z : default(double?), 
                                values[i] };
                            csvExporter.Export(array);
                        }
                    }

                    // The success message is shown only after the using block has closed the file.
                    // Any exception is reported as an error together with the exception.
                    string extendedMessageInfo = PresenterBaseStrings.ResourceManager.GetString("dataExportedInfo");
                    MessageReporter.ReportInfo(PresenterBaseStrings.dataExportedInfo, extendedMessageInfo);
                }
                catch (Exception exception)
                {
                    string extendedMessageError = PresenterBaseStrings.ResourceManager.GetString("failedToExportError");
                    MessageReporter.ReportError(PresenterBaseStrings.failedToExportError, extendedMessageError, exception);
                }
            }, PresenterBaseStrings.dataExportingInfo);
        }

        /// <summary>
        /// The cost function for optimal grid transformation estimation.
        /// </summary>
        /// <returns>The L2 norm of the displacements between the detected correspondences</returns>
        public double AlignmentCostFunction()
        {
            // Returns the sum of squared distances, skipping NaN entries, and unmatched points add
            // 0. For example, distances [3,4,NaN] give 25.
            return CompareGeometry().Where(d => !double.IsNaN(d)).Select(d => d * d).Sum();
        }

        /// <summary>
        /// Gets the flag indicating whether the model has been imported successfully.
        /// </summary>
        public bool ModelImportedSuccessfully()
        {
            // Becomes true after the first successful import and stays true, because failed
            // imports never reset _importedModel.
            return _importedModel != null;
        }
        #endregion // PUBLIC METHODS
    }
}
