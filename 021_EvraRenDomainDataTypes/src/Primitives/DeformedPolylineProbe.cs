/*
 * Holds the deformed state of a polyline probe, a line plus ordered divider points, and turns it
 * into measurement values by comparing it with a reference state. The internal constructor builds
 * it from a ReferencePolylineProbe, keeping a start or end point only where that end is fixed. The
 * queue-based overrides read and write points in one fixed order: start, end, then dividers, with
 * fixed ends skipped in the cases each method checks. Because of this, every reader must take
 * exactly as many points as its writer put in. GetGraphData splits both states into segments with
 * GetSegments and reports length, strain, profile extents, deflection and angles between segments.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;
    using GraphData;
    using Geometry;
    using TrackedData;
    using Utilities;

    /// <summary>
    /// Serialized under short contract and member names; the two fixed-end flags are not data
    /// members, so only Line, Segments, Dividers and RadiusOfCurvature travel with the data.
    /// </summary>
    [DataContract(Name = "PoP")]
    public sealed class DeformedPolylineProbe : DeformedPrimitiveBase, IDividedLine, ILine
    {
        /// <summary>
        /// Both flags are copied from the reference probe and decide whether an end point is kept
        /// as it is or exchanged through the point queues.
        /// </summary>
        private readonly bool _isEndPointFixed;
        private readonly bool _isStartPointFixed;

        internal DeformedPolylineProbe(ReferencePolylineProbe refProbe, DeformedPrimitiveCategory primitiveCategory)
        {
            _isStartPointFixed = refProbe.IsStartPointFixed;
            _isEndPointFixed = refProbe.IsEndPointFixed;

            // A copied image takes the reference line as it is and a new array holding the same
            // divider entries, so later writes into Dividers do not touch the reference array.
            if (primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive)
            {
                Line = refProbe.Line;
                Dividers = refProbe.Dividers.Select(item => item).ToArray();
                return;
            }

            // An empty image keeps only fixed end points and marks free ends with
            // DoublePoint.Invalid, so IsValid reflects that free ends still need values.
            if (primitiveCategory == DeformedPrimitiveCategory.EmptyImagePrimitive)
            {
                Line = new DoubleLine(_isStartPointFixed ? refProbe.Line.StartPoint : DoublePoint.Invalid,
                                      _isEndPointFixed ? refProbe.Line.EndPoint : DoublePoint.Invalid);
            }

            // For every category except a copied image, the divider array has the reference's
            // length with default elements, ready to be filled by index from a queue; in
            // categories other than the empty image, Line is not set here.
            Dividers = new DoublePoint[refProbe.Dividers.Length];
        }

        /// <summary>
        /// Dividers is emitted only when not null, so a missing "D" member leaves null after
        /// deserialization; an empty array keeps GetSegments, GetAllPoints and the divider loops
        /// from failing on null.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (Dividers == null)
            {
                Dividers = Array.Empty<DoublePoint>();
            }
        }

        /// <summary>
        /// Chains start, dividers and end into consecutive lines, giving one more segment than
        /// there are dividers: two dividers D0, D1 yield S-D0, D0-D1 and D1-E.
        /// </summary>
        private static DoubleLine[] GetSegments(DoubleLine line, DoublePoint[] dividers)
        {
            List<DoublePoint> allPoints = new List<DoublePoint> { line.StartPoint };

            allPoints.AddRange(dividers);

            allPoints.Add(line.EndPoint);

            DoubleLine[] segments = new DoubleLine[allPoints.Count - 1];

            for (int i = 0; i < segments.Length; i++)
            {
                segments[i] = new DoubleLine(allPoints[i], allPoints[i + 1]);
            }

            return segments;
        }

        [DataMember(Name = "L", EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        [DataMember(Name = "S", EmitDefaultValue = false)]
        public DoublePoint[] Segments { get; private set; }

        [DataMember(Name = "D", EmitDefaultValue = false)]
        public DoublePoint[] Dividers { get; private set; }

        /// <summary>
        /// The order here is start, end, then dividers, unlike the segment order, so index-based
        /// pairing with another probe's GetAllPoints only lines up when both have the same divider
        /// count.
        /// </summary>
        public DoublePoint[] GetAllPoints() => new[] { Line.StartPoint, Line.EndPoint }.Concat(Dividers).ToArray();

        /// <summary>
        /// This value is not derived from the points anywhere in this class; GetGraphData reports
        /// whatever value it holds.
        /// </summary>
        [DataMember(Name = "RC", EmitDefaultValue = false)]
        public double? RadiusOfCurvature { get; set; }


        public override PrimitiveType Type => PrimitiveType.PolylineProbe;

        /// <summary>
        /// Validity looks only at the line; dividers are not checked.
        /// </summary>
        public override bool IsValid => Line.IsValid;

        /// <summary>
        /// Reads start then end from the queue unless that end is fixed, then one point per
        /// divider, so the queue must hold exactly the free ends plus Dividers.Length points in
        /// that order.
        /// </summary>
        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            Line = new DoubleLine(_isStartPointFixed ? Line.StartPoint : queue.Dequeue(), _isEndPointFixed ? Line.EndPoint : queue.Dequeue());

            for (int i = 0; i < Dividers.Length; i++)
            {
                Dividers[i] = queue.Dequeue();
            }
        }

        /// <summary>
        /// Takes the same number of entries from the queue as UpdateCorrelablePoints would, one per
        /// free end and one per divider, and stores none of them.
        /// </summary>
        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            if (!_isStartPointFixed)
            {
                queue.Dequeue();
            }

            if (!_isEndPointFixed)
            {
                queue.Dequeue();
            }

            for (int i = 0; i < Dividers.Length; i++)
            {
                queue.Dequeue();
            }
        }

        /// <summary>
        /// Fixed ends are left out only when the reason is motion removal; otherwise both ends are
        /// always queued, followed by every divider.
        /// </summary>
        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            if (!reasonIsMotionRemoval || !_isStartPointFixed)
            {
                queue.Enqueue(Line.StartPoint);
            }

            if (!reasonIsMotionRemoval || !_isEndPointFixed)
            {
                queue.Enqueue(Line.EndPoint);
            }

            Dividers.ForEach(queue.Enqueue);
        }

        /// <summary>
        /// Mirrors AppendAllMeasuredPoints: with the same reasonIsMotionRemoval value it reads back
        /// exactly the points that call queued, in the same order.
        /// </summary>
        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            Line = new DoubleLine(reasonIsMotionRemoval && _isStartPointFixed ? Line.StartPoint : queue.Dequeue(),
                                reasonIsMotionRemoval && _isEndPointFixed ? Line.EndPoint : queue.Dequeue());

            for (int i = 0; i < Dividers.Length; i++)
            {
                Dividers[i] = queue.Dequeue();
            }
        }

        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            // Both reference arguments must be polyline probes; any other primitive type throws
            // before any data is built.
            if (!(refPrimitiveInfo is ReferencePolylineProbe refProbe) ||
                !(refPrimitiveData is DeformedPolylineProbe refDeformedProbe))
            {
                throw new NotSupportedException("Invalid reference primitive type.");
            }

            List<PrimitiveGraphDataUnit> graphDataUnits = new List<PrimitiveGraphDataUnit>();


            //The origin and the corresponding deformed points
            DoubleLine[] refSegments = GetSegments(refDeformedProbe.Line, refDeformedProbe.Dividers);
            // Segments are paired with refSegments by index throughout, so both probes are
            // expected to carry the same number of dividers.
            DoubleLine[] segments = GetSegments(Line, Dividers);

            //compute segment length, strain, and extension graph data
            double? length = null;
            double? absIncrease = null;
            double? extension = null;
            double? strain = null;

            // Length, extension and strain stay null unless every segment in both states is valid.
            if (refSegments.All(item => item.IsValid) && segments.All(item => item.IsValid))
            {

                length = segments.Sum(item => item.NullableLength);
                // Extension is the summed per-segment change as a percentage of total reference
                // length: a summed change of 3 over reference segments of 10 and 10 gives 100 * 3
                // / 20 = 15.
                absIncrease = segments.Select((item, id) => item.AbsoluteLengthChangeTo(refSegments[id])).Sum();

                extension = 100.0 * absIncrease / refSegments.Sum(item => item.NullableLength);
                // Each segment adds 100 * ln(lambda); a lambda of 1.1 contributes about 9.53. A
                // null or non-positive lambda becomes null, and the nullable Sum skips nulls
                // instead of voiding the total.
                strain = segments.Select((item, id) => PrimitiveGraphDataGeneration.GetStressStrainLambda(item.Vector, refSegments[id].Vector))
                                 .Select(lambda => lambda is > 0.0 ?
                                        100.0 * Math.Log(lambda.Value) : (double?)null)
                                 .Sum();

            }

            // Total values are tied to the reference probe's line as their geometry and marked as
            // totals over sections.
            graphDataUnits.Add(new PrimitiveGraphDataUnit(length, GraphDataValueType.LengthEuclidean, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.TotalOverSections));
            graphDataUnits.Add(new PrimitiveGraphDataUnit(absIncrease, GraphDataValueType.LengthExtensionMm, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.TotalOverSections));
            graphDataUnits.Add(new PrimitiveGraphDataUnit(extension, GraphDataValueType.LengthExtensionPercentage, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.TotalOverSections));


            graphDataUnits.Add(new PrimitiveGraphDataUnit(strain, GraphDataValueType.TrueStrain, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.TotalOverSections));


            //compute line profile graph data

            DoublePoint[] refAllPoints = refDeformedProbe.GetAllPoints();
            DoublePoint[] allPoints = GetAllPoints();

            // Invalid points are dropped so that the extents below use only real coordinates.
            DoublePoint[] refAllValidPoints = refAllPoints.Where(pt => pt.IsValid).ToArray();
            DoublePoint[] allValidPoints = allPoints.Where(pt => pt.IsValid).ToArray();


            // Each extent is max minus min of the valid points along one axis, or null when the
            // corresponding line is invalid; points at X = 2, 5 and 9 give 7.
            double? onRefLineLengthInX = !refDeformedProbe.Line.IsValid ? null : refAllValidPoints.Max(item => item.X) - refAllValidPoints.Min(item => item.X);
            double? onRefLineLengthInY = !refDeformedProbe.Line.IsValid ? null : refAllValidPoints.Max(item => item.Y) - refAllValidPoints.Min(item => item.Y);
            double? onRefLineLengthInZ = !refDeformedProbe.Line.IsValid ? null : refAllValidPoints.Max(item => item.Z) - refAllValidPoints.Min(item => item.Z);

            double? onLineLengthInX = !Line.IsValid ? null : allValidPoints.Max(item => item.X) - allValidPoints.Min(item => item.X);
            double? onLineLengthInY = !Line.IsValid ? null : allValidPoints.Max(item => item.Y) - allValidPoints.Min(item => item.Y);
            double? onLineLengthInZ = !Line.IsValid ? null : allValidPoints.Max(item => item.Z) - allValidPoints.Min(item => item.Z);


            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInX, GraphDataValueType.LengthInX, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));
            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInY, GraphDataValueType.LengthInY, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));
            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInZ, GraphDataValueType.LengthInZ, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));


            // Lifted subtraction yields null if either extent is null, so a change is reported
            // only when both states have a valid line.
            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInX - onRefLineLengthInX, GraphDataValueType.LengthChangeInX, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));
            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInY - onRefLineLengthInY, GraphDataValueType.LengthChangeInY, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));
            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInZ - onRefLineLengthInZ, GraphDataValueType.LengthChangeInZ, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));


            // The same extent calculation is repeated in polar terms, using rho and phi in degrees
            // and radians.
            PolarDoublePoint[] valPoints = allValidPoints.Select(pt => pt.ToPolarDoublePoint()).ToArray();
            PolarDoublePoint[] valRefPoints = refAllValidPoints.Select(pt => pt.ToPolarDoublePoint()).ToArray();

            // Max and Min over nullable values ignore null components, so a point without a
            // defined rho or phi does not block the extent.
            double? onRefLineLengthInRho = !refDeformedProbe.Line.IsValid ? null : valRefPoints.Max(item => item.NullableRho) - valRefPoints.Min(item => item.NullableRho);
            double? onRefLineLengthInPhiDegrees = !refDeformedProbe.Line.IsValid ? null : valRefPoints.Max(item => item.NullablePhiDeg) - valRefPoints.Min(item => item.NullablePhiDeg);
            double? onRefLineLengthInPhiRadians = !refDeformedProbe.Line.IsValid ? null : valRefPoints.Max(item => item.NullablePhiRad) - valRefPoints.Min(item => item.NullablePhiRad);

            double? onLineLengthInRho = !Line.IsValid ? null : valPoints.Max(item => item.NullableRho) - valPoints.Min(item => item.NullableRho);
            double? onLineLengthInPhiDegrees = !Line.IsValid ? null : valPoints.Max(item => item.NullablePhiDeg) - valPoints.Min(item => item.NullablePhiDeg);
            double? onLineLengthInPhiRadians = !Line.IsValid ? null : valPoints.Max(item => item.NullablePhiRad) - valPoints.Min(item => item.NullablePhiRad);


            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInRho, GraphDataValueType.LengthInRho, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));
            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInPhiDegrees, GraphDataValueType.LengthInPhiDegrees, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));
            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInPhiRadians, GraphDataValueType.LengthInPhiRadians, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));

            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInRho - onRefLineLengthInRho, GraphDataValueType.LengthChangeInRho, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));
            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInPhiDegrees - onRefLineLengthInPhiDegrees, GraphDataValueType.LengthChangeInPhiDegrees, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));
            graphDataUnits.Add(new PrimitiveGraphDataUnit(onLineLengthInPhiRadians - onRefLineLengthInPhiRadians, GraphDataValueType.LengthChangeInPhiRadians, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.Profile));


            //compute maximum deflection graph data

            double? maxDeflection = null;

            // Points are paired by index with the reference state's points; pairs whose distance
            // is null are skipped, and the result stays null if no pair yields a distance.
            for (int i = 0; i < allPoints.Length; i++)
            {
                double? dist = allPoints[i].NullableDistanceTo(refAllPoints[i]);

                if (dist.HasValue)
                {
                    maxDeflection = maxDeflection.HasValue ? Math.Max(maxDeflection.Value, dist.Value) : dist;
                }
            }

            graphDataUnits.Add(new PrimitiveGraphDataUnit(maxDeflection, GraphDataValueType.MaximumDeflection, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.None));


            //compute curvature graph data

            double? summaryRadians = null;
            double? summaryRadiansChange = null;

            // These segments come from the reference definition's own line and dividers and serve
            // only as the geometry attached to per-section data.
            DoubleLine[] refDeformedSegments = GetSegments(refProbe.Line, refProbe.Dividers);

            for (int i = 0; i < segments.Length; i++)
            {
                // Each segment gets a label from its index, and each joint is labelled by joining
                // two such labels with a hyphen.
                string segmentLabel = StringExtensions.GenerateLabelFromId(i);

                // Per-section length and angle data, and the per-joint values below, are emitted
                // only when the reference marks its segments as independent.
                if (refProbe.AreSegmentsIndependent)
                {
                    graphDataUnits.AddRange(PrimitiveGraphDataGeneration.GetLineGraphDataUnits(segments[i].Vector, refSegments[i].Vector, refPrimitiveInfo,
                                                                   refDeformedSegments[i], GraphDataSelectorType.Section, segmentLabel));
                }

                // Joints exist only between consecutive segments, so a probe without dividers has
                // none, and all four curvature totals below stay null.
                if (i < segments.Length - 1)
                {
                    string combinationLabel = segmentLabel + "-" + StringExtensions.GenerateLabelFromId(i + 1);

                    double? radRef = refSegments[i].AngleRadTo(refSegments[i + 1]);
                    // Radians are converted to degrees by multiplying by 180 / pi, so pi / 6
                    // becomes 30.
                    double? degRef = radRef / Math.PI * 180.0;

                    double? rad = segments[i].AngleRadTo(segments[i + 1]);
                    double? deg = rad / Math.PI * 180.0;

                    if (refProbe.AreSegmentsIndependent)
                    {
                        graphDataUnits.Add(new PrimitiveGraphDataUnit(deg, GraphDataValueType.CurvatureDegrees, refPrimitiveInfo,
                                                                  GraphDataSelectorType.Section, combinationLabel));


                        graphDataUnits.Add(new PrimitiveGraphDataUnit(rad, GraphDataValueType.CurvatureRadians, refPrimitiveInfo,
                                                                  GraphDataSelectorType.Section, combinationLabel));


                        graphDataUnits.Add(new PrimitiveGraphDataUnit(deg - degRef, GraphDataValueType.CurvatureChangeDegrees, refPrimitiveInfo,
                                                                  GraphDataSelectorType.Section, combinationLabel));


                        graphDataUnits.Add(new PrimitiveGraphDataUnit(rad - radRef, GraphDataValueType.CurvatureChangeRadians, refPrimitiveInfo,
                                                                  GraphDataSelectorType.Section, combinationLabel));

                    }

                    // The first joint seeds the sums and later joints add to them; lifted addition
                    // turns a sum null as soon as any joint angle is null. summaryRadians collects
                    // reference angles and summaryRadiansChange collects current angles.
                    if (i == 0)
                    {
                        summaryRadians = radRef;
                        summaryRadiansChange = rad;
                    }
                    else
                    {
                        summaryRadians += radRef;
                        summaryRadiansChange += rad;
                    }
                }
            }

            double? summaryDegrees = summaryRadians / Math.PI * 180.0;
            double? summaryDegreesChange = summaryRadiansChange / Math.PI * 180.0;


            // The totals report the summed current-state angle, then current minus reference; for
            // joint angles of 0.1 and 0.2 rad against reference angles of 0 and 0.1, that gives
            // 0.3 rad and a change of 0.2.
            graphDataUnits.Add(new PrimitiveGraphDataUnit(summaryDegreesChange, GraphDataValueType.CurvatureDegrees, refPrimitiveInfo, refProbe.Line,
                                                            GraphDataSelectorType.TotalOverSections));


            graphDataUnits.Add(new PrimitiveGraphDataUnit(summaryRadiansChange, GraphDataValueType.CurvatureRadians, refPrimitiveInfo, refProbe.Line,
                                                            GraphDataSelectorType.TotalOverSections));


            graphDataUnits.Add(new PrimitiveGraphDataUnit(summaryDegreesChange - summaryDegrees, GraphDataValueType.CurvatureChangeDegrees, refPrimitiveInfo,
                                                            refProbe.Line, GraphDataSelectorType.TotalOverSections));


            graphDataUnits.Add(new PrimitiveGraphDataUnit(summaryRadiansChange - summaryRadians, GraphDataValueType.CurvatureChangeRadians, refPrimitiveInfo,
                                                            refProbe.Line, GraphDataSelectorType.TotalOverSections));


            // The radius of curvature is passed through unchanged, with no section selector.
            graphDataUnits.Add(new PrimitiveGraphDataUnit(RadiusOfCurvature, GraphDataValueType.RadiusOfCurvature, refPrimitiveInfo, refProbe.Line, GraphDataSelectorType.None));


            return graphDataUnits;
        }
    }
}
