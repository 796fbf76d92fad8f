/*
 * Keeps the primitives drawn in the reference data of several cameras in step with each other.
 * When a primitive is edited in one view, ChangePrimitive works out which camera's data owns it
 * and takes the next camera in the array, wrapping around, as the destination. A type-specific
 * helper then re-correlates the edited points there through CorrelatePoints, which picks an
 * estimate for each point and hands the points to the shared StereoCorrelator; new positions go to
 * the destination and new estimates back to the source primitive. Length changes and chain-probe
 * dividers instead go through the PointMapper set by SetStereoCameraCalibration: endpoints are
 * reconstructed from all views, resized and projected back into each camera. Frames are supplied
 * through SetFrames, and while no calibration is set the mapper-based operations return early or
 * clear dividers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;

using EvraRen.Domain.Computation.Computers;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Settings;
using Sobriety.Geometry;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.Cameras;

using DigitalImageCorrelation;
using DigitalImageCorrelation.Calibrations;

using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Repository.ReferenceAggregation
{
    public sealed class StereoReferenceDataAggregator : ReferenceDataAggregatorBase
    {
        /// <summary>
        /// Sized with one slot per reference data entry, so the camera indexes used throughout are
        /// indexes into ReferenceData; it is disposed together with this aggregator.
        /// </summary>
        private readonly StereoCorrelator _pointCorrelator;
        /// <summary>
        /// When false, ChangeProperty leaves the last reference data entry out of property
        /// mirroring unless the sender's active primitive type is CastingOverlap.
        /// </summary>
        private readonly bool _isFullCircle;

        /// <summary>
        /// Null until a calibration is set, and set back to null by a null calibration; GetPointMm,
        /// SetIFixableLineProbeLength and RepositionChainProbeDividers all check it first.
        /// </summary>
        private PointMapper _pointMapper;
        /// <summary>
        /// Holds the sender's active primitive type while the sender is entering a primitive, so it
        /// can be restored on the receivers when entry ends; None means there is nothing to
        /// restore.
        /// </summary>
        private PrimitiveType _disabledPrimitiveType;


        public StereoReferenceDataAggregator(ReferenceTrackedData[] referenceData, Size? customTemplateSize, bool isFullCircle) : base(referenceData)
        {
            _pointCorrelator = new StereoCorrelator(referenceData.Length, customTemplateSize);
            _isFullCircle = isFullCircle;
        }

        public void SetFrames(IReadOnlyList<CountedRef<CameraFrameData>> frames)
        {
            // The frame at list position i goes to camera slot i of the correlator, matching the
            // ReferenceData order used for source and destination indexes.
            for (int i = 0; i < frames.Count; i++)
            {
                _pointCorrelator.SetFrame(i, frames[i]);
            }
        }

        public void SetStereoCameraCalibration(CalibrationInfo calibration)
        {
            // The mapper is replaced before the initialization check, so a new or removed
            // calibration takes effect even when the first entry is not initialized.
            _pointMapper = calibration == null ? null : PointMapper.Create3D(calibration.Cameras, 0);

            // Only the first entry is checked, and the chain probe count below is also read from
            // it alone.
            if (!ReferenceData[0].IsInitialized) {
                return;
            }

            int chainProbeCount = ReferenceData[0].GetChainProbes().Length;
            if (chainProbeCount > 0)
            {
                // Each chain probe is repositioned inside a sync-in-progress bracket, and one
                // StereoCalibration change is raised after the bracket closes.
                SetDataSyncInProgress(true);
                for (int i = 0; i < chainProbeCount; i++)
                {
                    // With a null calibration the mapper is null, so this resets the dividers of
                    // every chain probe instead of placing them.
                    this.RepositionChainProbeDividers(i, null);
                }
                SetDataSyncInProgress(false);

                // PrimitiveType.None and the -1 indexes are passed because the change covers all
                // chain probes at once.
                RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.StereoCalibration, PrimitiveType.None, -1, -1, null));
            }
        }

        public void UpdateCorrelationParameters(Size? customTemplateSize)
        {
            // Only the correlator receives the new template size; positions already correlated are
            // left as they are.
            _pointCorrelator.UpdateParameters(customTemplateSize);
        }


        /// <summary>
        /// The owner of the primitive is the entry holding the real, non-decorator copy. Its index,
        /// not the sender's, is passed on as the source camera index, and the entry after it is
        /// rewritten. If the sender is not the owner, the edit was made in the other view and the
        /// helpers build the estimate from the two current positions instead.
        /// </summary>
        protected override void ChangePrimitive(
            ReferenceTrackedData sender, ReferenceTrackedData[] receivers, PrimitiveType primitiveType, int primitiveOrPolygonIndex, int endpointOrPointInGroupOrVertexIndex, DoublePoint[] positionsMm)
        {
            // This is the camera in which the change was made; it is only compared with
            // destinationIndex below.
            int sourceIndex = ReferenceData.IndexOfFirst(item => item == sender);
            // the polygons have different polygon indexes, the comparison needs to draw on actual fields
            ReferenceTrackedData actualSender = null;
            if (primitiveType != PrimitiveType.GridArea && primitiveType != PrimitiveType.ThermalGridArea)
            {
                // all other primitives, no change needed over earlier stereo logic
                actualSender = ReferenceData.First(item => !item.FindPrimitiveByTypeIndex(primitiveType, primitiveOrPolygonIndex).IsDecorator);
            }
            else if (primitiveType == PrimitiveType.GridArea)
            {
                // Grid areas are matched through GridDataIndex: the owner is the first entry whose
                // own grid area uses the same grid data as the polygon at primitiveOrPolygonIndex
                // in that entry. First throws if no entry matches.
                actualSender = ReferenceData.First(item =>
                    item.GetGridArea().GridDataIndex == item.PolygonalAreaModifier.GetOrNull(PrimitiveType.GridArea, primitiveOrPolygonIndex).GridDataIndex);
            }
            else if(primitiveType == PrimitiveType.ThermalGridArea)
            {
                // Same matching rule as for grid areas, using the thermal grid area of each entry.
                actualSender = ReferenceData.First(item =>
                            item.GetThermalGridArea().GridDataIndex == item.PolygonalAreaModifier.GetOrNull(PrimitiveType.ThermalGridArea, primitiveOrPolygonIndex).GridDataIndex);
            }

            int destinationIndex = ReferenceData.IndexOfFirst(item => item == actualSender);
            // The destination wraps around: with two cameras, owner 0 gives destination 1 and
            // owner 1 gives destination 0.
            ReferenceTrackedData destination = ReferenceData[(destinationIndex + 1) % ReferenceData.Length];

            // True when the edit happened outside the owner's view; with two cameras that view is
            // the destination itself.
            bool manipulatedInDestinationCamera = sourceIndex != destinationIndex;

            // Every helper receives destinationIndex, the owner's index, as its source camera
            // index.
            switch (primitiveType)
            {
                case PrimitiveType.PointProbe:
                case PrimitiveType.RectifiedPointProbe:
                    {
                        ChangePointPrimitive(
                            actualSender, destination, primitiveType, primitiveOrPolygonIndex, destinationIndex, manipulatedInDestinationCamera);
                    }
                    break;
                case PrimitiveType.FixablePointProbe:
                case PrimitiveType.ChainProbe:
                case PrimitiveType.MovingProbe:
                case PrimitiveType.AreaConstraintLine:
                case PrimitiveType.ThermalMovingProbe:
                case PrimitiveType.ThermalChainProbe:
                case PrimitiveType.ThermalFixableProbe:
                case PrimitiveType.ThermalAreaConstraintLine:
                    {
                        ChangeLinePrimitive(
                            actualSender, destination, primitiveType, primitiveOrPolygonIndex, endpointOrPointInGroupOrVertexIndex, destinationIndex, manipulatedInDestinationCamera);
                    }
                    break;
                case PrimitiveType.PointGroup:
                    {
                        ChangePointGroup(
                            actualSender, destination, primitiveOrPolygonIndex, endpointOrPointInGroupOrVertexIndex, destinationIndex, manipulatedInDestinationCamera);
                    }
                    break;
                case PrimitiveType.Polygon:
                case PrimitiveType.GridArea:
                case PrimitiveType.ThermalGridArea:
                    {
                        ChangePolygonalArea(
                            actualSender, destination, primitiveType, primitiveOrPolygonIndex, endpointOrPointInGroupOrVertexIndex, destinationIndex, manipulatedInDestinationCamera);
                    }
                    break;
                default:
                    // Any other primitive type aborts the change with an exception.
                    throw new InvalidOperationException("ChangePrimitive - PrimitiveType");
            }
        }

        /// <summary>
        /// Only the three fixable line types can have their length set; SetIFixableLineProbeLength
        /// works on all cameras at once, so sender and receivers are not consulted.
        /// </summary>
        protected override void ChangePrimitiveLength(
            ReferenceTrackedData sender, ReferenceTrackedData[] receivers, PrimitiveType primitiveType, int primitiveOrPolygonIndex, double lenghtMm)
        {
            switch (primitiveType)
            {
                case PrimitiveType.FixablePointProbe:
                case PrimitiveType.ChainProbe:
                case PrimitiveType.MovingProbe:
                    {
                        SetIFixableLineProbeLength(primitiveType, primitiveOrPolygonIndex, lenghtMm);
                    }
                    break;
                default:
                    throw new InvalidOperationException("ChangePrimitiveLength - PrimitiveType");
            }
        }

        /// <summary>
        /// Moves the destination copy of a point probe to where the correlator finds the source
        /// point, reading and then replacing the estimate in slot 0 of the source primitive.
        /// </summary>
        private void ChangePointPrimitive(
            ReferenceTrackedData source, ReferenceTrackedData destination,
            PrimitiveType primitiveType, int primitiveIndex, int sourceIndex, bool manipulatedInDestinationCamera)
        {
            IPoint sourcePrimitive = (IPoint) source.FindPrimitiveByTypeIndex(primitiveType, primitiveIndex);
            IPoint destinationPrimitive = (IPoint) destination.FindPrimitiveByTypeIndex(primitiveType, primitiveIndex);

            DoublePoint sourcePoint = sourcePrimitive.Position;
            DoublePoint destinationPoint = destinationPrimitive.Position;

            IEstimated sourceEstimatedPointPrimitive = (IEstimated) sourcePrimitive;
            var estimate = sourceEstimatedPointPrimitive.Estimates[0];

            // Passing no destination index makes CorrelatePoints use the camera after sourceIndex,
            // which is this destination.
            DoublePoint newDestinationPoint = CorrelatePoint(sourcePoint, destinationPoint, estimate, sourceIndex, null, manipulatedInDestinationCamera, null, null, out var newEstimate);

            destination.ChangeProbe(primitiveType, primitiveIndex, newDestinationPoint);

            // The new estimate is stored on the source primitive, so the next correlation from
            // that owner starts from it.
            sourceEstimatedPointPrimitive.SetEstimate(0, newEstimate);
        }

        /// <summary>
        /// Points and estimates share one layout: slot 0 is the start, slot 1 the end, and slots 2
        /// onward the dividers of a polyline probe. A non-negative endpointIndex correlates only
        /// that slot; a negative value correlates all slots together.
        /// </summary>
        private void ChangeLinePrimitive(
            ReferenceTrackedData source, ReferenceTrackedData destination,
            PrimitiveType primitiveType, int primitiveIndex, int endpointIndex, int sourceIndex, bool manipulatedInDestinationCamera)
        {
            ILine sourcePrimitive = (ILine) source.FindPrimitiveByTypeIndex(primitiveType, primitiveIndex);
            DoublePoint[] sourcePoints = new[] { sourcePrimitive.Line.StartPoint, sourcePrimitive.Line.EndPoint };
            ReferencePolylineProbe sourcePolyline = sourcePrimitive as ReferencePolylineProbe;
            if (sourcePolyline != null)
            {
                // For polyline probes the dividers follow the two endpoints, so divider k
                // corresponds to estimate slot 2 + k.
                sourcePoints = sourcePoints.Concat(sourcePolyline.Dividers).ToArray();
            }

            ILine destinationPrimitive = (ILine) destination.FindPrimitiveByTypeIndex(primitiveType, primitiveIndex);
            DoublePoint[] destinationPoints = new[] { destinationPrimitive.Line.StartPoint, destinationPrimitive.Line.EndPoint };
            if (destinationPrimitive is ReferencePolylineProbe destinationPolyline)
            {
                destinationPoints = destinationPoints.Concat(destinationPolyline.Dividers).ToArray();
            }

            IEstimated estimatedLinePrimitive = (IEstimated) sourcePrimitive;
            // Estimates come from the source primitive only; in the all-points branch their count
            // must equal the number of source points or CorrelatePoints throws.
            PerspectiveTransformMatrix?[] estimates = estimatedLinePrimitive.Estimates.ToArray();

            // Endpoints and dividers must be correlated differently, as their estimates are unrelated and they can't be shifted like the endpoints can.
            if (endpointIndex >= 0)
            {
                // Correlate a single endpoint - only relevant on the line group probe manipulation (incl. moving probe)
                destinationPoints[endpointIndex] = CorrelatePoint(sourcePoints[endpointIndex], destinationPoints[endpointIndex], estimates[endpointIndex], sourceIndex, null, manipulatedInDestinationCamera, null, null, out var newEstimate);
                // Only the edited endpoint's estimate is replaced; the other endpoint keeps its
                // stored estimate.
                estimatedLinePrimitive.SetEstimate(endpointIndex, newEstimate);

                // Dividers must also be repositioned if a polyline probe endpoint is manipulated in the source camera
                if (!manipulatedInDestinationCamera && sourcePolyline != null && !sourcePolyline.FreeEdit)
                {
                    // Dividers are correlated with an all-null estimate array, so CorrelatePoints
                    // takes each one from the closest source point that has a usable estimate;
                    // they are always treated as edited in the source camera.
                    ReferencePolylineProbe destinationChainProbe = (ReferencePolylineProbe) destinationPrimitive;
                    DoublePoint[] newDividers = CorrelatePoints(sourcePolyline.Dividers, destinationChainProbe.Dividers, new PerspectiveTransformMatrix?[sourcePolyline.Dividers.Length], sourceIndex, null, false, true, null, null, out var newDividerEstimates);
                    for (int i = 0; i < destinationPoints.Length; i++)
                    {
                        // Afterwards destinationPoints holds the two endpoints, including the
                        // newly correlated one, followed by the new dividers; each pass of the
                        // loop produces the same array.
                        destinationPoints = destinationPoints.Take(2).Concat(newDividers).ToArray();
                    }

                    for (int i = 0; i < newDividerEstimates.Length; i++)
                    {
                        // Divider estimates are written from slot 2 on, after the two endpoint
                        // slots.
                        estimatedLinePrimitive.SetEstimate(2 + i, newDividerEstimates[i]);
                    }
                }
            }
            else
            {
                // The Destination points are mostly overwritten, as they need to be updated
                destinationPoints = CorrelatePoints(sourcePoints, destinationPoints, estimates, sourceIndex, null, manipulatedInDestinationCamera, true, null, null, out var newEstimates);

                for (int i = 0; i < newEstimates.Length; i++)
                {
                    estimatedLinePrimitive.SetEstimate(i, newEstimates[i]);
                }
            }

            // Polyline probes are written back with their dividers; other lines only get start and
            // end, with -1 and null for the remaining ChangeProbe arguments.
            if (sourcePolyline != null)
            {
                destination.LineProbeModifier.ChangeWithDividers(primitiveType, primitiveIndex, destinationPoints[0], destinationPoints[1], destinationPoints.Skip(2).ToArray());
            }
            else
            {
                destination.ChangeProbe(primitiveType, primitiveIndex, destinationPoints[0], destinationPoints[1], -1, null);
            }

            // Chain probe requires a different correlation logic
            if (primitiveType == PrimitiveType.ChainProbe)
            {
                // For chain probes the dividers just written are then recomputed from the
                // reconstructed 3D line in every camera, or reset when no calibration is set.
                this.RepositionChainProbeDividers(primitiveIndex, null);
            }
        }

        /// <summary>
        /// A non-negative pointIndex limits the work to that one point and its estimate; a negative
        /// value correlates the whole group, taking source points, destination points and estimates
        /// at full length, which must match in count.
        /// </summary>
        private void ChangePointGroup(
            ReferenceTrackedData source, ReferenceTrackedData destination,
            int pointGroupIndex, int pointIndex, int sourceIndex, bool manipulatedInDestinationCamera)
        {
            IPointGroup sourcePrimitive = (IPointGroup) source.FindPrimitiveByTypeIndex(PrimitiveType.PointGroup, pointGroupIndex);
            DoublePoint[] sourcePoints = pointIndex >= 0
                ? new[] { sourcePrimitive.Points[pointIndex] }
                : sourcePrimitive.Points.ToArray();

            IPointGroup destinationPrimitive = (IPointGroup) destination.FindPrimitiveByTypeIndex(PrimitiveType.PointGroup, pointGroupIndex);
            DoublePoint[] destinationPoints = pointIndex >= 0
                ? new[] { destinationPrimitive.Points[pointIndex] }
                : destinationPrimitive.Points.ToArray();

            IEstimated estimatedPointGroup = (IEstimated) sourcePrimitive;
            // In case pointIndex is invalid, we work with all estimated points. Otherwise, only the one being edited.
            PerspectiveTransformMatrix?[] estimates = pointIndex >= 0
                ? new[] { estimatedPointGroup.Estimates[pointIndex] }
                : estimatedPointGroup.Estimates.ToArray();

            destinationPoints = CorrelatePoints(sourcePoints, destinationPoints, estimates, sourceIndex, null, manipulatedInDestinationCamera, true, null, null,
                out var newEstimates);

            if (pointIndex >= 0)
            {
                // Single point is re-positioned
                destination.PointGroupModifier.ChangePoint(pointGroupIndex, pointIndex, destinationPoints.Single());
            }
            else
            {
                for (int i = 0; i < destinationPoints.Length; i++)
                {
                    // Points are written back by index, in the order of the source group.
                    destination.PointGroupModifier.ChangePoint(pointGroupIndex, i, destinationPoints[i]);
                }
            }

            if (pointIndex >= 0)
            {
                // Single estimate is re-computed
                estimatedPointGroup.SetEstimate(pointIndex, newEstimates.Single());
            }
            else
            {
                // All estimates are re-computed
                for (int i = 0; i < newEstimates.Length; i++)
                {
                    // Estimates are replaced slot by slot in the same order as the points.
                    estimatedPointGroup.SetEstimate(i, newEstimates[i]);
                }
            }
        }

        /// <summary>
        /// Correlates one vertex, or all vertices for a negative vertexIndex, of a polygon, grid
        /// area or thermal grid area. The result lands in the destination, the same vertices in
        /// every other entry are reset, and the new estimates go to the source polygon, which owns
        /// them.
        /// </summary>
        private void ChangePolygonalArea(
            ReferenceTrackedData source, ReferenceTrackedData destination,
            PrimitiveType primitiveType, int polygonIndex, int vertexIndex, int sourceIndex, bool manipulatedInDestinationCamera)
        {
            var sourceCurrentPolygon = source.PolygonalAreaModifier.GetOrNull(primitiveType, polygonIndex);
            var destinationCurrentPolygon = destination.PolygonalAreaModifier.GetOrNull(primitiveType, polygonIndex);

            DoublePoint[][] includedTemplateBoundaries = null;
            DoublePoint[][] excludedTemplateBoundaries = null;

            // Index -1 asks for the aggregate of all polygons of this type; if the result is not
            // an IAggregatedPolygons, no clipping boundaries are used.
            var aggregatedPolygons = source.FindPrimitiveByTypeIndex(primitiveType, -1) as IAggregatedPolygons;
            var settings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            // Clipping is used only for a polygon with more than two vertices, when aggregated
            // polygons exist and the computation settings request templates clipped to boundaries;
            // otherwise both boundary arrays stay null.
            if (sourceCurrentPolygon.Vertices.Count > 2
              && aggregatedPolygons != null
              && settings.FullFieldMeasurementParameters.ClipTemplateToBoundaries)
            {
                // The included and excluded polygons are copied as vertex arrays and passed to the
                // correlator along with every point.
                includedTemplateBoundaries = aggregatedPolygons.IncludedPolygons.Select(item => item.Vertices.ToArray()).ToArray();
                excludedTemplateBoundaries = aggregatedPolygons.ExcludedPolygons.Select(item => item.Vertices.ToArray()).ToArray();
            }

            if (vertexIndex >= 0)
            {
                // Single vertex changed
                DoublePoint sourceVertex = sourceCurrentPolygon.Vertices[vertexIndex];
                DoublePoint destinationVertex = destinationCurrentPolygon.Vertices[vertexIndex];

                var newDestinationVertex = CorrelatePoint(sourceVertex, destinationVertex, sourceCurrentPolygon.Estimates[vertexIndex], sourceIndex, null,
                  manipulatedInDestinationCamera, includedTemplateBoundaries, excludedTemplateBoundaries, out var newEstimate);

                destination.PolygonalAreaModifier.MoveVertex(primitiveType, polygonIndex, vertexIndex, newDestinationVertex);
                // Move the same vertex of all polygon areas in the other repos to the none coordinates
                ReferenceData.Where(item => item != source && item != destination)
                  .ForEach(item => item.PolygonalAreaModifier.MoveVertex(primitiveType, polygonIndex, vertexIndex, DoublePoint.Invalid));
                // The vertex estimate is stored on the source polygon, not the destination.
                sourceCurrentPolygon.SetEstimate(vertexIndex, newEstimate);
            }
            else
            {
                var newVertexLocations = CorrelatePoints(
                    sourceCurrentPolygon.Vertices.ToArray(), destinationCurrentPolygon.Vertices.ToArray(),
                  sourceCurrentPolygon.Estimates.ToArray(), sourceIndex, null, manipulatedInDestinationCamera, true, includedTemplateBoundaries, excludedTemplateBoundaries, out var newEstimates);

                // MoveVertices receives the whole correlated vertex array in vertex order.
                destination.PolygonalAreaModifier.MoveVertices(primitiveType, polygonIndex, newVertexLocations);
                // Move the same vertices of all polygon areas in the other repos to the none coordinates
                ReferenceData.Where(item => item != source && item != destination)
                  .ForEach(item => item.PolygonalAreaModifier.MoveVertices(primitiveType, polygonIndex, new DoublePoint[newVertexLocations.Length]));
                for (int i = 0; i < newEstimates.Length; i++)
                {
                    sourceCurrentPolygon.SetEstimate(i, newEstimates[i]);
                }
            }
        }

        /// <summary>
        /// Mirrors editing-state properties of the sender onto receivers; property names not listed
        /// below are ignored.
        /// </summary>
        protected override void ChangeProperty(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, ReferenceTrackedDataPropertyName name)
        {
            // Example: ReferenceData is [A, B, C], sender A and receivers [B, C]; with full-circle
            // off and a type other than CastingOverlap only B is updated.
            IEnumerable<ReferenceTrackedData> receiversTemp = (_isFullCircle || sender.ActivePrimitiveType == PrimitiveType.CastingOverlap) ? receivers
              : receivers.Where(item => item != ReferenceData.Last());

            switch (name)
            {
                case ReferenceTrackedDataPropertyName.ProbePairingActive:
                    receiversTemp.ForEach(item => item.IsProbePairingActive = sender.IsProbePairingActive);
                    break;
                case ReferenceTrackedDataPropertyName.FirstProbeIndexToPair:
                    receiversTemp.ForEach(item => item.FirstProbeIndexToPair = sender.FirstProbeIndexToPair);
                    break;
                case ReferenceTrackedDataPropertyName.ActivePrimitiveType:
                    // The hole-entry flag travels with the active type.
                    receiversTemp.ForEach(item => item.SetActivePrimitiveType(sender.ActivePrimitiveType, sender.IsHoleEntryActive));
                    break;
                case ReferenceTrackedDataPropertyName.EnteringPrimitive:
                    if (sender.EnteringPrimitive)
                    {
                        // Receivers are switched to None with hole entry off while the sender
                        // enters a primitive.
                        receiversTemp.ForEach(item => item.SetActivePrimitiveType(PrimitiveType.None, isHoleEntryActive: false));
                        // The sender's type is stored rather than each receiver's, so on restore
                        // every receiver gets the sender's type.
                        _disabledPrimitiveType = sender.ActivePrimitiveType;
                    }
                    else if (_disabledPrimitiveType != PrimitiveType.None)
                    {
                        receiversTemp.ForEach(item => item.SetActivePrimitiveType(_disabledPrimitiveType, sender.IsHoleEntryActive));
                        _disabledPrimitiveType = PrimitiveType.None;
                    }
                    break;
            }
        }

        /// <summary>
        /// Re-correlates the other camera's coordinates based on the source camera coordinates and the reference geometry.
        /// </summary>
        private DoublePoint CorrelatePoint(
            DoublePoint sourcePoint, DoublePoint destinationPoint, PerspectiveTransformMatrix? estimate,
            int sourceIndex, int? destinationIndexOrNull, bool manipulatedInDestinationCamera, DoublePoint[][] includedTemplateBoundaries, DoublePoint[][] excludedTemplateBoundaries,
          out PerspectiveTransformMatrix? newEstimate)
        {
            // The single point, destination point and estimate are wrapped into one-element arrays
            // with the closest-estimate fallback always on, and Single unwraps the one result.
            PerspectiveTransformMatrix?[] newEstimates;
            DoublePoint[] newPoints = CorrelatePoints(new[] { sourcePoint }, new[] { destinationPoint },
                new[] { estimate }, sourceIndex, destinationIndexOrNull, manipulatedInDestinationCamera, true, includedTemplateBoundaries,
                excludedTemplateBoundaries, out newEstimates);

            newEstimate = newEstimates.Single();
            return newPoints.Single();
        }

        /// <summary>
        /// Re-correlates the other camera's coordinates based on the source camera coordinates and the reference geometry.
        /// </summary>
        private DoublePoint[] CorrelatePoints(IReadOnlyList<DoublePoint> sourcePoints, IReadOnlyList<DoublePoint> destinationPoints,
            IReadOnlyList<PerspectiveTransformMatrix?> estimates,
            int sourceIndex, int? destinationIndexOrNull, bool manipulatedInDestinationCamera, bool useClosestValidEstimates,
            DoublePoint[][] includedTemplateBoundaries, DoublePoint[][] excludedTemplateBoundaries,
            out PerspectiveTransformMatrix?[] newEstimates)
        {
            // All three input lists must have the same length. Each point first gets an estimate,
            // then all points go to the correlator in one call, which returns the new positions
            // and the estimates handed back to the caller. Destination positions are only read to
            // build estimates, never returned as they are.
            if (sourcePoints == null) throw new ArgumentNullException("sourcePoints");
            if (destinationPoints == null) throw new ArgumentNullException("destinationPoints");
            if (estimates == null) throw new ArgumentNullException("estimates");
            if (sourcePoints.Count != destinationPoints.Count) throw new ArgumentException("Array lengths do not match!", "destinationPoints");
            if (sourcePoints.Count != estimates.Count) throw new ArgumentException("Array lengths do not match!", "estimates");

            ReferenceTrackedData source = ReferenceData[sourceIndex];
            // A null destination index means the camera after sourceIndex, wrapping around; with
            // two cameras, source 1 gives destination 0.
            ReferenceTrackedData destination = ReferenceData[destinationIndexOrNull ?? (sourceIndex + 1) % ReferenceData.Length];

            // Working on a copy leaves the caller's estimates list untouched while slots are
            // filled in.
            newEstimates = estimates.ToArray();

            // These are expensively created, so only create them if the fallback mechanism is used
            DoublePoint[] sourceCorrelationPositions = null;
            DoublePoint[] destinationCorrelationPositions = null;
            PerspectiveTransformMatrix?[] sourceCorrelationEstimates = null;

            for (int i = 0; i < newEstimates.Length; i++)
            {
                // Manipulated in the destination camera, so build the estimate from the two point locations.
                if (manipulatedInDestinationCamera)
                {
                    // An edit in the destination view replaces any stored estimate with a
                    // translation built from the source point and the current destination point.
                    newEstimates[i] = PerspectiveTransformMatrix.CreateTranslation(sourcePoints[i], destinationPoints[i]);
                }
                else if (!estimates[i].HasValue && useClosestValidEstimates)
                {
                    // no estimate exists (moved probes but not edits),
                    // so we have to use all our methods to find an alignment
                    // first, fetch an estimate of the probes
                    sourceCorrelationPositions = sourceCorrelationPositions ?? source.GetCorrelablePoints(true, true);
                    destinationCorrelationPositions = destinationCorrelationPositions ?? destination.GetCorrelablePoints(true, false);

                    sourceCorrelationEstimates = sourceCorrelationEstimates ?? source.GetCorrelationEstimates(true);

                    // Source correlable points are paired by position with the source correlation
                    // estimates; a pair qualifies only if its estimate is set and the
                    // destination's correlable point at the same index is valid.
                    var pointsWithEstimation =
                        sourceCorrelationPositions
                        .Zip(sourceCorrelationEstimates, (pos, est) => new { Position = pos, Estimate = est })
                        .Where((item, id) => item.Estimate != null && destinationCorrelationPositions[id].IsValid)
                        .ToArray();
                    if (pointsWithEstimation.Length > 0)
                    {
                        // The estimate of the nearest qualifying point is used: for a source point
                        // at (10, 10) with qualifying points at (12, 10) and (40, 40), the
                        // estimate from (12, 10) is taken. If none qualifies, the slot stays null.
                        var closestPoint = pointsWithEstimation.MinBy(item => sourcePoints[i].DistanceTo(item.Position));
                        newEstimates[i] = closestPoint.Estimate;
                    }
                }
            }

            // The out argument replaces newEstimates with what the correlator returns, so callers
            // receive those estimates rather than the pre-filled ones.
            DoublePoint[] newPoints = _pointCorrelator.Correlate(sourceIndex, destinationIndexOrNull ?? (sourceIndex + 1) % ReferenceData.Length, sourcePoints, newEstimates,
              includedTemplateBoundaries, excludedTemplateBoundaries, out newEstimates);
            return newPoints;
        }

        /// <summary>
        /// Use this method, when one stereo is changed, and not by moving a point / primitive.
        /// </summary>
        /// <param name="chainProbeIndex">Chain probe to be aligned. If it's valid it will be prepared to have the correct number of dividers.</param>
        /// <param name="lengthMM">The length to use.</param>
        public void SetChainProbeTotalLength(int chainProbeIndex, double lengthMM)
        {
            // Passing a length makes the divider recomputation also set the divider count from it
            // and resize the line in 3D.
            RepositionChainProbeDividers(chainProbeIndex, lengthMM);
        }

        /// <summary>
        /// Endpoints are reconstructed from all cameras, the 3D line is resized when its length
        /// differs from lengthMM, and the new endpoints are projected into each camera. Nothing
        /// happens without a calibration or when fewer than two cameras have a valid line with
        /// distinct endpoints.
        /// </summary>
        public void SetIFixableLineProbeLength(PrimitiveType type, int lineProbeIndex, double lengthMM)
        {
            // The cast requires the primitive of this type in every entry to implement
            // IFixableLine.
            IFixableLine[] referenceLines = ReferenceData.Select(item => (IFixableLine) item.FindPrimitiveByTypeIndex(type, lineProbeIndex)).ToArray();
            int validLinesCount = referenceLines.Count(item => item.Line.IsValid && item.Line.StartPoint != item.Line.EndPoint);
            if (_pointMapper == null || validLinesCount < 2)
            {
                return;
            }

            // When the first camera's line is a polyline probe, only the first entry is changed
            // below.
            var chainProbeReference = referenceLines[0] as ReferencePolylineProbe;

            DoublePoint[] originalStartPoints = referenceLines.Select(item => item.Line.StartPoint).ToArray();
            DoublePoint[] originalEndPoints = referenceLines.Select(item => item.Line.EndPoint).ToArray();

            // Start and end are each reconstructed from the pixel points of all cameras together.
            DoublePoint source = this.GetPointMm(originalStartPoints);
            DoublePoint end = this.GetPointMm(originalEndPoints);

            DoubleLine originalDoubleLine = new DoubleLine(source, end);

            // do resize
            if (originalDoubleLine.Length != lengthMM)
            {
                // The comparison is exact, so any difference triggers a resize and re-projection;
                // with an equal length the original pixel endpoints are written back unchanged.
                // The IsStartPointFixed and IsEndPointFixed flags of the first camera's line are
                // passed to Resize.
                DoubleLine newDoubleLine = originalDoubleLine.Resize(lengthMM, new DoublePoint(), referenceLines[0].IsStartPointFixed, referenceLines[0].IsEndPointFixed);
                source = newDoubleLine.StartPoint;
                end = newDoubleLine.EndPoint;

                for (uint i = 0; i < referenceLines.Length; i++)
                {
                    // The resized endpoints are projected into each camera i, overwriting the
                    // pixel endpoints of every camera, including cameras whose line was invalid.
                    originalStartPoints[i] = new DoublePoint(_pointMapper.ProjectPoint(source.ToPoint3(), (int)i));
                    originalEndPoints[i] = new DoublePoint(_pointMapper.ProjectPoint(end.ToPoint3(), (int)i));
                }
            }

            if (chainProbeReference != null)
            {
                ReferenceData[0].ChangeProbe(type, lineProbeIndex, originalStartPoints[0], originalEndPoints[0], -1, null);
            }
            else
            {
                for (int i = 0; i < ReferenceData.Length; i++)
                {
                    // Every entry gets its own projected endpoints plus the shared reconstructed
                    // start and end.
                    ReferenceData[i].ChangeProbe(type, lineProbeIndex, originalStartPoints[i], originalEndPoints[i], -1, new[] { source, end });
                }
            }
        }

        /// <summary>
        /// Recomputes chain-probe dividers in all cameras from the line reconstructed in 3D.
        /// Without a calibration, or with fewer than two valid lines, all dividers are reset.
        /// Otherwise the divider count follows from the length, divider positions are laid out in
        /// 3D around the line's midpoint, projected into each camera and written with the
        /// endpoints, which are resized when a length is given.
        /// </summary>
        private void RepositionChainProbeDividers(int chainProbeIndex, double? setLineLengthMM)
        {
            ReferenceChainProbe[] referenceProbes = ReferenceData.Select(item => (ReferenceChainProbe) item.FindPrimitiveByTypeIndex(PrimitiveType.ChainProbe, chainProbeIndex)).ToArray();
            int validProbesCount = referenceProbes.Count(item => item.Line.IsValid && item.Line.StartPoint != item.Line.EndPoint);
            if (_pointMapper == null || validProbesCount < 2)
            {
                // The reset array has the first probe's divider count, and that same array is
                // given to every probe.
                var emptyDividers = new DoublePoint[referenceProbes[0].Dividers.Length];
                foreach (var referenceProbe in referenceProbes)
                {
                    referenceProbe.SetAllDividers(emptyDividers);
                }
                return;
            }

            DoublePoint[] originalSources = referenceProbes.Select(item => item.Line.StartPoint).ToArray();
            DoublePoint[] originalEnds = referenceProbes.Select(item => item.Line.EndPoint).ToArray();

            DoublePoint source = this.GetPointMm(originalSources);
            DoublePoint end = this.GetPointMm(originalEnds);

            DoubleLine originalDoubleLine = new DoubleLine(source, end);
            // Dividers are generated around the midpoint of the reconstructed line along its unit
            // direction; both are taken before any resize below.
            DoublePoint newGroupSourceMm = (originalDoubleLine.StartPoint + originalDoubleLine.EndPoint) / 2;
            DoublePoint originalDir = originalDoubleLine.Vector;
            DoublePoint dir = originalDir.GetNormalized();

            double lineLengthMm = setLineLengthMM ?? originalDoubleLine.Length;

            if (chainProbeIndex >= 0)
            {
                // Example: a length of 25 with gauge length 10 and 2 segments gives 2.5, then 5.0,
                // then 6 dividers; a length of 5 gives 0.5, raised to 1, then 2, then 3. Without a
                // set length the probe's last known line length is used, not the length measured
                // here.
                double wantedSegmentCount = (setLineLengthMM ?? referenceProbes[0].LastKnownLineLengthMm) / referenceProbes[0].OriginalGaugeLength;
                wantedSegmentCount = (wantedSegmentCount < 1.0d ? 1 : wantedSegmentCount) * referenceProbes[0].Segments.Length;
                int actualSegmentCount = (int) wantedSegmentCount + 1;

                // Only the first probe's divider count is set; its Dividers.Length is read below
                // to size the divided line.
                referenceProbes[0].SetDividerCount(actualSegmentCount);
            }

            double coveredLineLength = 0;
            referenceProbes.ForEach(chainProbe =>
            {
                // Each probe adjusts to the line length; the second argument is true only when no
                // entry is entering a primitive, and coveredLineLength ends up holding the last
                // probe's value.
                coveredLineLength = chainProbe.AdjustParameters((double) lineLengthMm, !ReferenceData.Any(item => item.EnteringPrimitive));
            });

            // do resize if we have received the wanted length
            if (setLineLengthMM.HasValue)
            {
                // The exact resize used by SetIFixableLineProbeLength, with the first probe's
                // IsStartPointFixed and IsEndPointFixed flags.
                DoubleLine newDoubleLine = originalDoubleLine.Resize((double) setLineLengthMM, new DoublePoint(), referenceProbes[0].IsStartPointFixed, referenceProbes[0].IsEndPointFixed);
                source = newDoubleLine.StartPoint;
                end = newDoubleLine.EndPoint;

                for (uint i = 0; i < referenceProbes.Length; i++)
                {
                    originalSources[i] = new DoublePoint(_pointMapper.ProjectPoint(source.ToPoint3(), (int)i));
                    originalEnds[i] = new DoublePoint(_pointMapper.ProjectPoint(end.ToPoint3(), (int)i));
                }
            }

            // Divider spacing is OriginalGaugeLength divided by GaugeSpan, and the count passed is
            // two less than the first probe's divider count.
            DividedLine dividedLine = DividedLine.Create(newGroupSourceMm.ToPoint3(), dir.ToPoint3(),
              referenceProbes[0].OriginalGaugeLength / referenceProbes[0].GaugeSpan, (uint) (referenceProbes[0].Dividers.Length - 2));
            DoublePoint[] dividersMm = dividedLine.GeneratePoints().Select(item => new DoublePoint(item)).ToArray();

            // Each camera gets its own divider array; entries for cameras with an invalid line
            // keep default points.
            DoublePoint[][] originalDividers = referenceProbes.Select(item => new DoublePoint[dividersMm.Length]).ToArray();
            for (int i = 0; i < dividersMm.Length; i++)
            {
                Point3<double> destinationDividerPointMm = dividersMm[i].ToPoint3();

                for (uint j = 0; j < referenceProbes.Length; j++)
                {
                    if (referenceProbes[j].Line.IsValid)
                    {
                        originalDividers[j][i] = new DoublePoint(_pointMapper.ProjectPoint(destinationDividerPointMm, (int)j));
                    }
                }
            }

            for (int i = 0; i < ReferenceData.Length; i++)
            {
                // Every entry is written with its projected endpoints, original or resized, and
                // its projected dividers.
                ReferenceData[i].LineProbeModifier.ChangeWithDividers(PrimitiveType.ChainProbe, chainProbeIndex, originalSources[i], originalEnds[i], originalDividers[i]);
            }
        }

        /// <summary>
        /// Reconstructs one point from its pixel positions in each camera, where the array index is
        /// the camera index in ReferenceData order; returns DoublePoint.Invalid when no calibration
        /// is set.
        /// </summary>
        DoublePoint GetPointMm(params DoublePoint[] pointsPx)
        {
            if (_pointMapper == null) return DoublePoint.Invalid;
            Point2<float>?[] points = pointsPx.Select(item => item.ToNullablePoint2F()).ToArray();
            return new DoublePoint(_pointMapper.ReconstructPoint(points));
        }

        public override void Dispose()
        {
            // The base is disposed first, then the correlator this class created.
            base.Dispose();
            _pointCorrelator.Dispose();
        }
    }
}
