/*
 * Keeps the reference data of stitched cameras in step. When a primitive changes on the sender,
 * its position is converted from the sender's pixels to millimetres, then into each receiver's
 * pixels, so every camera shows it at the same physical place. ChangePrimitive dispatches by
 * primitive type to one helper per shape family, ChangeProperty copies editing state across, and
 * _disabledPrimitiveType carries an area type from the start of primitive entry to its end. Length
 * changes are not supported and throw.
 */
using System;
using System.Linq;

using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;

namespace EvraRen.Domain.Repository.ReferenceAggregation
{
    internal sealed class StitchingReferenceDataAggregator : ReferenceDataAggregatorBase
    {
        /// <summary>
        /// Set at construction; makes ChangeProperty take the first reference data out of grid
        /// entry whenever the sender is on GridArea.
        /// </summary>
        private readonly bool _startsWithThermalCamera;
        /// <summary>
        /// Area type held back from receivers while the sender enters a primitive; after a restore,
        /// Measurement marks that none is held.
        /// </summary>
        private PrimitiveType _disabledPrimitiveType;

        internal StitchingReferenceDataAggregator(ReferenceTrackedData[] referenceData, bool startsWithThermalCamera)
            : base(referenceData)
        {
            _startsWithThermalCamera = startsWithThermalCamera;
        }

        /// <summary>
        /// Every helper addresses the receiver's primitive by the same type and index as the
        /// sender's, so those indices must match across all reference data. Types not listed, such
        /// as PolygonArea or MaskArea, throw.
        /// </summary>
        protected override void ChangePrimitive(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, PrimitiveType primitiveType,
            int primitiveOrPolygonIndex, int endpointOrPointInGroupOrVertexIndex, DoublePoint[] positionsMm)
        {
            switch (primitiveType)
            {
                case PrimitiveType.PointProbe:
                case PrimitiveType.PaintProbeArea:
                case PrimitiveType.HRPointProbe:
                    ChangePointPrimitive(sender, receivers, primitiveType, primitiveOrPolygonIndex);
                    break;

                // For these types the last index picks an endpoint, a divider or the whole line.
                case PrimitiveType.LineProbe:
                case PrimitiveType.PolylineProbe:
                case PrimitiveType.ArcProbe:
                case PrimitiveType.EllipticArcProbe:
                case PrimitiveType.AngleGauge:
                case PrimitiveType.RadialGauge:
                case PrimitiveType.VirtualExtensometer:
                case PrimitiveType.HoleEntry:
                    ChangeLinePrimitive(sender, receivers, primitiveType, primitiveOrPolygonIndex, endpointOrPointInGroupOrVertexIndex, positionsMm);
                    break;

                // For a point group the last index is a point within the group, negative for the
                // whole group.
                case PrimitiveType.PointGroup:
                    ChangePointGroup(sender, receivers, primitiveOrPolygonIndex, endpointOrPointInGroupOrVertexIndex);
                    break;
                case PrimitiveType.StrainGauge:
                    ChangeStrainGauge(sender, receivers, primitiveOrPolygonIndex);
                    break;

                // For grid areas the last index is a vertex, negative for all vertices.
                case PrimitiveType.GridArea:
                    ChangeGridArea(sender, receivers, primitiveOrPolygonIndex, endpointOrPointInGroupOrVertexIndex);
                    break;
                case PrimitiveType.ThermalGridArea:
                    ChangeThermalGridArea(sender, receivers, primitiveOrPolygonIndex, endpointOrPointInGroupOrVertexIndex);
                    break;

                default:
                    throw new InvalidOperationException("ChangePrimitive - PrimitiveType");
            }
        }

        protected override void ChangePrimitiveLength(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, PrimitiveType primitiveType, int primitiveOrPolygonIndex,
            double lenghtMm)
        {
            throw new InvalidOperationException("StitchingReferenceDataAggregator does not implement the method ChangePrimitiveLength");
        }

