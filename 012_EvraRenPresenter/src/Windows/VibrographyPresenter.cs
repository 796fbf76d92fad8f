using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Sobriety.Geometry;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.DataTypes.Vibrography;
using EvraRen.Domain.Repository;
using EvraRen.LicenseManager;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.Properties;
using EvraRen.Presenter.Base.Services;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Dialogs.Views;
using EvraRen.Presenter.Properties;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EnhancedDialogResult = EvraRen.Presenter.Base.EnhancedDialogResult;

namespace EvraRen.Presenter.Windows {
    /// <summary>
    /// Presenter of the class that implements general tool for vibrography computation and display.
    /// </summary>
    public class VibrographyPresenter : MasterViewProjectLifetimeAwarePresenter<IVibrographyToolView> {
        #region private constant fields

        /// <summary>
        /// Resolution of the display of vibration modes.
        /// </summary>
        private const int WaveResolution = 100;

        /// <summary>
        /// Quantization bin count fraction
        /// </summary>
        private const double QuantizationBinCountFraction = 0.5;

        #endregion
        #region private read-only fields

        /// <summary>
        /// Holds reference to the presentation settings.
        /// </summary>
        private readonly PresentationSettings _presentationSettings = SettingsLocator.Instance.
                                                                                       GetSettings<PresentationSettings>();

        /// <summary>
        /// Reference to the computer of vibration quantities.
        /// </summary>
        private readonly VibrographyComputer _vibroComputer = new VibrographyComputer();

        /// <summary>
        /// Reference to the view factory.
        /// </summary>
        private readonly IViewFactory _viewFactory;

        /// <summary>
        /// Reference to the view showing the Campbell diagram.
        /// </summary>
        private readonly IVibrographyCampbellDiagramView _campbellDiagramView;

        /// <summary>
        /// Reference to the panel containing canvases reacting to selection in the graph.
        /// </summary>
        private readonly IVibrographyCanvasesPanelView _canvases;

        /// <summary>
        /// Reference to the view showing the graph of signal info values.
        /// </summary>
        private readonly IVibrographySignalInfoGraphView _signalInfoGraphView;
        #endregion
        #region private fields

        /// <summary>
        /// Results of the FFT for all available points/lines/areas.
        /// </summary>
        private FftResults[] _allFftResults;

        /// <summary>
        /// Holds subset results of the FFT.
        /// </summary>
        private FftSubsetResults _fftSubsetResults;

        #endregion

        /// <summary>
        /// Sole constructor.
        /// </summary>
        protected VibrographyPresenter(EvraRenApplicationUiServices appServices, IVibrographyToolView view,
                                       IVibrographyCanvasesPanelView canvases, IVibrographyCampbellDiagramView campbellDiagramView,
                                       IVibrographySignalInfoGraphView signalInfoView)
            : base(appServices, view) {
            _viewFactory = appServices.ViewFactory;
            _canvases = canvases;
            _campbellDiagramView = campbellDiagramView;
            _signalInfoGraphView = signalInfoView;
            MasterView.SetGraphParameters(_presentationSettings.GraphParameters,
                                          _presentationSettings.VibrographyParameters.LowestDecibelValue);
            _campbellDiagramView.SetGraphParameters(_presentationSettings.GraphParameters);
            _signalInfoGraphView.SetGraphParameters(_presentationSettings.GraphParameters);
        }

        #region protected overriden methods

        /// <summary>
        /// Event that is fired when window is opened.
        /// </summary>
        protected override void OnWindowOpen() {
            base.OnWindowOpen();
            ColorScaleParameters colorScaleParameters = _presentationSettings.ColorScaleParameters;
            int levelCount = colorScaleParameters.LevelCount;
            float range = colorScaleParameters.HueRange;
            bool reverse = colorScaleParameters.ReverseColors;
            // The second scheme has one and a half times as many levels over the full 360 degree
            // hue circle.
            _canvases.SetColorScheme(CommonUtils.GetSimpleColorScheme(levelCount, QuantizationBinCountFraction, range, reverse),
                                     CommonUtils.GetSimpleColorScheme((levelCount * 3) / 2, QuantizationBinCountFraction, 360.0, reverse));
        }

        /// <summary>
        /// Event that is fired when the project is opened.
        /// </summary>
        protected override void OnProjectOpened() {
            GraphDataUnitBase[] dataUnits = ProjectStorageOrNull.GetReferenceGraphData(ExternalDataBackstopType.None).
                                                                 GetVibrographySourceGraphDataUnits();
            MasterView.AddGraphSeriesSelectorItems(dataUnits);
            MasterView.DisableSubsetAnalysis();
            // The last argument flags that the reference frame lies after the end frame.
            MasterView.RefreshSubsetSelection(ProjectStorageOrNull.FrameStorage.Count, ProjectStorageOrNull.ReferenceFrameIndexOrNegative,
                                              ProjectStorageOrNull.ReferenceFrameIndexOrNegative > ProjectStorageOrNull.EndFrameIndexOrNegative);
            // The Campbell diagram uses half as many quantization bins as frames in a subset.
            _campbellDiagramView.QuantizationBinCount = (int) (MasterView.SubsetSize * QuantizationBinCountFraction);
            MasterView.SelectFirstGraphSeriesIfNotSelected();
        }

