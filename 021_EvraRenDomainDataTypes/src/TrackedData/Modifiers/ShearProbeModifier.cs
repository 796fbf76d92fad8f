/*
 * Moves and re-angles the two blades of a shear probe. Every method needs the pixel-to-millimetre
 * converter and throws InvalidOperationException without it. Blade lines are converted to
 * millimetres. The blade being edited keeps its new position, and the other is rebuilt by rotating
 * the edited blade's end points about its midpoint. The results are converted back to pixels, and
 * both blades are written in one Move before a Moved event is raised. A null blade angle also
 * throws.
 */
using System;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Utilities;


namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    public class ShearProbeModifier : ReferenceDataModifierBase
    {
        private readonly IPxToMmPointConverter _pointConverter;

        internal ShearProbeModifier(IReferenceTrackedData referenceData, IPxToMmPointConverter pointConverter) : base(referenceData)
        {
            _pointConverter = pointConverter;
        }

        /// <summary>
        /// Sets the first blade to the given pixel ends and rebuilds the second around the first
        /// blade's new midpoint. When initSecondBlade is set, the second blade is placed at 90
        /// degrees and takes the first blade's old length.
        /// </summary>
        public void ChangeFirstBlade(int shearProbeIndex, DoublePoint firstBladeStartLocationPx, DoublePoint firstBladeEndLocationPx, bool initSecondBlade)
        {
            if(_pointConverter == null)
                throw new InvalidOperationException("Point converter was not assigned!");

            ReferenceShearProbe shearProbe = GetPrimitive<ReferenceShearProbe>(PrimitiveType.ShearProbe, shearProbeIndex);

            DoubleLine firstBladeLineNewPx = new DoubleLine(firstBladeStartLocationPx, firstBladeEndLocationPx);
            DoubleLine firstBladeLineNewMm = _pointConverter.ConvertPxToMm(firstBladeLineNewPx);
            DoubleLine firstBladeLineOldMm = _pointConverter.ConvertPxToMm(shearProbe.FirstBlade);
            DoubleLine secondBladeLineOldMm = _pointConverter.ConvertPxToMm(shearProbe.SecondBlade);

            DoublePoint centerMm = (firstBladeLineNewMm.StartPoint + firstBladeLineNewMm.EndPoint) *0.5;

            // A locked angle reuses the angle between the old blades, so the pair turns together.
            // Unlocked, the angle is measured from the new first blade to the old second blade.
            double angleDiff = initSecondBlade ? UnitConverter.DegToRad(90) : ((shearProbe.IsAngleLocked ? firstBladeLineOldMm.AngleRadTo(secondBladeLineOldMm, true) : firstBladeLineNewMm.AngleRadTo(secondBladeLineOldMm, true)) ?? throw new InvalidOperationException("angle cannot be null!"));
            // The halved length passed to Rotate below comes from this value, so the rebuilt blade
            // takes the old length chosen here.
            double secondBladeOldLengthMm = initSecondBlade ? firstBladeLineOldMm.Length : secondBladeLineOldMm.Length;

            DoublePoint secondBladeStartNewMm = firstBladeLineNewMm.StartPoint.Rotate(angleDiff, centerMm, secondBladeOldLengthMm * 0.5);
            DoublePoint secondBladeEndNewMm = firstBladeLineNewMm.EndPoint.Rotate(angleDiff, centerMm, secondBladeOldLengthMm * 0.5);

            DoublePoint secondBladeStartNewPx = _pointConverter.ConvertMmToPx(secondBladeStartNewMm);
            DoublePoint secondBladeEndNewPx = _pointConverter.ConvertMmToPx(secondBladeEndNewMm);

            // The first blade is stored exactly as the caller gave it; only the rebuilt second
            // blade goes through the millimetre round trip.
            shearProbe.Move(firstBladeStartLocationPx, firstBladeEndLocationPx, secondBladeStartNewPx, secondBladeEndNewPx);

            // The event reports ShearProbe as the primitive type.
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.ShearProbe, shearProbeIndex));
        }

        /// <summary>
        /// Mirrors ChangeFirstBlade with the roles swapped: the second blade is set and the first
        /// is rebuilt around its midpoint, with no initialisation option.
        /// </summary>
        public void ChangeSecondBlade(int shearProbeIndex, DoublePoint secondBladeStartLocationPx, DoublePoint secondBladeEndLocationPx)
        {
            if (_pointConverter == null)
                throw new InvalidOperationException("Point converter was not assigned!");

            ReferenceShearProbe shearProbe = GetPrimitive<ReferenceShearProbe>(PrimitiveType.ShearProbe, shearProbeIndex);

            DoubleLine secondBladeLineNewPx = new DoubleLine(secondBladeStartLocationPx, secondBladeEndLocationPx);
            DoubleLine secondBladeLineNewMm = _pointConverter.ConvertPxToMm(secondBladeLineNewPx);
            DoubleLine firstBladeLineOldMm = _pointConverter.ConvertPxToMm(shearProbe.FirstBlade);
            DoubleLine secondBladeLineOldMm = _pointConverter.ConvertPxToMm(shearProbe.SecondBlade);

            DoublePoint centerMm = (secondBladeLineNewMm.StartPoint + secondBladeLineNewMm.EndPoint) * 0.5;
            double angleDiff = (shearProbe.IsAngleLocked ? secondBladeLineOldMm.AngleRadTo(firstBladeLineOldMm, true) : secondBladeLineNewMm.AngleRadTo(firstBladeLineOldMm, true)) ?? throw new InvalidOperationException("angle cannot be null!");

            DoublePoint firstBladeStartNewMm = secondBladeLineNewMm.StartPoint.Rotate(angleDiff, centerMm, firstBladeLineOldMm.Length * 0.5);
            DoublePoint firstBladeEndNewMm = secondBladeLineNewMm.EndPoint.Rotate(angleDiff, centerMm, firstBladeLineOldMm.Length * 0.5);

            DoublePoint firstBladeStartNewPx = _pointConverter.ConvertMmToPx(firstBladeStartNewMm);
            DoublePoint firstBladeEndNewPx = _pointConverter.ConvertMmToPx(firstBladeEndNewMm);

            shearProbe.Move(firstBladeStartNewPx, firstBladeEndNewPx, secondBladeStartLocationPx, secondBladeEndLocationPx);

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.ShearProbe, shearProbeIndex));
        }

        /// <summary>
        /// Sets the angle between the blades to angleDeg by rotating each blade half the
        /// difference, in opposite directions, about the first blade's midpoint. Example: a current
        /// angle of 0.5 rad and a target of 60 degrees (about 1.047 rad) turn each blade by about
        /// 0.274 rad, widening the gap by about 0.547 rad.
        /// </summary>
        public void SetAngle(int shearProbeIndex, double angleDeg)
        {
            if (_pointConverter == null)
                throw new InvalidOperationException("Point converter was not assigned!");

            ReferenceShearProbe shearProbe = GetPrimitive<ReferenceShearProbe>(PrimitiveType.ShearProbe, shearProbeIndex);

            DoubleLine firstBladeLineOldMm = _pointConverter.ConvertPxToMm(shearProbe.FirstBlade);
            DoubleLine secondBladeLineOldMm = _pointConverter.ConvertPxToMm(shearProbe.SecondBlade);

            DoublePoint centerMm = (firstBladeLineOldMm.StartPoint + firstBladeLineOldMm.EndPoint) * 0.5;
            double angleDeltaRad = firstBladeLineOldMm.AngleRadTo(secondBladeLineOldMm, true) ?? throw new InvalidOperationException("angle cannot be null!");
            // Multiplying by the sign of the current angle keeps the blades opening in the same
            // direction. If the current angle is exactly zero, the sign is zero and neither blade
            // moves.
            double angleRadToRotateEachBladeBy = (UnitConverter.DegToRad(angleDeg) - Math.Abs(angleDeltaRad)) * 0.5 * Math.Sign(angleDeltaRad);

            // The first blade turns by the negative amount and the second by the positive, so the
            // change is split evenly between them.
            DoublePoint firstBladeStartNewMm = firstBladeLineOldMm.StartPoint.Rotate(-angleRadToRotateEachBladeBy, centerMm);
            DoublePoint firstBladeEndNewMm = firstBladeLineOldMm.EndPoint.Rotate(-angleRadToRotateEachBladeBy, centerMm);
            DoublePoint secondBladeStartNewMm = secondBladeLineOldMm.StartPoint.Rotate(+angleRadToRotateEachBladeBy, centerMm);
            DoublePoint secondBladeEndNewMm = secondBladeLineOldMm.EndPoint.Rotate(+angleRadToRotateEachBladeBy, centerMm);

            DoublePoint firstBladeStartNewPx = _pointConverter.ConvertMmToPx(firstBladeStartNewMm);
            DoublePoint firstBladeEndNewPx = _pointConverter.ConvertMmToPx(firstBladeEndNewMm);

            DoublePoint secondBladeStartNewPx = _pointConverter.ConvertMmToPx(secondBladeStartNewMm);
            DoublePoint secondBladeEndNewPx = _pointConverter.ConvertMmToPx(secondBladeEndNewMm);

            shearProbe.Move(firstBladeStartNewPx, firstBladeEndNewPx, secondBladeStartNewPx, secondBladeEndNewPx);

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.ShearProbe, shearProbeIndex));
        }
    }
}