        /// <summary>
        /// A point-like probe carries one position, which goes from sender pixels to millimetres
        /// and then to each receiver's pixels.
        /// </summary>
        private static void ChangePointPrimitive(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, PrimitiveType primitiveType, int primitiveIndex)
        {
            IPoint refPoint = (IPoint)sender.FindPrimitiveByTypeIndex(primitiveType, primitiveIndex);
            DoublePoint posMm = sender.PointConverter.ConvertPxToMm(refPoint.Position);
            foreach (ReferenceTrackedData receiver in receivers)
            {
                DoublePoint posPx = receiver.PointConverter.ConvertMmToPx(posMm);
                receiver.ChangeProbe(primitiveType, primitiveIndex, posPx);
            }
        }

        private static void ChangeLinePrimitive(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, PrimitiveType primitiveType, int primitiveIndex, int endpointIndex,
            DoublePoint[] positionsMm)
        {
            ILine refLine = (ILine)sender.FindPrimitiveByTypeIndex(primitiveType, primitiveIndex);
            IDividedLine divLine = refLine as IDividedLine;
            // Endpoint 0 moves the start, and the receiver keeps its own end point, so only the
            // edited end is synchronized.
            if (endpointIndex == 0)
            {
                DoublePoint posMm = sender.PointConverter.ConvertPxToMm(refLine.Line.StartPoint);
                foreach (ReferenceTrackedData receiver in receivers)
                {
                    DoublePoint posPx = receiver.PointConverter.ConvertMmToPx(posMm);
                    ILine line = (ILine)receiver.FindPrimitiveByTypeIndex(primitiveType, primitiveIndex);
                    receiver.ChangeProbe(primitiveType, primitiveIndex, posPx, line.Line.EndPoint, endpointIndex, positionsMm);
                }
            }
            else if (endpointIndex == 1)
            {
                // Endpoint 1 mirrors the case above and keeps the receiver's own start point.
                DoublePoint posMm = sender.PointConverter.ConvertPxToMm(refLine.Line.EndPoint);
                foreach (ReferenceTrackedData receiver in receivers)
                {
                    DoublePoint posPx = receiver.PointConverter.ConvertMmToPx(posMm);
                    ILine line = (ILine)receiver.FindPrimitiveByTypeIndex(primitiveType, primitiveIndex);
                    receiver.ChangeProbe(primitiveType, primitiveIndex, line.Line.StartPoint, posPx, endpointIndex, positionsMm);
                }
            }
            else if (divLine != null)
            {
                // Indices above 1 name dividers, so endpoint 3 moves divider 1; only that divider
                // moves, through the polyline modifier.
                if (endpointIndex > 1)
                {
                    int divider = endpointIndex - 2;
                    DoublePoint posMm = sender.PointConverter.ConvertPxToMm(divLine.Dividers[divider]);
                    foreach (ReferenceTrackedData receiver in receivers)
                    {
                        DoublePoint posPx = receiver.PointConverter.ConvertMmToPx(posMm);
                        receiver.PolylineProbeModifier.ChangeDivider(primitiveIndex, divider, posPx);
                    }
                }
                else
                {
                    // A negative index on a divided line moves it whole. The caller's positions
                    // are used when they cover start, end and every divider; otherwise the
                    // sender's points are converted. Either way the points are read as start, end,
                    // then dividers, matching the Skip(2) split below.
                    DoublePoint[] posesMm = (positionsMm != null && positionsMm.Length >= divLine.Dividers.Length + 2)
                        ? positionsMm
                        : sender.PointConverter.ConvertPxToMm(divLine.GetAllPoints());
                    foreach (ReferenceTrackedData receiver in receivers)
                    {
                        DoublePoint[] posesPx = receiver.PointConverter.ConvertMmToPx(posesMm);
                        receiver.LineProbeModifier.ChangeWithDividers(primitiveType, primitiveIndex, posesPx[0], posesPx[1], posesPx.Skip(2).ToArray());
                    }
                }
            }
            else
            {
                // A line without dividers takes this whole-line path for any index other than 0 or
                // 1, using the caller's positions when at least two are given, or else the
                // sender's start and end.
                DoublePoint[] posesMm = (positionsMm != null && positionsMm.Length >= 2)
                    ? positionsMm
                    : sender.PointConverter.ConvertPxToMm(new[] { refLine.Line.StartPoint, refLine.Line.EndPoint });
                foreach (ReferenceTrackedData receiver in receivers)
                {
                    DoublePoint[] posesPx = receiver.PointConverter.ConvertMmToPx(posesMm);
                    // The caller's positionsMm is passed on unchanged, null included, next to the
                    // converted pixel points.
                    receiver.ChangeProbe(primitiveType, primitiveIndex, posesPx[0], posesPx[1], endpointIndex, positionsMm);
                }
            }
        }