        /// <summary>
        /// Event that is fired when some project is going to be closed.
        /// </summary>
        protected override void OnProjectClosing() { }

        #endregion
        #region private methods

        /// <summary>
        /// Gets the average time step (in seconds) of a portion of frame storage.
        /// </summary>
        private double GetAverageTimeStep(int subsetStart, int subsetEnd) {
            IFrameStorage frameStorage = ProjectStorageOrNull.FrameStorage;
            // With a single frame or none no step can be derived; zero is returned and callers
            // treat a step of zero or less as invalid.
            if (frameStorage.Count <= 1) {
                return 0.0;
            }
            MeasuredData first = frameStorage.GetMeasuredData(subsetStart);
            MeasuredData last = frameStorage.GetMeasuredData(subsetEnd - 1);
            // Divides the span by the frame count rather than the interval count, so the step is
            // slightly under the true spacing. Example: frames 0..9 at 0.1 s spacing give 0.9 / 10
            // = 0.09 s.
            return (last.ComputationTimestampSeconds - first.ComputationTimestampSeconds) / (subsetEnd - subsetStart);
        }

        /// <summary>
        /// Performs the FFT for given instant data unit.
        /// </summary>
        /// <param name="dataUnit">Data unit for which to perform FFT.</param>
        /// <param name="vibroComputer">Instance of the computer to be used.</param>
        /// <param name="timeStep">Time step [s] of the frames.</param>
        /// <param name="subsetStart">Index of first frame of the subset.</param>
        /// <param name="subsetEnd">Index of one past last frame of the subset.</param>
        /// <param name="fftResults">Results of the performed FFT.</param>
        /// <param name="signalInfo">Extra info about signal.</param>
        private void PerformBasicFft(GraphDataUnitBase dataUnit, VibrographyComputer vibroComputer,
                                     double timeStep, int subsetStart, int subsetEnd,
                                     out FftResults[] fftResults, out SignalInfoResults signalInfo) {
            fftResults = null;
            signalInfo = null;
            IEnumerable<double?> sourceDouble = GetSubsetOfGraphData(subsetStart, subsetEnd).
                                                Select(item => item.GetEnabledGraphDataUnit(dataUnit.SeriesName)).
                                                Select(item => item?.DataValue);
            IFrameStorage frameStorage = ProjectStorageOrNull.FrameStorage;
            // Index is offset by subsetStart so each value is paired with the timestamp of its own
            // frame; frames without a value are dropped here, after the index is fixed.
            Point2<double>[] source = sourceDouble.
                                      Select((item, i) => new {Data = item, Index = i + subsetStart}).
                                      Where(item => item.Data != null).
                                      Select(item => new Point2<double>(frameStorage.GetMeasuredData(item.Index).
                                                                                     ComputationTimestampSeconds,
                                                                        item.Data.Value)).
                                      ToArray();
            // Fewer than four samples are rejected; interpolation and FFT need at least that many
            // points.
            if (source.Length < 4) {
                return;
            }
            double start = source.First().X;
            double end = source.Last().X;
            // Timestamps running backwards give an empty or negative time span, so nothing is
            // resampled.
            if (start > end) {
                return;
            }
            // Newton interpolation is working better in this use case.
            double[] inputInterpolated = UnificationResampler.Resample(source, UnificationResampler.Interpolation.Cubic, timeStep, start, end);
            // The step is passed in milliseconds (seconds times 1000).
            fftResults = new[] {vibroComputer.PerformFft(inputInterpolated, timeStep * 1.0e3)};
            signalInfo = VibrographyComputer.ComputeSignalInfo(new[] {inputInterpolated});
        }

