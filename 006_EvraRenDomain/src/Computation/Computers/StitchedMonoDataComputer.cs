/*
 * Tracks points across several camera views, where views with a null temperature range are
 * correlated with image correlation and the others are thermal views that only sample
 * temperatures. Setup builds a point correlator, an optional grid correlator and chain-probe
 * trackers over the non-thermal views, then runs the same pipeline as each Compute call. Each pass
 * fills per-view image data, merges each point's views into one millimetre position by averaging,
 * and writes those positions back into thermal views where the point has no position there. Scene
 * data, post-correlation values, stresses and temperatures are then refreshed in that order. Every
 * per-view array and the frame lists passed in share the same view order as _tempRanges.
 */
using DigitalImageCorrelation.Calibrations;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation.Trackers;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Repository;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace EvraRen.Domain.Computation.Computers
{
    internal class StitchedMonoDataComputer : SceneDataComputer, ISceneDataComputer, IDisposable
    {
        /// <summary>
        /// Per-view tracked points, rebuilt from the matching reference entry at the start of every
        /// Compute and then filled by correlation, tracking and thermal reprojection.
        /// </summary>
        private readonly ImageTrackedData[] _computedImageData;
        private readonly CoordinateSystem2D[] _coordinateSystems;
        private readonly Size[] _frameResolutions;
        private readonly ReferenceTrackedData[] _referenceInfos;
        /// <summary>
        /// A null entry marks a view that is correlated; a non-null entry marks a thermal view and
        /// gives the range used to map its pixel data to temperature.
        /// </summary>
        private readonly IReadOnlyList<RangeD> _tempRanges;
        private readonly IThermalCalibration _thermalCalibration;
        private readonly SequenceCorrelator _correlator;
        private readonly SequenceCorrelator _gridCorrelator;
        private readonly TensileTracker[] _tensileTrackers;

        /// <summary>
        /// Temperatures from the first sampling with a thermal calibration present; later samplings
        /// are compared against them to get extensions.
        /// </summary>
        private double?[] _referenceTemperatures;

        public StitchedMonoDataComputer(ReferenceTrackedData[] refInfos,
                                        CoordinateSystem2D[] coordinateSystems,
                                        IReadOnlyList<CountedRef<CameraFrameData>> refFrames,
                                        IReadOnlyList<RangeD> tempRanges,
                                        IMeasuredData measuredData,
                                        IPointFilter pointFilter,
                                        IMeasurementCalibration measurementCalibration,
                                        IThermalCalibration thermalCalibration,
                                        DetachedSceneParameters? detachedParameters)
            : base(refInfos[0],
                   pointFilter,
                   measurementCalibration)
        {
            if (coordinateSystems == null)
                throw new ArgumentNullException("coordinateSystems");

            if (refFrames == null)
                throw new ArgumentNullException("refFrames");

            if (measuredData == null)
                throw new ArgumentNullException("measuredData");

            // These fields must be assigned before the Initialize calls below, which write into
            // _computedImageData and read _frameResolutions, _referenceInfos and _tempRanges.
            _computedImageData = refInfos.Select(item => new ImageTrackedData(item, DeformedPrimitiveCategory.EmptyImagePrimitive)).ToArray();
            _coordinateSystems = coordinateSystems;
            _frameResolutions = refFrames.Select(item => new Size(item.Value.Width, item.Value.Height)).ToArray();
            _referenceInfos = refInfos;
            _tempRanges = tempRanges ?? throw new ArgumentNullException("tempRanges");
            _thermalCalibration = thermalCalibration;

            //compyute initial DIC
            var pointMapper = InitializePointMapper();

            _correlator = InitializeCorrelator(refFrames, pointMapper, detachedParameters);
            _gridCorrelator = InitializeGridCorrelator(refFrames, pointMapper, detachedParameters);
            // The tracker template size comes from the detached parameters when they are given;
            // otherwise the trackers receive null.
            _tensileTrackers = InitializeTensileTrackers(refFrames, detachedParameters?.TemplateSizeInTime);

            var allPointsMm = GetPointsMmFromImageData();

            // At setup the points come from the initial correlation of the reference frames, so
            // thermal views receive positions before the first Compute.
            ReprojectThermalData(allPointsMm);

            ReinitializeSceneData(allPointsMm, measuredData.ComputationTimestampSeconds, true);
            InitializePostCorrelationComputer(measuredData, false, coordinateSystems[0]);
            UpdateComputedPostCorrelationData(_computedImageData);
            UpdateStressValues(measuredData);
            // With a thermal calibration present, this first sampling of the reference frames sets
            // _referenceTemperatures, so extensions are measured from the reference state.
            UpdateTemperatureData(refFrames.ToList());
        }

        private PointMapper InitializePointMapper()
        {
            // Only coordinate systems of non-thermal views are combined, matching the views the
            // correlators work on.
            return PointMapper.CombinePointMappers2D(_coordinateSystems.Where((item, id) => _tempRanges[id] == null).Select(item => item.PointMapper).ToArray());
        }

        private SequenceCorrelator InitializeCorrelator(IReadOnlyList<CountedRef<CameraFrameData>> refFrames, PointMapper pointMapper, DetachedSceneParameters? detachedParameters)
        {
            if (_correlator != null)
                throw new InvalidOperationException("Already initialized!");
            // One array of correlable pixel points per non-thermal view; every array is indexed by
            // the same point index.
            var pixelReferences = _referenceInfos.Where((item, id) => _tempRanges[id] == null).Select(item => item.GetCorrelablePoints(false, false)).ToArray();

            FilterOutOfFramePoints(pixelReferences, detachedParameters);

            var frames = refFrames.Where((item, id) => _tempRanges[id] == null).ToArray();
            var correlator = new SequenceCorrelator(pixelReferences, frames, pointMapper, detachedParameters);

            //update computed image points
            int corelationID = 0;
            // corelationID counts only non-thermal views because the correlator's output arrays
            // hold those views alone, while i walks every view.
            for (int i = 0; i < _computedImageData.Length; i++)
            {
                if (_tempRanges[i] != null)
                    continue;

                _computedImageData[i].UpdateCorrelablePoints(correlator.ComputedImagePoints[corelationID]);
                corelationID++;
            }

            return correlator;
        }

        private SequenceCorrelator InitializeGridCorrelator(IReadOnlyList<CountedRef<CameraFrameData>> refFrames, PointMapper pointMapper, DetachedSceneParameters? detachedParameters)
        {
            if (_gridCorrelator != null)
                throw new InvalidOperationException("Already initialized!");

            //when the data is converted to imagedata, the points are filtered, so the refInfo may no longer contain a Grid area and null will be returned
            var referenceGridAreas = _referenceInfos.Where((item, id) => _tempRanges[id] == null).Select(item => item.GetGridArea()).ToArray();

            if (referenceGridAreas.Any(item => item == null))
                return null;

            var pointsReferences = _referenceInfos.Where((item, id) => _tempRanges[id] == null).Select(item => item.GetCorrelablePoints(PrimitiveType.MarkerGridHorz, false)).ToArray();

            FilterOutOfFramePoints(pointsReferences, detachedParameters);

            DoublePoint[][][] referenceGridBoundariesPx = null;
            DoublePoint[][][] referenceGridExcludedZonesPx = null;

            // When clipping is enabled, the included and excluded polygons of each view's grid
            // area are passed as pixel vertex arrays so templates can be limited to the grid;
            // otherwise both stay null.
            if(SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters.ClipTemplateToBoundaries)
            {
                referenceGridBoundariesPx = referenceGridAreas.Select(gridArea => gridArea.IncludedPolygons.Select(item => item.Vertices.ToArray()).ToArray()).ToArray();
                referenceGridExcludedZonesPx = referenceGridAreas.Select(gridArea => gridArea.ExcludedPolygons.Select(item => item.Vertices.ToArray()).ToArray()).ToArray();
            }

            var frames = refFrames.Where((item, id) => _tempRanges[id] == null).ToArray();
            var correlator = new SequenceCorrelator(pointsReferences, frames, pointMapper, detachedParameters,
                referenceGridBoundariesPx, referenceGridExcludedZonesPx);

            //update computed image points
            int corelationID = 0;
            for (int i = 0; i < _computedImageData.Length; i++)
            {
                if (_tempRanges[i] != null)
                    continue;

                _computedImageData[i].UpdateCorrelablePoints(correlator.ComputedImagePoints[corelationID], PrimitiveType.MarkerGridHorz);
                corelationID++;
            }

            return correlator;
        }

        /// <summary>
        /// Leaves each point valid in at most one view: the first view, in view order, where the
        /// point is valid and its whole correlation template fits inside the frame; all later
        /// copies of that point are invalidated.
        /// </summary>
        private void FilterOutOfFramePoints(DoublePoint[][] pointsPx, DetachedSceneParameters? detachedParameters)
        {
            var compSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            // The template size from the detached parameters takes priority over the in-time
            // template size in the computation settings.
            var size = detachedParameters?.TemplateSizeInTime ?? compSettings.CorrelationParameters.InTimeCameraCorrelationTemplate;

            // pointsPx holds only the non-thermal views, while _tempRanges and _frameResolutions
            // index every view. j therefore counts only the filtered arrays, and frameIndex is
            // advanced past thermal views to find the matching resolution.
            for (int i = 0; i < pointsPx[0].Length; i++)
            {
                bool isInFrame = false;
                int frameIndex = 0;
                for (int j = 0; j < pointsPx.Length; j++)
                {
                    while (_tempRanges[frameIndex] != null)
                        frameIndex++;
                    var p = pointsPx[j][i];
                    var frameSize = _frameResolutions[frameIndex++];

                    // Invalid points are skipped and do not mark the point as placed, so the next
                    // view still gets a chance.
                    if (!p.IsValid)
                        continue;

                    // Example with a template 21 px wide on a 640 px wide frame: the point is kept
                    // only for 10.5 <= X < 629.5, and the same test applies vertically; once
                    // isInFrame is true every later view's copy is dropped.
                    if (isInFrame || p.X - (float)size.Width / 2 < 0 || p.X + (float)size.Width / 2 >= frameSize.Width ||
                                     p.Y - (float)size.Height / 2 < 0 || p.Y + (float)size.Height / 2 >= frameSize.Height)
                    {
                        pointsPx[j][i] = DoublePoint.Invalid;
                        continue;
                    }
                    isInFrame = true;
                }
            }
        }

        private TensileTracker[] InitializeTensileTrackers(IReadOnlyList<CountedRef<CameraFrameData>> refFrames, Size? customTemplateSize)
        {
            if (_tensileTrackers != null)
                throw new InvalidOperationException("Already initialized!");

            var nonThermalCoordinateSystems = _coordinateSystems.Where((item, id) => _tempRanges[id] == null).ToArray();
            var nonThermalRefFrames = refFrames.Where((item, id) => _tempRanges[id] == null).ToArray();
            // Chain probes come from the first non-thermal reference entry; one tracker is made
            // per probe and each tracker spans all non-thermal views.
            return _referenceInfos.Where((item, id) => _tempRanges[id] == null).First().GetChainProbes().Select(item => new TensileTracker(nonThermalCoordinateSystems, nonThermalRefFrames, item, customTemplateSize)).ToArray();
        }

        public SceneComputedData SceneComputedData
        {
            // A new SceneComputedData is created on each read from the current image data and
            // scene data.
            get { return new SceneComputedData(_computedImageData, ComputedSceneData); }
        }

        public void Compute(IList<CountedRef<CameraFrameData>> defFrames,
                              MeasuredData measuredData,
                              bool batchFinished)
        {
            if (defFrames == null)
                throw new ArgumentNullException("defFrames");

            // If any view has no frame, the scene data is invalidated and no correlation runs for
            // this call.
            if (defFrames.Any(item => item == null))
            {
                InvalidateSceneData();
                return;
            }
            // Image data is reset to the reference points first so results from the previous call
            // are not mixed into this one.
            ReinitializeImageData();
            // The filter uses view indices, so defFrames must list frames in the same view order
            // as _tempRanges.
            var filteredFrames = defFrames.Where((item, id) => _tempRanges[id] == null).ToArray();

            ComputeCorrelablePoints(filteredFrames);
            ComputeTensileTrackedPoints(filteredFrames);
            var allPointsMm = GetPointsMmFromImageData();

            ReprojectThermalData(allPointsMm);

            ReinitializeSceneData(allPointsMm, measuredData.ComputationTimestampSeconds, batchFinished);
            UpdateStandardDeviations();
            RecomputePostCorrelationData(measuredData);
            UpdateComputedPostCorrelationData(_computedImageData);
            UpdateStressValues(measuredData);
            // Temperatures use the unfiltered frames, since only thermal views are sampled.
            UpdateTemperatureData(defFrames);
        }

        private void ReinitializeImageData()
        {
            for (int i = 0; i < _computedImageData.Length; i++)
                _computedImageData[i] = new ImageTrackedData(_referenceInfos[i], DeformedPrimitiveCategory.EmptyImagePrimitive);
        }

        private void ComputeCorrelablePoints(IList<CountedRef<CameraFrameData>> defFrames)
        {
            _correlator.Correlate(defFrames);
            _gridCorrelator?.Correlate(defFrames);

            //update computed image points
            int corelationID = 0;
            for (int i = 0; i < _computedImageData.Length; i++)
            {
                if (_tempRanges[i] != null)
                    continue;

                // The main correlator's points are written first and the grid correlator's points
                // are then written under the grid primitive type for the same view.
                _computedImageData[i].UpdateCorrelablePoints(_correlator.ComputedImagePoints[corelationID]);
                if (_gridCorrelator != null)
                    _computedImageData[i].UpdateCorrelablePoints(_gridCorrelator.ComputedImagePoints[corelationID], PrimitiveType.MarkerGridHorz);
                corelationID++;
            }
        }

        private void ComputeTensileTrackedPoints(IList<CountedRef<CameraFrameData>> defFrames)
        {
            // Every tracker must have run before its ComputedImagePoints are read below.
            _tensileTrackers.ForEach(item => item.Compute(defFrames));

            int pointIndex = 0;
            for (int i = 0; i < _computedImageData.Length; i++)
            {
                if (_tempRanges[i] != null)
                    continue;
                // pointIndex counts the non-thermal views, so the trackers' ComputedImagePoints must
                // line up with this order.
                var viewIndex = pointIndex++;
                // The points of all trackers for this view are joined in tracker order into one
                // array.
                var tensileTrackedPoints = _tensileTrackers.SelectMany(item => item.ComputedImagePoints[viewIndex]).ToArray();

                _computedImageData[i].UpdateCorrelablePoints(tensileTrackedPoints, PrimitiveType.DetectedChainProbe);
            }
        }

        private void UpdateStandardDeviations()
        {
            ComputedSceneData.UpdateStandardDeviations(_correlator.StandardDeviations);
            if (_gridCorrelator != null)
                ComputedSceneData.UpdateStandardDeviations(_gridCorrelator.StandardDeviations, PrimitiveType.MarkerGridHorz);
        }

        private DoublePoint[] GetPointsMmFromImageData()
        {
            // GetAllPoints(false) is called on every view, so the resulting mm array keeps the
            // per-view point order that ReprojectThermalData relies on.
            return GetWorldPointsFromImagePoints(_computedImageData.Select(item => item.GetAllPoints(false)).ToArray(), _coordinateSystems, _frameResolutions);
        }

        /// <summary>
        /// Converts each view's pixel points to millimetres with that view's converter and merges
        /// them into one position per point index by averaging across views; all views must hold
        /// the same number of points.
        /// </summary>
        public static DoublePoint[] GetWorldPointsFromImagePoints(DoublePoint[][] imagePoints, IReadOnlyList<IPxToMmPointConverter> pointConverters, Size[] frameResolutions)
        {
            if (imagePoints == null)
                throw new ArgumentNullException("imagePoints");

            if (pointConverters == null)
                throw new ArgumentNullException("pointConverters");

            if (frameResolutions == null)
                throw new ArgumentNullException("frameResolutions");

            if (imagePoints.Length != pointConverters.Count)
                throw new ArgumentException("Lengths of imagePoints and pointConverters must match!");

            if (imagePoints.Length != frameResolutions.Length)
                throw new ArgumentException("Lengths of imagePoints and frameResolutions must match!");

            if (imagePoints.Any(item => item.Length != imagePoints[0].Length))
                throw new ArgumentException("Lengths of imagePoints must match!");

            int imagePointsLength = imagePoints.Length;
            int pointCountsPerImg = imagePoints[0].Length;

            // flags and mm points is in reverese order than in the input.
            // flags[0] contains all the flags for each imagePoints[i] in the first point
            bool[][] flags = new bool[pointCountsPerImg][];
            DoublePoint[][] resultMmPoints = new DoublePoint[pointCountsPerImg][];
            for (int i = 0; i < pointCountsPerImg; i++)
            {
                flags[i] = new bool[imagePointsLength];
                resultMmPoints[i] = new DoublePoint[imagePointsLength];
            }

            for (int i = 0; i < imagePointsLength; i++)
            {
                var curPointsPx = imagePoints[i];
                var converter = pointConverters[i];
                var curFrameResolution = frameResolutions[i];
                // A point counts for averaging only if it is valid and lies inside the frame of
                // its own view; the template size is not checked here.
                var filterByFrame = curPointsPx
                                    .Select(item => item.IsValid && item.X >= 0 && item.X < curFrameResolution.Width && item.Y >= 0 && item.Y < curFrameResolution.Height)
                                    .ToArray();

                var curPointsMm = converter.ConvertPxToMm(curPointsPx);

                for (int j = 0; j < pointCountsPerImg; j++)
                {
                    flags[j][i] = filterByFrame[j];
                    resultMmPoints[j][i] = curPointsMm[j];
                }
            }

            DoublePoint[] finalResult = new DoublePoint[pointCountsPerImg];
            for (int i = 0; i < pointCountsPerImg; i++)
            {
                var curFlagsSerie = flags[i];
                var curPointMmSerie = resultMmPoints[i];

                // Example: a point seen inside the frame in views 0 and 1 at (10, 5) mm and (10.2,
                // 5.1) mm averages to (10.1, 5.05) mm; if no view has it inside the frame, all
                // valid conversions are averaged instead.
                if (curFlagsSerie.Any(item => item == true))
                    finalResult[i] = curPointMmSerie.Where((pt, id) => curFlagsSerie[id]).Average();
                else
                    finalResult[i] = curPointMmSerie.Where(pt => pt.IsValid).Average();
            }

            return finalResult;
        }

        /// <summary>
        /// For thermal views only, each point without a valid position is placed by projecting the
        /// merged mm point with the same index into that view's pixels; points that are already
        /// valid keep their positions.
        /// </summary>
        private void ReprojectThermalData(DoublePoint[] allPointsMm)
        {
            for (int i = 0; i < _computedImageData.Length; i++)
            {
                if (_tempRanges[i] == null)
                    continue;

                var coordinateSystem = _coordinateSystems[i];
                var imgTrackedData = _computedImageData[i];

                var pointsToRedistribute = imgTrackedData.GetAllPoints(false);
                for (int j = 0; j < pointsToRedistribute.Length; j++)
                {
                    if (pointsToRedistribute[j].IsValid)
                        continue;
                    // allPointsMm and the thermal view's points share point indices because both
                    // come from GetAllPoints(false) over the same reference layout.
                    pointsToRedistribute[j] = coordinateSystem.ConvertMmToPx(allPointsMm[j]);
                }

                imgTrackedData.UpdateAllPoints(pointsToRedistribute);
            }
        }

        private void UpdateTemperatureData(IList<CountedRef<CameraFrameData>> frames)
        {
            // The loop returns after the first view that has a temperature range, so only that
            // view's frame is sampled.
            for (int i = 0; i < frames.Count; i++)
            {
                var tempRange = _tempRanges[i];
                if (tempRange == null)
                    continue;

                var frame = frames[i].Value;

                //map data to temperature
                var temperatures = _computedImageData[i].GetAllTemperatureMappedPoints()
                    .Select(pos => !pos.IsValid ? (double?)null : frame.MapDataToTemperature((int)pos.X, (int)pos.Y, tempRange)).ToArray();
                ComputedSceneData.UpdateTemperatures(temperatures);

                // Without a thermal calibration, only temperatures are updated and no extensions
                // are computed.
                if (_thermalCalibration == null)
                    return;

                //compute extensions using thermal expansion
                if (_referenceTemperatures == null)
                    _referenceTemperatures = temperatures;
                var extensions = temperatures.Select((item, id) =>
                {
                    if (item == null || _referenceTemperatures[id] == null)
                        return (double?)null;
                    // Example: a reference of 25 and a current value of 35 passes a change of 10
                    // to the calibration, which returns the extension in percent; a null on either
                    // side gives null.
                    return _thermalCalibration.MapTemperatureChangeToExtensionPercent(item.Value - _referenceTemperatures[id].Value);
                }).ToArray();

                ComputedSceneData.UpdateExtensions(extensions);
                return;
            }
        }

        /// <summary>
        /// Cancellation is forwarded to the correlator, the grid correlator when present, and each
        /// tensile tracker.
        /// </summary>
        public void CancelAsync()
        {
            _correlator.CancelAsync();
            _gridCorrelator?.CancelAsync();
            _tensileTrackers.ForEach(item => item.CancelAsync());
        }

        /// <summary>
        /// Disposes the same set of objects that CancelAsync forwards to, skipping the grid
        /// correlator when it was not created.
        /// </summary>
        public void Dispose()
        {
            _correlator.Dispose();
            _gridCorrelator?.Dispose();
            _tensileTrackers.ForEach(item => item.Dispose());
        }
    }
}