        private static void ChangePointGroup(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, int groupIndex, int pointIndex)
        {
            ReferencePointGroup group = (ReferencePointGroup)sender.FindPrimitiveByTypeIndex(PrimitiveType.PointGroup, groupIndex);
            // A negative point index moves the whole group to its Position; otherwise only that
            // point moves, through the point group modifier.
            DoublePoint posMm = sender.PointConverter.ConvertPxToMm(pointIndex < 0 ? group.Position : group.Points[pointIndex]);
            foreach (ReferenceTrackedData receiver in receivers)
            {
                DoublePoint posPx = receiver.PointConverter.ConvertMmToPx(posMm);
                if (pointIndex < 0)
                    receiver.ChangeProbe(PrimitiveType.PointGroup, groupIndex, posPx);
                else
                    receiver.PointGroupModifier.ChangePoint(groupIndex, pointIndex, posPx);
            }
        }

        private static void ChangeStrainGauge(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, int gaugeIndex)
        {
            ReferenceStrainGauge gauge = (ReferenceStrainGauge)sender.FindPrimitiveByTypeIndex(PrimitiveType.StrainGauge, gaugeIndex);
            // Only the quad's first corner is sent, and each receiver's strain-gauge modifier
            // takes that single point.
            DoublePoint posMm = sender.PointConverter.ConvertPxToMm(gauge.Quad.Point0);
            foreach (ReferenceTrackedData receiver in receivers)
            {
                DoublePoint posPx = receiver.PointConverter.ConvertMmToPx(posMm);
                receiver.StrainGaugeModifier.Change(gaugeIndex, posPx);
            }
        }

        private static void ChangeGridArea(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, int polygonIndex, int vertexIndex)
        {
            PolygonComponent grid = sender.PolygonalAreaModifier.GetOrNull(PrimitiveType.GridArea, polygonIndex);
            // A vertex index of 0 or more moves that one vertex and then refreshes the receiver's
            // grid; a negative index sends every vertex in one MoveVertices call.
            if (vertexIndex >= 0)
            {
                DoublePoint posMm = sender.PointConverter.ConvertPxToMm(grid.Vertices[vertexIndex]);
                foreach (ReferenceTrackedData receiver in receivers)
                {
                    DoublePoint posPx = receiver.PointConverter.ConvertMmToPx(posMm);
                    receiver.PolygonalAreaModifier.MoveVertex(PrimitiveType.GridArea, polygonIndex, vertexIndex, posPx);
                    receiver.PolygonalAreaModifier.RefreshGridIfAny(PrimitiveType.GridArea);
                }
            }
            else
            {
                DoublePoint[] posesMm = sender.PointConverter.ConvertPxToMm(grid.Vertices.ToArray());
                foreach (ReferenceTrackedData receiver in receivers)
                {
                    DoublePoint[] posesPx = receiver.PointConverter.ConvertMmToPx(posesMm);
                    receiver.PolygonalAreaModifier.MoveVertices(PrimitiveType.GridArea, polygonIndex, posesPx);
                }
            }
        }
        /// <summary>
        /// Works like ChangeGridArea, but on ThermalGridArea polygons.
        /// </summary>
        private static void ChangeThermalGridArea(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, int polygonIndex, int vertexIndex)
        {
            PolygonComponent grid = sender.PolygonalAreaModifier.GetOrNull(PrimitiveType.ThermalGridArea, polygonIndex);
            if (vertexIndex >= 0)
            {
                DoublePoint posMm = sender.PointConverter.ConvertPxToMm(grid.Vertices[vertexIndex]);
                foreach (ReferenceTrackedData receiver in receivers)
                {
                    DoublePoint posPx = receiver.PointConverter.ConvertMmToPx(posMm);
                    receiver.PolygonalAreaModifier.MoveVertex(PrimitiveType.ThermalGridArea, polygonIndex, vertexIndex, posPx);
                    receiver.PolygonalAreaModifier.RefreshGridIfAny(PrimitiveType.ThermalGridArea);
                }
            }
            else
            {
                DoublePoint[] posesMm = sender.PointConverter.ConvertPxToMm(grid.Vertices.ToArray());
                foreach (ReferenceTrackedData receiver in receivers)
                {
                    DoublePoint[] posesPx = receiver.PointConverter.ConvertMmToPx(posesMm);
                    receiver.PolygonalAreaModifier.MoveVertices(PrimitiveType.ThermalGridArea, polygonIndex, posesPx);
                }
            }
        }