        /// <summary>
        /// Performs the FFT for given fullfield value data unit.
        /// </summary>
        /// <param name="sceneStorage">Reference to the scene storage associated with the polygonal area of the data unit.</param>
        /// <param name="dataUnit">Data unit for which to perform FFT.</param>
        /// <param name="vibroComputer">Instance of the computer to be used.</param>
        /// <param name="timeStep">Time step [s] of the frames.</param>
        /// <param name="subsetStart">Index of first frame of the subset.</param>
        /// <param name="subsetEnd">Index of one past last frame of the subset.</param>
        /// <param name="dataCount">Amount of measured data serving as input of the FFT.</param>
        /// <param name="fftResults">Results of the performed FFT.</param>
        /// <param name="signalInfo">Extra info about signal.</param>
        private void PerformFullfieldFft(ISceneStorage sceneStorage, PrimitiveGraphDataUnit dataUnit, VibrographyComputer vibroComputer,
                                         double timeStep, int subsetStart, int subsetEnd, int dataCount,
                                         out FftResults[] fftResults, out SignalInfoResults signalInfo) {
            fftResults = null;
            signalInfo = null;
            double?[][] fullFieldValues = GetSubsetOfFullfieldValuesMm(sceneStorage, subsetStart, subsetEnd,
                                                                       dataUnit.SourcePrimitive.Type, dataUnit.ValueType);
            // Skip empty sequences:
            IFrameStorage frameStorage = ProjectStorageOrNull.FrameStorage;
            List<double> timestamps = new List<double>();
            // Timestamps are collected only for frames with data, in the same order as the filter
            // below, so each timestamp stays aligned with its row of values.
            for (int i = 0; i < fullFieldValues.Length; i++) {
                if (fullFieldValues[i].Length == 0) {
                    continue;
                }
                timestamps.Add(frameStorage.GetMeasuredData(subsetStart + i).ComputationTimestampSeconds);
            }
            fullFieldValues = fullFieldValues.Where(item => item.Length != 0).ToArray();

            // Transposes frames by grid point into grid point by frames; a frame shorter than the
            // grid gives null for the missing points.
            double?[][] input = new double?[dataCount][];
            for (int i = 0; i < dataCount; i++) {
                input[i] = fullFieldValues.Select(a => i < a.Length ? (double?) a[i] : null).ToArray();
            }
            Point2<double>[][] interpolated = VibrographyComputer.UnifyFullfieldData(timestamps.ToArray(), input);
            Point2<double>[][] validValues = interpolated.Where(item => item != null && item.Length != 0).ToArray();
            if (validValues.Length == 0) {
                return;
            }
            // Common time window is the latest start and earliest end over all valid points, so
            // every resampled series covers the same span.
            double start = validValues.Max(item => item.First().X);
            double end = validValues.Min(item => item.Last().X);
            double[][] inputResampled = new double[dataCount][];
            for (int i = 0; i < dataCount; i++) {
                // Points with three samples or fewer are left null rather than resampled, matching
                // the four-sample minimum of the single-series path.
                inputResampled[i] = interpolated[i] != null && interpolated[i].Length > 3
                    ? UnificationResampler.Resample(interpolated[i], UnificationResampler.Interpolation.Linear, timeStep, start, end)
                    : null;
            }
            // Nothing is returned unless at least one grid point produced a resampled series.
            if (inputResampled.All(item => item == null || item.Length == 0)) {
                return;
            }
            fftResults = vibroComputer.PerformFft(inputResampled, timeStep * 1.0e3);
            signalInfo = VibrographyComputer.ComputeSignalInfo(inputResampled);
        }

        /// <summary>
        /// Gets the FFT subset results.
        /// </summary>
        /// <param name="dataUnit">Data unit for which to perform FFT.</param>
        private FftSubsetResults GetFftSubsetResults(GraphDataUnitBase dataUnit) {
            int subsetSize = MasterView.SubsetSize;
            double subsetOverlap = _campbellDiagramView.SweepSubsetOverlap / 100.0; // The overlap is specified in percents (0 to 100).
            // Step between window starts is the non-overlapping part of the window, floored at 1
            // so the loop always advances even at 100 % overlap. Example: size 256, overlap 75 %
            // gives 256 - 192 = 64 frames.
            int overlapInFrames = Math.Max(subsetSize - (int) (subsetSize * subsetOverlap), 1); // To make it at least 1.

            PrimitiveGraphDataUnit primitiveDataUnit = dataUnit as PrimitiveGraphDataUnit;
            // Reference and end frame may be in either order; the range is normalized to [min, max
            // + 1) with an exclusive end.
            int dataStart = Math.Min(ProjectStorageOrNull.ReferenceFrameIndexOrNegative, ProjectStorageOrNull.EndFrameIndexOrNegative);
            int dataEnd = Math.Max(ProjectStorageOrNull.ReferenceFrameIndexOrNegative, ProjectStorageOrNull.EndFrameIndexOrNegative) + 1;

            List<FftResults> subsetResults = new List<FftResults>();
            List<FftSubsetInfo> subsetInfo = new List<FftSubsetInfo>();
            List<SignalInfoResults> subsetSignalInfo = new List<SignalInfoResults>();

            int subsetStart = dataStart;
            bool finalSubsetBeingAnalyzed = false;
            while (!finalSubsetBeingAnalyzed) {
                int subsetEnd = subsetStart + subsetSize;
                // The window that reaches or passes the end of the analysed range is clipped to it
                // and ends the loop, so the last window may be shorter than the subset size.
                if (subsetEnd >= dataEnd) {
                    subsetEnd = dataEnd;
                    finalSubsetBeingAnalyzed = true;
                }
                FftResults[] fftResults;
                SignalInfoResults signalInfo;
                // A fresh computer is used per window, so per-window computation does not touch
                // the state of the shared computer behind the spectrum and export commands.
                GetFftResults(out fftResults, out signalInfo, dataUnit, new VibrographyComputer(), subsetStart, subsetEnd);
                // A window without FFT results is skipped, so subset results, subset info and
                // signal info stay index-aligned with one entry per successful window only.
                if (fftResults == null) {
                    subsetStart += overlapInFrames;
                    continue;
                }
                if (primitiveDataUnit?.SourcePrimitive is ReferencePolygonalArea area &&
                    primitiveDataUnit.StatisticalSelectorType != GraphDataSelectorType.None) {
                    // Area results over many grid points are folded into one combined FftResults
                    // per window so every window contributes exactly one entry to the sweep.
                    subsetResults.Add(new FftResults(fftResults, -1));
                } else {
                    subsetResults.Add(fftResults.Single());
                }
                subsetSignalInfo.Add(signalInfo);
                MeasuredData startDataItem = GetFrameMeasuredData(subsetStart);
                MeasuredData endDataItem = GetFrameMeasuredData(subsetEnd - 1);
                double? excitationFrequencyStartHz = startDataItem.SyncBoxData?.ExcitationFrequencyHz;
                double? excitationFrequencyEndHz = endDataItem.SyncBoxData?.ExcitationFrequencyHz;
                double startComputationTimestamp = startDataItem.ComputationTimestampSeconds;
                double endComputationTimestamp = endDataItem.ComputationTimestampSeconds;
                subsetInfo.Add(new FftSubsetInfo(excitationFrequencyStartHz, excitationFrequencyEndHz,
                                                 startComputationTimestamp, endComputationTimestamp));
                subsetStart += overlapInFrames;
            }
            return new FftSubsetResults(subsetResults.ToArray(), subsetInfo.ToArray(), subsetSignalInfo.ToArray());
        }

