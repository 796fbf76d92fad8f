using System;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    /// <summary>
    /// Edits angle probes ray by ray. Angles are measured in millimetres when a point converter is
    /// given, so a locked or set angle is the real-world one.
    /// </summary>
    public class AngleProbeModifier : ReferenceDataModifierBase
    {
        private readonly IPxToMmPointConverter _pointConverter;

        internal AngleProbeModifier(IReferenceTrackedData referenceData, IPxToMmPointConverter pointConverter) : base(referenceData)
        {
            _pointConverter = pointConverter;
        }

        /// <summary>
        /// Moves the vertex and the end of the first ray. The second ray moves with the vertex; with
        /// the angle locked it also turns with the first ray.
        /// </summary>
        public void ChangeFirstRay(int angleProbeIndex, DoublePoint vertexPx, DoublePoint firstRayEndPx)
        {
            var probe = GetPrimitive<ReferenceAngleProbe>(PrimitiveType.AngleProbe, angleProbeIndex);
            DoublePoint secondRayEndPx = probe.SecondRayEnd + (vertexPx - probe.Vertex);
            if (probe.IsAngleLocked)
                secondRayEndPx = TurnRay(probe.Vertex, probe.FirstRayEnd, probe.SecondRayEnd, vertexPx, firstRayEndPx);
            Move(probe, angleProbeIndex, vertexPx, firstRayEndPx, secondRayEndPx);
        }

        /// <summary>
        /// Moves the vertex and the end of the second ray; the mirror of <see cref="ChangeFirstRay"/>.
        /// </summary>
        public void ChangeSecondRay(int angleProbeIndex, DoublePoint vertexPx, DoublePoint secondRayEndPx)
        {
            var probe = GetPrimitive<ReferenceAngleProbe>(PrimitiveType.AngleProbe, angleProbeIndex);
            DoublePoint firstRayEndPx = probe.FirstRayEnd + (vertexPx - probe.Vertex);
            if (probe.IsAngleLocked)
                firstRayEndPx = TurnRay(probe.Vertex, probe.SecondRayEnd, probe.FirstRayEnd, vertexPx, secondRayEndPx);
            Move(probe, angleProbeIndex, vertexPx, firstRayEndPx, secondRayEndPx);
        }

        /// <summary>
        /// Turns the second ray about the vertex so that the rays enclose the given angle; the turn
        /// keeps its side of the first ray.
        /// </summary>
        public void SetAngle(int angleProbeIndex, double angleDeg)
        {
            var probe = GetPrimitive<ReferenceAngleProbe>(PrimitiveType.AngleProbe, angleProbeIndex);
            DoubleLine firstRayMm = new DoubleLine(ToMm(probe.Vertex), ToMm(probe.FirstRayEnd));
            DoubleLine secondRayMm = new DoubleLine(ToMm(probe.Vertex), ToMm(probe.SecondRayEnd));
            double angleRad = firstRayMm.AngleRadTo(secondRayMm, true) ?? throw new InvalidOperationException("angle cannot be null!");

            DoublePoint secondRayEndMm = firstRayMm.EndPoint.Rotate(
                UnitConverter.DegToRad(angleDeg) * (angleRad < 0 ? -1 : 1), firstRayMm.StartPoint, secondRayMm.Length);
            Move(probe, angleProbeIndex, probe.Vertex, probe.FirstRayEnd, ToPx(secondRayEndMm));
        }

        /// <summary>
        /// The ray that follows keeps its length and its angle to the moved ray.
        /// </summary>
        private DoublePoint TurnRay(DoublePoint oldVertexPx, DoublePoint oldMovedEndPx, DoublePoint oldFollowingEndPx,
            DoublePoint vertexPx, DoublePoint movedEndPx)
        {
            DoubleLine oldMovedMm = new DoubleLine(ToMm(oldVertexPx), ToMm(oldMovedEndPx));
            DoubleLine oldFollowingMm = new DoubleLine(ToMm(oldVertexPx), ToMm(oldFollowingEndPx));
            DoubleLine movedMm = new DoubleLine(ToMm(vertexPx), ToMm(movedEndPx));
            double angleRad = oldMovedMm.AngleRadTo(oldFollowingMm, true) ?? throw new InvalidOperationException("angle cannot be null!");
            return ToPx(movedMm.EndPoint.Rotate(angleRad, movedMm.StartPoint, oldFollowingMm.Length));
        }

        private void Move(ReferenceAngleProbe probe, int angleProbeIndex, DoublePoint vertexPx, DoublePoint firstRayEndPx, DoublePoint secondRayEndPx)
        {
            probe.Move(vertexPx, firstRayEndPx, secondRayEndPx);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.AngleProbe, angleProbeIndex));
        }

        private DoublePoint ToMm(DoublePoint pointPx) => _pointConverter?.ConvertPxToMm(pointPx) ?? pointPx;

        private DoublePoint ToPx(DoublePoint pointMm) => _pointConverter?.ConvertMmToPx(pointMm) ?? pointMm;
    }
}