        /// <summary>
        /// Copies the sender's editing state to the receivers for the named property. Names not
        /// listed change nothing in the switch, but the thermal check after it still runs.
        /// </summary>
        protected override void ChangeProperty(ReferenceTrackedData sender, ReferenceTrackedData[] receivers, ReferenceTrackedDataPropertyName name)
        {
            switch (name)
            {
                case ReferenceTrackedDataPropertyName.IsPairingActive:
                    receivers.ForEach(item => item.IsProbePairingActive = sender.IsProbePairingActive);
                    break;

                case ReferenceTrackedDataPropertyName.FirstProbeIndexToPair:
                    receivers.ForEach(item => item.FirstProbeIndexToPair = sender.FirstProbeIndexToPair);
                    break;

                case ReferenceTrackedDataPropertyName.ActivePrimitiveType:
                    receivers.ForEach(item => item.SetActivePrimitiveType(sender.ActivePrimitiveType, sender.IsHoleEntryActive));
                    break;

                case ReferenceTrackedDataPropertyName.EnteringPrimitive:
                    // When the sender starts entering an area type, receivers are switched to
                    // Measurement and the type is stored. The break skips copying
                    // EnteringPrimitive, so receivers do not enter the area.
                    if (sender.EnteringPrimitive)
                    {
                        if (sender.ActivePrimitiveType == PrimitiveType.PolygonArea
                            || sender.ActivePrimitiveType == PrimitiveType.GridArea
                            || sender.ActivePrimitiveType == PrimitiveType.ThermalArea
                            || sender.ActivePrimitiveType == PrimitiveType.MaskArea)
                        {
                            receivers.ForEach(item => item.SetActivePrimitiveType(PrimitiveType.Measurement, false));
                            _disabledPrimitiveType = sender.ActivePrimitiveType;
                            break;
                        }
                    }
                    else if (_disabledPrimitiveType != PrimitiveType.Measurement)
                    {
                        // When entry ends, a held area type is restored on the receivers and the
                        // marker is reset to Measurement, before EnteringPrimitive is copied.
                        receivers.ForEach(item => item.SetActivePrimitiveType(_disabledPrimitiveType, sender.IsHoleEntryActive));
                        _disabledPrimitiveType = PrimitiveType.Measurement;
                    }
                    // Reached when the sender starts entering a non-area type, or when entry ends.
                    receivers.ForEach(item => item.EnteringPrimitive = sender.EnteringPrimitive);
                    break;
            }

            // Prevents entering a grid as the first primitive on import of a thermo camera rectangle
            if (_startsWithThermalCamera && sender.ActivePrimitiveType == PrimitiveType.GridArea)
            {
                // ReferenceData comes from the base class; its first entry is switched to
                // Measurement whatever property changed.
                ReferenceData[0].SetActivePrimitiveType(PrimitiveType.Measurement, false);
            }
        }
    }
}
