/*
 * Converts one tracked reference primitive, found by its type and per-type index, into primitives
 * of another kind: a rigid plane probe, single point probes, or a line, chain or polyline probe,
 * or a neck gauge. Each public method follows the same path. It marks the reference data as inside
 * a complex operation, looks up the source, and throws on an unsupported type or invalid geometry.
 * It then builds the replacement through ReferencePrimitiveBase.Create, adds it and removes the
 * source. The finally block always clears the complex-operation flag, even when a conversion
 * throws. The pixel-to-millimetre converter is used only to derive a chain probe's gauge length.
 */
using System;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    /// <summary>
    /// Every conversion works on primitives held by ReferenceData from the base class, addressed by
    /// PrimitiveType plus the index within that type.
    /// </summary>
    public class ConversionModifier : ReferenceDataModifierBase
    {
        /// <summary>
        /// May be null; ConvertToChainProbe then leaves OriginalGaugeLength as Create set it.
        /// </summary>
        private readonly IPxToMmPointConverter _pointConverter;

        internal ConversionModifier(IReferenceTrackedData referenceData, IPxToMmPointConverter pointConverter)
            : base(referenceData)
        {
            _pointConverter = pointConverter;
        }

        /// <summary>
        /// Replaces a point probe with a rigid plane probe at the same position.
        /// </summary>
        public void ConvertToRigidProbe(PrimitiveType type, int primitiveIndex)
        {
            // Set before the lookup so the flag covers the add and remove below; the finally
            // resets it on every exit path.
            ReferenceData.SetComplexOperationInProgress(true);
            try
            {

            var toBeConverted = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            if (type == PrimitiveType.PointProbe)
            {
                var point = ((ReferencePointProbe) toBeConverted).Position;
                // Validation runs before anything is added, so a throw leaves the source primitive
                // in place.
                if (!point.IsValid)
                {
                    throw new InvalidOperationException("Cannot convert invalid points!");
                }

                // The rigid probe is added before the point probe is removed, both inside the same
                // complex operation.
                var added = ReferencePrimitiveBase.Create(PrimitiveType.RigidPlaneProbe, point);
                ReferenceData.AddPrimitive(added);
                ReferenceData.RemovePrimitive(type, primitiveIndex);
            }
            else
            {
                // Only point probes can become rigid plane probes; any other type throws without
                // changing the data.
                throw new InvalidOperationException("ConvertToRigidProbe - PrimitiveType");
            }
            }
            finally
            {
                ReferenceData.SetComplexOperationInProgress(false);
            }
        }

        /// <summary>
        /// Replaces a rigid plane probe or a point group with a single point probe at the source's
        /// Position.
        /// </summary>
        public void ConvertToPointProbe(PrimitiveType type, int primitiveIndex)
        {
            ReferenceData.SetComplexOperationInProgress(true);
            try
            {

            var toBeConverted = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            if (type == PrimitiveType.RigidPlaneProbe || type == PrimitiveType.PointGroup)
            {
                // Both accepted types are read through IPoint; only the position is passed to
                // Create, and no estimates are copied.
                var point = ((IPoint)toBeConverted).Position;
                if (!point.IsValid)
                {
                    throw new InvalidOperationException("Cannot convert invalid points!");
                }

                var added = ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, point);
                ReferenceData.AddPrimitive(added);
            }
            else
            {
                throw new InvalidOperationException("ConvertToPointProbe - PrimitiveType");
            }

            // Reached only after the add, since every other path through the try has already
            // thrown.
            ReferenceData.RemovePrimitive(type, primitiveIndex);
            }
            finally
            {
                ReferenceData.SetComplexOperationInProgress(false);
            }
        }

        /// <summary>
        /// Splits a multi-point primitive into one point probe per point, then removes the source.
        /// Within each source type, points are added in a fixed order. The first AddPrimitive that
        /// returns false stops further additions for that source. The source is still removed
        /// afterwards.
        /// </summary>
        public void ConvertToPointProbes(PrimitiveType type, int primitiveIndex)
        {
            ReferenceData.SetComplexOperationInProgress(true);
            try
            {

            var toBeConverted = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            switch (type)
            {
                case PrimitiveType.LineProbe:
                case PrimitiveType.ChainProbe:
                case PrimitiveType.PolylineProbe:
                case PrimitiveType.TorsionProbe:
                    // All four line-like types are read through ILine; the optional interfaces
                    // IEstimated, IDividedLine and ISingleWidthLine decide which extra points and
                    // estimates come along.
                    var toLine = (ILine) toBeConverted;
                    var estimated = toLine as IEstimated;
                    if (!toLine.Line.IsValid)
                    {
                        throw new InvalidOperationException("Cannot convert invalid points!");
                    }

                    // Estimate layout on the source: index 0 belongs to the start point, 1 to the
                    // end point, and 2 + i to divider i.
                    var added = (ReferencePointProbe) ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, toLine.Line.StartPoint);
                    if (estimated != null && estimated.Estimates.Count > 0)
                    {
                        added.SetEstimate(0, estimated.Estimates[0]);
                    }

                    if (ReferenceData.AddPrimitive(added))
                    {
                        var dividedLine = toLine as IDividedLine;
                        if (dividedLine != null)
                        {
                            // Example: three dividers give the order start, d0, d1, d2, end,
                            // taking estimates 0, 2, 3, 4 and 1.
                            for (int i = 0; i < dividedLine.Dividers.Length; i++)
                            {
                                var divider = dividedLine.Dividers[i];
                                // Invalid dividers are skipped but still use up their estimate
                                // slot, because the estimate index follows i rather than the count
                                // of added points.
                                if (divider.IsValid)
                                {
                                    var addedDivider = (ReferencePointProbe) ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, divider);
                                    if (estimated != null && 2 + i < estimated.Estimates.Count)
                                    {
                                        addedDivider.SetEstimate(0, estimated.Estimates[2 + i]);
                                    }

                                    // A rejected divider ends the divider loop only; the end point
                                    // is still attempted afterwards.
                                    if (!ReferenceData.AddPrimitive(addedDivider))
                                    {
                                        break;
                                    }
                                }
                            }
                        }

                        var addedEnd = (ReferencePointProbe) ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, toLine.Line.EndPoint);
                        if (estimated != null && estimated.Estimates.Count > 1)
                        {
                            addedEnd.SetEstimate(0, estimated.Estimates[1]);
                        }

                        // Width line endpoints are tried only after the end point was accepted and
                        // only if the width line is valid; they get no estimates.
                        if (ReferenceData.AddPrimitive(addedEnd))
                        {
                            var singleWidth = toLine as ISingleWidthLine;
                            if (singleWidth != null)
                            {
                                if (singleWidth.WidthLine.IsValid && ReferenceData.AddPrimitive(
                                        ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, singleWidth.WidthLine.StartPoint)))
                                {
                                    // The width end point follows only when the width start point
                                    // was accepted.
                                    ReferenceData.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, singleWidth.WidthLine.EndPoint));
                                }
                            }
                        }
                    }

                    break;
                case PrimitiveType.PointGroup:
                    var fromGroup = (ReferencePointGroup) toBeConverted;
                    // A single invalid point rejects the whole group before anything is added.
                    if (fromGroup.Points.Any(item => !item.IsValid))
                    {
                        throw new InvalidOperationException("Cannot convert invalid points!");
                    }

                    for (int i = 0; i < fromGroup.Points.Count; i++)
                    {
                        var point = fromGroup.Points[i];
                        var addedFromGroup = (ReferencePointProbe) ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, point);
                        // Estimates pair with points by index; points beyond the end of the
                        // estimate list get none.
                        if (fromGroup.Estimates.Count > i)
                        {
                            addedFromGroup.SetEstimate(0, fromGroup.Estimates[i]);
                        }

                        if (!ReferenceData.AddPrimitive(addedFromGroup))
                        {
                            break;
                        }
                    }

                    break;
                case PrimitiveType.StrainGauge:
                    var fromGauge = (ReferenceStrainGauge) toBeConverted;
                    if (!fromGauge.Quad.IsValid)
                    {
                        throw new InvalidOperationException("Cannot convert invalid points!");
                    }

                    // The && chain short-circuits, so the corners go in the order Point0, PointX,
                    // PointY, PointXy and stop at the first rejected add; no estimates are copied.
                    if (ReferenceData.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, fromGauge.Quad.Point0)) &&
                        ReferenceData.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, fromGauge.Quad.PointX)) &&
                        ReferenceData.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, fromGauge.Quad.PointY)))
                    {
                        ReferenceData.AddPrimitive(ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, fromGauge.Quad.PointXy));
                    }

                    break;
                case PrimitiveType.GridArea:
                    var fromGrid = (ReferenceGridArea) toBeConverted;
                    // As with the group, any invalid grid point aborts the conversion before any
                    // probe is added.
                    if (fromGrid.GridPoints.Any(item => !item.IsValid))
                    {
                        throw new InvalidOperationException("Cannot convert invalid points!");
                    }

                    for (int i = 0; i < fromGrid.GridPoints.Length; i++)
                    {
                        var point = fromGrid.GridPoints[i];
                        var addedFromGrid = (ReferencePointProbe) ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, point);
                        // Grid point i takes estimate i only when the estimate array is long
                        // enough.
                        if (i < fromGrid.GridPointEstimates.Length)
                        {
                            addedFromGrid.SetEstimate(0, fromGrid.GridPointEstimates[i]);
                        }

                        if (!ReferenceData.AddPrimitive(addedFromGrid))
                        {
                            break;
                        }
                    }

                    break;
                case PrimitiveType.ThermalGridArea:
                    // Handled like GridArea, reading the thermal grid's points and estimates.
                    var fromThermalGrid = (ReferenceThermalGridArea) toBeConverted;
                    if (fromThermalGrid.GridPoints.Any(item => !item.IsValid))
                    {
                        throw new InvalidOperationException("Cannot convert invalid points!");
                    }

                    for (int i = 0; i < fromThermalGrid.GridPoints.Length; i++)
                    {
                        var point = fromThermalGrid.GridPoints[i];
                        var addedFromGrid = (ReferencePointProbe) ReferencePrimitiveBase.Create(PrimitiveType.PointProbe, point);
                        if (i < fromThermalGrid.GridPointEstimates.Length)
                        {
                            addedFromGrid.SetEstimate(0, fromThermalGrid.GridPointEstimates[i]);
                        }

                        if (!ReferenceData.AddPrimitive(addedFromGrid))
                        {
                            break;
                        }
                    }

                    break;
                default:
                    throw new InvalidOperationException("ConvertToPointProbes - PrimitiveType");
            }

            // Runs for every supported type, however many new point probes were accepted.
            ReferenceData.RemovePrimitive(type, primitiveIndex);
            }
            finally
            {
                ReferenceData.SetComplexOperationInProgress(false);
            }
        }

        /// <summary>
        /// Replaces a chain, polyline, torsion probe or neck gauge with a plain line probe spanning
        /// the source's start and end points.
        /// </summary>
        public void ConvertToLineProbe(PrimitiveType type, int primitiveIndex)
        {
            ReferenceData.SetComplexOperationInProgress(true);
            try
            {

            var toBeConverted = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            if (type == PrimitiveType.ChainProbe || type == PrimitiveType.PolylineProbe || type == PrimitiveType.TorsionProbe || type == PrimitiveType.NeckGauge ||
                type == PrimitiveType.TorsionProbe)
            {
                var toLine = (ILine) toBeConverted;
                if (!toLine.Line.IsValid)
                {
                    throw new InvalidOperationException("Cannot convert invalid points!");
                }

                // Only the start and end points are passed to Create; divider and width data of
                // the source are not copied here.
                var added = (ReferenceLineProbe) ReferencePrimitiveBase.Create(PrimitiveType.LineProbe, toLine.Line.StartPoint, toLine.Line.EndPoint);
                // Fixed-end flags carry over only when the source implements IFixableLine.
                var fixableLine = toLine as IFixableLine;
                if (fixableLine != null)
                {
                    added.IsStartPointFixed = fixableLine.IsStartPointFixed;
                    added.IsEndPointFixed = fixableLine.IsEndPointFixed;
                }

                var estimated = toLine as IEstimated;
                // Estimates are copied only when both the start and end estimates exist; with just
                // one, neither is copied.
                if (estimated != null && estimated.Estimates.Count > 1)
                {
                    added.SetEstimate(0, estimated.Estimates[0]);
                    added.SetEstimate(1, estimated.Estimates[1]);
                }

                ReferenceData.AddPrimitive(added);
                ReferenceData.RemovePrimitive(type, primitiveIndex);
            }
            else
            {
                throw new InvalidOperationException("ConvertToLineProbe - PrimitiveType");
            }
            }
            finally
            {
                ReferenceData.SetComplexOperationInProgress(false);
            }
        }

        /// <summary>
        /// Replaces a line, polyline or torsion probe with a chain probe over the same endpoints,
        /// keeping the divider count.
        /// </summary>
        public void ConvertToChainProbe(PrimitiveType type, int primitiveIndex)
        {
            ReferenceData.SetComplexOperationInProgress(true);
            try
            {

            var toBeConverted = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            if (type == PrimitiveType.LineProbe || type == PrimitiveType.PolylineProbe || type == PrimitiveType.TorsionProbe)
            {
                var toLine = (ILine) toBeConverted;
                if (!toLine.Line.IsValid)
                {
                    throw new InvalidOperationException("Cannot convert invalid points!");
                }

                var added = (ReferenceChainProbe) ReferencePrimitiveBase.Create(PrimitiveType.ChainProbe, toLine.Line.StartPoint, toLine.Line.EndPoint);
                var toDividedLine = toLine as IDividedLine;
                if (toDividedLine != null)
                {
                    // Only the count is passed on, not the source's divider positions.
                    added.SetDividerCount(toDividedLine.Dividers.Length);
                }

                // Gauge length needs millimetres, so it is set only when a converter was supplied.
                if (_pointConverter != null)
                {
                    var mmLine = new DoubleLine(_pointConverter.ConvertPxToMm(toLine.Line.StartPoint), _pointConverter.ConvertPxToMm(toLine.Line.EndPoint));
                    // The line is split into Dividers.Length + 1 equal segments, using the new
                    // probe's dividers after SetDividerCount. For example, a 100 mm line with 3
                    // dividers gives 25 mm.
                    added.OriginalGaugeLength = mmLine.Length / (added.Dividers.Length + 1);
                }

                ReferenceData.AddPrimitive(added);
                ReferenceData.RemovePrimitive(type, primitiveIndex);
            }
            else
            {
                throw new InvalidOperationException("ConvertToChainProbe - PrimitiveType");
            }
            }
            finally
            {
                ReferenceData.SetComplexOperationInProgress(false);
            }
        }

        /// <summary>
        /// Replaces a line, chain or torsion probe with a polyline probe, carrying over the
        /// endpoints, fixed flags, dividers and the start and end estimates.
        /// </summary>
        public void ConvertToPolylineProbe(PrimitiveType type, int primitiveIndex)
        {
            ReferenceData.SetComplexOperationInProgress(true);
            try
            {

            var toBeConverted = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            if (type == PrimitiveType.LineProbe || type == PrimitiveType.ChainProbe || type == PrimitiveType.TorsionProbe)
            {
                var toLine = (ILine) toBeConverted;
                if (!toLine.Line.IsValid)
                {
                    throw new InvalidOperationException("Cannot convert invalid points!");
                }

                var added = (ReferencePolylineProbe) ReferencePrimitiveBase.Create(PrimitiveType.PolylineProbe, toLine.Line.StartPoint, toLine.Line.EndPoint);
                var fixableLine = toLine as IFixableLine;
                if (fixableLine != null)
                {
                    added.IsStartPointFixed = fixableLine.IsStartPointFixed;
                    added.IsEndPointFixed = fixableLine.IsEndPointFixed;
                }

                var toDividedLine = toLine as IDividedLine;
                if (toDividedLine != null)
                {
                    added.SetDividerCount(toDividedLine.Dividers.Length);
                    // Divider positions are copied only when every one is valid; otherwise the new
                    // probe gets just the count.
                    if (toDividedLine.Dividers.All(item => item.IsValid))
                    {
                        added.SetAllDividers(toDividedLine.Dividers);
                    }
                }

                var toEstimated = toLine as IEstimated;
                // As in ConvertToLineProbe, estimates are copied only when both start and end
                // estimates are present.
                if (toEstimated != null && toEstimated.Estimates.Count > 1)
                {
                    added.SetEstimate(0, toEstimated.Estimates[0]);
                    added.SetEstimate(1, toEstimated.Estimates[1]);
                }

                ReferenceData.AddPrimitive(added);
                ReferenceData.RemovePrimitive(type, primitiveIndex);
            }
            else
            {
                throw new InvalidOperationException("ConvertToPolylineProbe - PrimitiveType");
            }
            }
            finally
            {
                ReferenceData.SetComplexOperationInProgress(false);
            }
        }

        /// <summary>
        /// Builds a neck gauge from a line probe, ordering its two points along the line's dominant
        /// axis.
        /// </summary>
        public void ConvertToNeckGauge(PrimitiveType type, int primitiveIndex)
        {
            ReferenceData.SetComplexOperationInProgress(true);
            try
            {

            var toBeConverted = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            if (type == PrimitiveType.LineProbe || type == PrimitiveType.TorsionProbe)
            {
                var toLine = (ReferenceLineProbe) toBeConverted;
                if (!toLine.Line.IsValid)
                {
                    throw new InvalidOperationException("Cannot convert invalid points!");
                }

                // The axis with the larger extent decides the orientation; equal deltas count as
                // vertical.
                double deltaX = Math.Abs(toLine.Line.StartPoint.X - toLine.Line.EndPoint.X);
                double deltaY = Math.Abs(toLine.Line.StartPoint.Y - toLine.Line.EndPoint.Y);
                bool isLineHorizontal = deltaX > deltaY;

                // startLeft puts the point with the smaller X (horizontal) or smaller Y (vertical)
                // first. Example: start (50,10) and end (10,20) give deltaX 40 and deltaY 10, so
                // the line is horizontal and startLeft is false. The gauge then runs from (10,20)
                // to (50,10), with 40 as the third argument.
                bool startLeft = isLineHorizontal ? toLine.Line.StartPoint.X < toLine.Line.EndPoint.X : toLine.Line.StartPoint.Y < toLine.Line.EndPoint.Y;
                var added = ReferencePrimitiveBase.Create(
                    startLeft ? toLine.Line.StartPoint : toLine.Line.EndPoint,
                    startLeft ? toLine.Line.EndPoint : toLine.Line.StartPoint,
                    isLineHorizontal? deltaX : deltaY);
                added.LineIsHorizontal = isLineHorizontal;
                added.IsStartPointFixed = toLine.IsStartPointFixed;
                added.IsEndPointFixed = toLine.IsEndPointFixed;

                ReferenceData.AddPrimitive(added);
                ReferenceData.RemovePrimitive(type, primitiveIndex);
            }
            else
            {
                throw new InvalidOperationException("ConvertToNeckGauge - PrimitiveType");
            }
            }
            finally
            {
                ReferenceData.SetComplexOperationInProgress(false);
            }
        }
    }
}