        /// <summary>
        /// Gets FFT results for given data unit.
        /// </summary>
        /// <param name="fftResults">Results of the performed FFT.</param>
        /// <param name="signalInfo">Extra info about signal.</param>
        /// <param name="dataUnit">Data unit for which to perform FFT.</param>
        /// <param name="vibroComputer">Instance of the computer to be used.</param>
        /// <param name="subsetStart">Index of first frame of the subset to compute the FFT of.</param>
        /// <param name="subsetEnd">Index of one past last frame of the subset to compute the FFT of.</param>
        private void GetFftResults(out FftResults[] fftResults, out SignalInfoResults signalInfo, GraphDataUnitBase dataUnit,
                                   VibrographyComputer vibroComputer, int subsetStart = 0, int subsetEnd = 0) {
            fftResults = null;
            signalInfo = null;
            PrimitiveGraphDataUnit primitiveDataUnit = dataUnit as PrimitiveGraphDataUnit;
            // Equal start and end (both defaulting to 0) means no subset was chosen and the whole
            // analysed range is used.
            bool selectedSpecificSubset = subsetEnd - subsetStart > 0;
            int dataStart = Math.Min(ProjectStorageOrNull.ReferenceFrameIndexOrNegative, ProjectStorageOrNull.EndFrameIndexOrNegative);
            int dataEnd = Math.Max(ProjectStorageOrNull.ReferenceFrameIndexOrNegative, ProjectStorageOrNull.EndFrameIndexOrNegative) + 1;
            if (selectedSpecificSubset) {
                // A requested subset lying wholly outside the analysed range yields no results; a
                // partly overlapping one is clipped to the range.
                if (subsetEnd <= dataStart || subsetStart >= dataEnd) {
                    return;
                }
                subsetStart = Math.Max(subsetStart, dataStart);
                subsetEnd = Math.Min(subsetEnd, dataEnd);
            } else {
                subsetStart = dataStart;
                subsetEnd = dataEnd;
            }
            double timeStep = GetAverageTimeStep(subsetStart, subsetEnd);
            // A zero or negative step would make resampling and the frequency axis meaningless, so
            // the computation stops with a warning.
            if (timeStep <= 0.0) {
                MessageReporter.ReportWarning(PresenterStrings.timeStepInvalid, null);
                return;
            }
            // Only area primitives with a statistical grouping go through the per-grid-point
            // fullfield path; every other unit uses its single graph series.
            if (primitiveDataUnit?.SourcePrimitive is ReferencePolygonalArea area &&
                primitiveDataUnit.StatisticalSelectorType != GraphDataSelectorType.None) {
                int sceneStorageId = GetSceneStorageIdFromPrimitiveName(area.Name);
                ISceneStorage sceneStorage = sceneStorageId >= 0 ? ProjectStorageOrNull.SceneStorages[sceneStorageId] : null;
                if (sceneStorage == null) {
                    throw new InvalidOperationException(); // This must be not null - I've just found the storage...
                }
                // Fullfield availability is checked only on the first camera storage of the scene.
                if (!sceneStorage.CameraStorages[0].ReferenceData.FullfieldResultsAvailable) {
                    MessageReporter.ReportWarning(PresenterStrings.fullfieldResultsUnavailable, null);
                    return;
                }
                int dataCount = area.GridPoints.Length;
                PerformFullfieldFft(sceneStorage, primitiveDataUnit, vibroComputer, timeStep, subsetStart, subsetEnd, dataCount,
                                    out fftResults, out signalInfo);
            } else {
                PerformBasicFft(dataUnit, vibroComputer, timeStep, subsetStart, subsetEnd, out fftResults, out signalInfo);
            }
        }
        #endregion

        #region public methods

        /// <summary>
        /// Checks if the project has non-trial license.
        /// </summary>
        /// <returns>True if the project has a full commercial license, False if the license is just trial or non-attached.</returns>
        public bool CheckNonTrialLicense() {
            bool trialVersion = RegistrationManager.Instance.CurrentLicense.LicenseDesignation == LicenseDesignation.Trial;
            if (trialVersion) {
                string description = PresenterStrings.ResourceManager.GetString(nameof(PresenterStrings.unavailableInTrialWarning),
                                                                                CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(PresenterStrings.unavailableInTrialWarning, description);
            }
            return !trialVersion;
        }

        /// <summary>
        /// Performs the FFT and shows the data.
        /// </summary>
        /// <param name="dataUnit">Data unit for which to perform FFT.</param>
        /// <param name="subsetStart">Index of first frame of the subset to compute the FFT of.</param>
        /// <param name="subsetEnd">Index of one past last frame of the subset to compute the FFT of.</param>
        public bool PerformFftAndShowData(GraphDataUnitBase dataUnit, int subsetStart = 0, int subsetEnd = 0) {
            bool success = false;
            MessageReporter.RunBlockingWithReporting(() => {
                GetFftResults(out _allFftResults, out SignalInfoResults signalInfo,
                              dataUnit, _vibroComputer, subsetStart, subsetEnd);
                PrimitiveGraphDataUnit primitiveData = dataUnit as PrimitiveGraphDataUnit;
                // Non-area units, and areas without grouping, carry a single FftResults; grouped
                // areas carry one per grid point.
                if (!(primitiveData?.SourcePrimitive is ReferencePolygonalArea area) ||
                    primitiveData.StatisticalSelectorType == GraphDataSelectorType.None) {
                    if (_allFftResults == null) {
                        return;
                    }
                    MasterView.AddVibrographyData(_allFftResults.Single());
                    MasterView.DisplaySignalInfo(signalInfo, false);
                    // For a filtered unit the canvases show the primitive of its source unit.
                    if (dataUnit is FilteredGraphDataUnit filteredData) {
                        primitiveData = filteredData.Source as PrimitiveGraphDataUnit;
                    }
                    if (primitiveData != null) {
                        string fullName = primitiveData.SourcePrimitive.Name;
                        string name = !string.IsNullOrWhiteSpace(primitiveData.SelectorDescription) ?
                                      fullName + " (" + primitiveData.SelectorDescription + ")" : fullName;
                        if (primitiveData.SourcePointPx.IsValid) {
                            _canvases.DisplayPoint(name, primitiveData.SourcePointPx);
                        } else if (primitiveData.SourceLinePx.IsValid) {
                            _canvases.DisplayLine(name, primitiveData.SourceLinePx);
                        }
                    }
                } else {
                    if (_allFftResults == null) {
                        return;
                    }
                    MasterView.AddVibrographyData(new FftResults(_allFftResults, -1));
                    MasterView.DisplaySignalInfo(signalInfo, true);
                    // Grid points without results are disabled and their triangles are left out of
                    // the displayed surface.
                    bool[] enabledElements = _allFftResults.Select(item => !FftResults.IsNullOrEmpty(item)).ToArray();
                    uint[] surfaceTriangles = area.Triangles.FilterTriangles(enabledElements).
                                                     SelectMany(t => new[] {(uint) t.X, (uint) t.Y, (uint) t.Z}).
                                                     ToArray();
                    _canvases.DisplayGrid(area, enabledElements, surfaceTriangles);
                }
                int sceneStorageId = primitiveData != null ? GetSceneStorageIdFromPrimitiveName(primitiveData.SourcePrimitive.Name) : -1;
                if (sceneStorageId >= 0) {
                    using (DisposableIList<CountedRef<CameraFrameData>> frameData =
                        ProjectStorageOrNull.FrameStorage.GetFrameData(ProjectStorageOrNull.ReferenceFrameIndexOrNegative, sceneStorageId)) {
                        if (frameData != null) {
                            _canvases.DisplaySceneImage(frameData[0].GetValueOrNull());
                        }
                    }
                    // Shows the values at spectrum index 1 on the canvases.
                    DisplayVibrographyDataOnCanvases(1, dataUnit.PhysicalUnit);
                }
                success = true;
            });
            return success;
        }

        /// <summary>
        /// Performs the analysis of the subsets.
        /// </summary>
        /// <param name="dataUnit">Data unit for which to Campbell diagram.</param>
        public void AnalyseSubsets(GraphDataUnitBase dataUnit) {
            if (dataUnit == null) {
                return;
            }
            MessageReporter.RunBlockingWithReporting(() => {
                // Subset analysis is cached; it is recomputed only after ResetFftSubsetValues
                // clears it.
                if (_fftSubsetResults == null) {
                    _fftSubsetResults = GetFftSubsetResults(dataUnit);
                    // N quantization bins mean N + 1 quantized values, hence the plus one.
                    int quantizationBinCount = _campbellDiagramView.QuantizationBinCount + 1; // N quantization bins mean N + 1 quantized values.
                    _fftSubsetResults = _fftSubsetResults.QuantizeSubsetResults(quantizationBinCount);
                }
            }, PresenterStrings.analysingSubsets);
        }

        /// <summary>
        /// Displays the subset analysis data in the Campbell diagram.
        /// </summary>
        /// <param name="dataUnit">Data unit for which to Campbell diagram.</param>
        public void ShowCampbelDiagramData(GraphDataUnitBase dataUnit) {
            if (dataUnit == null) {
                return;
            }
            // Requires AnalyseSubsets to have run first.
            if (_fftSubsetResults == null) {
                throw new InvalidOperationException("Call AnalyseSubsets() method before calling this.");
            }
            MessageReporter.RunBlockingWithReporting(() => {
                _campbellDiagramView.Clear();
                // A Campbell diagram needs at least two windows; with fewer the view stays
                // cleared.
                if (_fftSubsetResults.SubsetResults.Count < 2) {
                    return;
                }
                uint[] heatmapColors = CommonUtils.GetSimpleColorScheme(10, 1.0, 240.0, false);
                // Drops the first and last colour of the ten-level scale, leaving eight for the
                // heatmap.
                heatmapColors = heatmapColors.Skip(1).Take(heatmapColors.Length - 2).ToArray();
                // Each 32-bit colour is split into its bytes in platform byte order for the view.
                byte[] colors = heatmapColors.SelectMany(BitConverter.GetBytes).ToArray();
                _campbellDiagramView.SetData(dataUnit, _fftSubsetResults.SubsetResults, colors);
                // The axis is labelled in seconds when the reference frame carries an excitation
                // frequency; a missing sync box counts as false.
                bool timestampsInSeconds = GetFrameMeasuredData(ProjectStorageOrNull.ReferenceFrameIndexOrNegative).SyncBoxData?.
                                                                               ExcitationFrequencyHz.HasValue ?? false;
                double[] averageInfoValues = _fftSubsetResults.SubsetInfo.Select(i => i.GetAverageInfoValue()).ToArray();
                _campbellDiagramView.AddAxisXCustomLabels(averageInfoValues);
                _campbellDiagramView.UpdateAxisTitles(timestampsInSeconds, dataUnit);
            }, PresenterStrings.displayingSubsetAnalyses);
        }

        /// <summary>
        /// Displays the data of the signal info in the view.
        /// </summary>
        /// <param name="dataUnit">Data unit for which to show signal info.</param>
        public void ShowSignalInfoData(GraphDataUnitBase dataUnit) {
            if (dataUnit == null) {
                return;
            }
            if (_fftSubsetResults == null) {
                throw new InvalidOperationException("Call AnalyseSubsets() method before calling this.");
            }
            MessageReporter.RunBlockingWithReporting(() => {
                if (_fftSubsetResults.SubsetResults.Count == 0) {
                    return;
                }
                bool timestampsInSeconds = GetFrameMeasuredData(ProjectStorageOrNull.ReferenceFrameIndexOrNegative).SyncBoxData?.
                                                                               ExcitationFrequencyHz.HasValue ?? false;
                double[] averageInfoValues = _fftSubsetResults.SubsetInfo.Select(i => i.GetAverageInfoValue()).ToArray();
                _signalInfoGraphView.SetData(dataUnit, _fftSubsetResults.SubsetSignalInfo, averageInfoValues);
                _signalInfoGraphView.UpdateAxisTitles(timestampsInSeconds);
            });
        }

        /// <summary>
        /// Gets measured data for a given frame.
        /// </summary>
        /// <param name="frameIndex">Index of the frame.</param>
        public MeasuredData GetFrameMeasuredData(int frameIndex) {
            return ProjectStorageOrNull.FrameStorage.GetMeasuredData(frameIndex);
        }

        /// <summary>
        /// Resets all stored FFT subset values and forces recomputation, when user wishes to do that.
        /// </summary>
        public void ResetFftSubsetValues() {
            _fftSubsetResults = null;
        }

        /// <summary>
        /// Performs a computation of either spectral density or octave bands spectrum.
        /// </summary>
        public void ComputeSpectrumAndShowGraphData(SpectrumType type) {
            // Spectra are derived from the state left in the shared computer by the last FFT, so
            // an FFT must have run first.
            if (_allFftResults == null || _allFftResults.Length == 0) {
                throw new InvalidOperationException("Results of FFT are not available yet!");
            }
            MessageReporter.RunBlockingWithReporting(() => {
                switch (type) {
                    case SpectrumType.SpectralDensity:
                        MasterView.AddVibrographyData(_vibroComputer.ComputeSpectralDensity(), false);
                        break;
                    case SpectrumType.OctaveBandsSpectrum:
                        MasterView.AddVibrographyData(_vibroComputer.ComputeOctaveBandsSpectrum(), true);
                        break;
                    default:
                        throw new InvalidOperationException(nameof(type));
                }
            });
        }

        /// <summary>
        /// Updates the vibrography data in graph(-s).
        /// </summary>
        public void UpdateVibrographyDataInGraphs(int zeroValueIndex) {
            MasterView.UpdateVibrographyData(new FftResults(_allFftResults, zeroValueIndex));
        }

        /// <summary>
        /// Displays the vibrography data on canvases.
        /// </summary>
        /// <param name="dataIndex">Index of the data to be displayed.</param>
        /// <param name="unit">Unit of the values.</param>
        public void DisplayVibrographyDataOnCanvases(int dataIndex, GraphPhysicalUnit unit) {
            // Throws when no FFT has run yet, since the field is then null; an empty result set
            // shows nothing.
            if (_allFftResults.Length == 0) {
                return;
            }
            double?[] values = _allFftResults.Select(item => FftResults.IsNullOrEmpty(item) ?
                                                                  default(double?) : item.AmplitudeSequence[dataIndex]).
                                              ToArray();
            double?[] phaseAngles = _allFftResults.Select(item => FftResults.IsNullOrEmpty(item) ?
                                                                      default(double?) : item.PhaseSequence[dataIndex]).
                                                   ToArray();
            // Strips the surrounding brackets from the unit description for display on canvases.
            string valuesUnitStr = unit.GetDescription().TrimStart('[').TrimEnd(']'); // Cutting off [-] if multiplier is 1;
            _canvases.UpdateValuesInVisiblePrimitives(values, phaseAngles, valuesUnitStr);
        }

        /// <summary>
        /// Displays operational deflection shape view.
        /// </summary>
        /// <param name="dataUnit">Data unit to show ODS for.</param>
        /// <param name="selectedFrequency">Index of frequency.</param>
        /// <param name="selectedDataIndex">Index of the area grid point.</param>
        public void DisplayOdsIfAble(GraphDataUnitBase dataUnit, double selectedFrequency, int selectedDataIndex) {
            // ODS is offered only for grid-area primitives with a displacement-like value type;
            // anything else gives a warning.
            if (!(dataUnit is PrimitiveGraphDataUnit primitiveDataUnit) ||
                !(primitiveDataUnit.SourcePrimitive is ReferenceGridArea) ||
                !IsValueTypeOdsApplicable(primitiveDataUnit.ValueType)) {
                MessageReporter.ReportWarning(PresenterStrings.displayOdsWarning, null);
                return;
            }
            IVibrographyOdsView odsView = null;
            try {
                odsView = _viewFactory.CreateWindow<IVibrographyOdsView>(MasterView.Id);
                MessageReporter.RunBlockingWithReporting(() => {
                    int sceneStorageId = GetSceneStorageIdFromPrimitiveName(primitiveDataUnit.SourcePrimitive.Name);
                    ISceneStorage sceneStorage = sceneStorageId >= 0 ? ProjectStorageOrNull.SceneStorages[sceneStorageId] : null;
                    if (sceneStorage == null) {
                        throw new InvalidOperationException(); // Mustn't be null.
                    }
                    int dataIndex = ProjectStorageOrNull.ReferenceFrameIndexOrNegative;
                    ReferenceGridArea[] referenceAreas = sceneStorage.CameraStorages.Select(item => item.ReferenceData.GetGridArea()).
                                                                      ToArray();
                    // Grid geometry is taken from the reference frame, whose computed data must be
                    // deformed tracked data or the cast throws.
                    DeformedGridArea frameGridArea = ((DeformedTrackedData) sceneStorage.ComputedData[dataIndex]).GetGridArea();
                    double?[] values = _allFftResults.Select(item => FftResults.IsNullOrEmpty(item) ?
                                                                         default(double?) : item.AmplitudeSequence[0]).
                                                      ToArray();
                    double?[] xValues = _allFftResults.Select(item => FftResults.IsNullOrEmpty(item) ?
                                                                          default(double?) : item.AmplitudeSequence[0]).
                                                       ToArray();
                    double?[] yValues = _allFftResults.Select(item => FftResults.IsNullOrEmpty(item) ?
                                                                          default(double?) : item.AmplitudeSequence[selectedDataIndex]).
                                                       ToArray();
                    double?[] phaseAngles = _allFftResults.Select(item => FftResults.IsNullOrEmpty(item) ?
                                                                               default(double?) : item.PhaseSequence[selectedDataIndex]).
                                                          ToArray();
                    // Waves are sampled at WaveResolution points for the chosen frequency.
                    double[][] waves = VibrographyComputer.ComputeWaves(xValues, yValues, phaseAngles, selectedFrequency, WaveResolution);
                    DoublePoint[][] referencePointLists = referenceAreas.Select(item => item.GridPoints).ToArray();
                    using (DisposableIList<CountedRef<CameraFrameData>> frameData =
                        ProjectStorageOrNull.FrameStorage.GetFrameData(dataIndex, sceneStorageId)) {
                        CameraFrameData[] unwarpedImages = frameData.Select(item => item.GetValueOrNull()).ToArray();
                        odsView.SetupDisplay(primitiveDataUnit.ValueType, selectedFrequency,
                                             frameGridArea.GridPoints, values, waves, frameGridArea.GroupedTriangles,
                                             referencePointLists, unwarpedImages);
                    }
                });
                odsView.ShowModal();
            } finally {
                if (odsView != null) {
                    odsView.Dispose();
                    odsView = null;
                }
            }
        }

        /// <summary>
        /// Modifies the display settings for vibrographic views.
        /// </summary>
        /// <returns>True if settings were changed in.</returns>
        public bool ModifySettings() {
            using (IVibrographySettingsView vibrographySettingsView = _viewFactory.CreateWindow<IVibrographySettingsView>(MasterView.Id)) {
                if (vibrographySettingsView.ShowModal() == EnhancedDialogResult.Ok) {
                    _presentationSettings.VibrographyParameters = vibrographySettingsView.ModalData;
                    SettingsLocator.Instance.CommitChangesInSettings<PresentationSettings>();
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Exports the current data to a CSV file.
        /// </summary>
        /// <param name="dataUnit">Data unit of the values.</param>
        /// <param name="filePath">Path to the file.</param>
        public void ExportData(GraphDataUnitBase dataUnit, string filePath) {
            MessageReporter.RunBlockingWithReporting(() => {
                try {
                    // Exports all grid points combined into one result, one CSV row per frequency.
                    FftResults combinedResults = new FftResults(_allFftResults, -1);
                    using (CsvStreamExporter exporter = new CsvStreamExporter(filePath, new CsvFormatter())) {
                        exporter.Export(FftResults.ExtractCsvHeaders(dataUnit.PhysicalUnit));
                        for (int i = 0; i < combinedResults.FrequencySequence.Length; i++) {
                            exporter.Export(combinedResults.ExtractCsvValuesAtIndex(i));
                        }
                    }
                    string description = PresenterBaseStrings.ResourceManager.GetString(nameof(PresenterBaseStrings.dataExportedInfo),
                                                                                        CultureInfo.InvariantCulture);
                    MessageReporter.ReportInfoSilent(PresenterBaseStrings.dataExportedInfo, description);
                } catch (Exception exc) {
                    string description = PresenterBaseStrings.ResourceManager.
                                                              GetString(nameof(PresenterBaseStrings.failedToExportError), CultureInfo.InvariantCulture);
                    MessageReporter.ReportError(PresenterBaseStrings.failedToExportError, description, exc);
                }
            }, PresenterBaseStrings.dataExportingInfo);
        }

        /// <summary>
        /// Exports the current data to a CSV file.
        /// </summary>
        /// <param name="dataUnit">Data unit of the values.</param>
        /// <param name="filePath">Path to the file.</param>
        public void ExportSubsetSweep(GraphDataUnitBase dataUnit, string filePath) {
            if (_fftSubsetResults == null) {
                string description = PresenterStrings.ResourceManager.GetString(nameof(PresenterStrings.subsetSweepNotComputed),
                                                                                CultureInfo.InvariantCulture);
                MessageReporter.ReportWarning(PresenterStrings.subsetSweepNotComputed, description);
                return;
            }
            MessageReporter.RunBlockingWithReporting(() => {
                try {
                    CsvFormatter formatter = new CsvFormatter();
                    // The decimal separator is switched for this export and restored afterwards,
                    // also when the export throws.
                    formatter.SetDecimalSeparator(DecimalSeparator.Specification);
                    formatter.ApplyDecimalSeparator();
                    try {
                        using (CsvStreamExporter exporter = new CsvStreamExporter(filePath, formatter)) {
                            exporter.Export(FftSubsetResults.ExtractCsvHeaders(dataUnit.PhysicalUnit));
                            for (int i = 0; i < _fftSubsetResults.SubsetResults.Count; i++) {
                                exporter.Export(_fftSubsetResults.ExtractCsvValues(i));
                            }
                        }
                    } finally {
                        formatter.RestoreDecimalSeparator();
                    }
                    string description = PresenterBaseStrings.ResourceManager.GetString(nameof(PresenterBaseStrings.dataExportedInfo),
                                                                                        CultureInfo.InvariantCulture);
                    MessageReporter.ReportInfoSilent(PresenterBaseStrings.dataExportedInfo, description);
                } catch (Exception exc) {
                    string description = PresenterBaseStrings.ResourceManager.
                                                              GetString(nameof(PresenterBaseStrings.failedToExportError), CultureInfo.InvariantCulture);
                    MessageReporter.ReportError(PresenterBaseStrings.failedToExportError, description, exc);
                }
            }, PresenterBaseStrings.dataExportingInfo);
        }
        #endregion

        #region Private helping methods

        /// <summary>
        /// Returns the scene storage ID for a given primitive specified by its name.
        /// </summary>
        private int GetSceneStorageIdFromPrimitiveName(string primitiveName) {
            for (int i = 0; i < ProjectStorageOrNull.SceneStorages.Count; i++) {
                // Looks up primitives only in the first camera storage of each scene; an unknown
                // name throws.
                if (ProjectStorageOrNull.SceneStorages[i].CameraStorages[0].ReferenceData.AllPrimitives.Any(item => item.Name == primitiveName)) {
                    return i;
                }
            }
            throw new InvalidOperationException("Primitive of the specified name was not found!");
        }

        /// <summary>
        /// Gets the subset of the created frame storage data between subsetStart (inclusive) and subsetEnd (exclusive).
        /// </summary>
        private GraphFrameData[] GetSubsetOfGraphData(int subsetStart, int subsetEnd) {
            GraphFrameData[] output = new GraphFrameData[subsetEnd - subsetStart];
            for (int i = 0; i < output.Length; i++) {
                output[i] = ProjectStorageOrNull.GetGraphData(subsetStart + i, ExternalDataBackstopType.None);
            }
            return output;
        }

        /// <summary>
        /// Gets the subset of the created scene storage data between subsetStart (inclusive) and subsetEnd (exclusive).
        /// </summary>
        private double?[][] GetSubsetOfFullfieldValuesMm(ISceneStorage sceneStorage, int subsetStart, int subsetEnd,
                                                         PrimitiveType primitiveType, GraphDataValueType valueType) {
            // Frames without computed data give an empty array, which the fullfield path drops.
            return sceneStorage.ComputedData.
                                Skip(subsetStart).
                                Take(subsetEnd - subsetStart).
                                Select(item => item != null ? item.ExtractSourceVibrographyData(primitiveType, valueType) : new double?[0]).
                                ToArray();
        }

        /// <summary>
        /// Returns true if the ODS can be displayed for given value type.
        /// </summary>
        private bool IsValueTypeOdsApplicable(GraphDataValueType type) {
            return type == GraphDataValueType.RealX ||
                   type == GraphDataValueType.RealY ||
                   type == GraphDataValueType.RealZ ||
                   type == GraphDataValueType.NormalX ||
                   type == GraphDataValueType.NormalY ||
                   type == GraphDataValueType.NormalZ ||
                   type == GraphDataValueType.InSensorX ||
                   type == GraphDataValueType.InSensorY ||
                   type == GraphDataValueType.InSensorZ ||
                   type == GraphDataValueType.WarpX ||
                   type == GraphDataValueType.WarpY ||
                   type == GraphDataValueType.WarpCenter;
        }
        #endregion
    }
}
