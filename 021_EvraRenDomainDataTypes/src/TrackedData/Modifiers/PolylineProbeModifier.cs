/*
 * Edits polyline probes and provides the typed lookup that every modifier inherits. Each public
 * method fetches the probe through GetPrimitive, which throws when it is missing or of the wrong
 * type, changes it, then raises a change event on the reference data. Geometry is worked out in
 * millimetres when a pixel-to-millimetre converter is present and written back in pixels. With a
 * null converter, SetGaugeLength hands the length straight to the reference data, and
 * RepositionDividers interpolates in pixels and returns null.
 */
using System;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;


namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    public class PolylineProbeModifier : ReferenceDataModifierBase
    {
        /// <summary>
        /// May be null; every use below checks for that or falls back to pixel coordinates.
        /// </summary>
        private readonly IPxToMmPointConverter _pointConverter;

        internal PolylineProbeModifier(IReferenceTrackedData referenceData, IPxToMmPointConverter pointConverter) : base(referenceData)
        {
            _pointConverter = pointConverter;
        }

        /// <summary>
        /// Snaps the probe length to a whole number of gauge lengths in millimetres and sets the
        /// dividers so that each segment is one gauge long. Example: a 23 mm line with a 5 mm gauge
        /// gives round(4.6) = 5 segments, 4 dividers and a new length of 25 mm.
        /// </summary>
        public void SetGaugeLength(PrimitiveType type, int polylineProbeIndex, double gaugeLength)
        {
            // A zero or negative gauge is ignored, which also keeps the division below from
            // producing infinity.
            if (gaugeLength <= 0.0) return;

            if (_pointConverter == null)
            {
                ReferenceData.SetIFixableLineProbeLength(type, polylineProbeIndex, gaugeLength);
                return;
            }

            ReferencePolylineProbe polylineProbe = GetPrimitive<ReferencePolylineProbe>(type, polylineProbeIndex);
            IFixableLine fixableLine = GetPrimitive<IFixableLine>(type, polylineProbeIndex);
            DoubleLine lineOriginalPx = polylineProbe.Line;

            int dividerCount = (int)Math.Round(new DoubleLine(_pointConverter.ConvertPxToMm(lineOriginalPx.StartPoint), _pointConverter.ConvertPxToMm(lineOriginalPx.EndPoint)).Length / gaugeLength);
            // A gauge longer than about twice the line rounds to zero segments and is raised to
            // one. Example: a 3 mm line with a 10 mm gauge gives round(0.3) = 0, then 1, so there
            // are no dividers and the line grows to 10 mm.
            dividerCount = dividerCount < 1 ? 1 : dividerCount;

            // The stored count is dividers, one less than segments.
            polylineProbe.SetDividerCount(dividerCount - 1);

            double newMmLength = dividerCount * gaugeLength;
            DoubleLine lineMmOriginal = polylineProbe.Line;
            DoubleLine lineMmOriginalConverted = new DoubleLine(_pointConverter.ConvertPxToMm(lineMmOriginal.StartPoint), _pointConverter.ConvertPxToMm(lineMmOriginal.EndPoint));

            // The resize honours whichever end points are fixed on the same primitive, read
            // through its IFixableLine view.
            DoubleLine lineMmNew = lineMmOriginalConverted.Resize(newMmLength, default(DoublePoint), fixableLine.IsStartPointFixed, fixableLine.IsEndPointFixed);
            DoubleLine lineNewPx = new DoubleLine(_pointConverter.ConvertMmToPx(lineMmNew.StartPoint), _pointConverter.ConvertMmToPx(lineMmNew.EndPoint));

            // Both pixel end points and the matching millimetre end points go to the reference
            // data, which applies and reports the change.
            ReferenceData.ChangeProbe(type, polylineProbeIndex, lineNewPx.StartPoint, lineNewPx.EndPoint, -1, new[] { lineMmNew.StartPoint, lineMmNew.EndPoint });
        }

        /// <summary>
        /// Places one divider at a given pixel location. Only decorators or probes in free edit
        /// mode are accepted; any other probe throws before anything changes.
        /// </summary>
        public void ChangeDivider(int polylineProbeIndex, int dividerIndex, DoublePoint dividerLocation)
        {
            var polylineProbe = GetPrimitive<ReferencePolylineProbe>(PrimitiveType.PolylineProbe, polylineProbeIndex);
            if (!polylineProbe.IsDecorator && !polylineProbe.FreeEdit) throw new NotSupportedException("Only decorators of polyline probes or those in free editing mode can be modified this way!");

            // An index outside the divider array throws IndexOutOfRangeException, and no event is
            // raised.
            polylineProbe.Dividers[dividerIndex] = dividerLocation;
            // The point index is offset by two, matching RepositionDividers, where slots 0 and 1
            // hold the line ends and the dividers follow.
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.PolylineProbe, polylineProbeIndex, dividerIndex + 2));
        }

        public void ToggleSegmentsIndependent(int polylineProbeIndex)
        {
            var polylineProbe = GetPrimitive<ReferencePolylineProbe>(PrimitiveType.PolylineProbe, polylineProbeIndex);
            // Flipping the flag raises an event with no type or index, so listeners are not told
            // which probe changed.
            polylineProbe.AreSegmentsIndependent = !polylineProbe.AreSegmentsIndependent;
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.ChainProbeSegmentsChanged));
        }

        /// <summary>
        /// Leaving free edit mode evenly respaces the dividers and reports their millimetre
        /// positions. Entering it only unlocks length and rotation.
        /// </summary>
        public void ToggleFreeEdit(int polylineProbeIndex)
        {
            var polylineProbe = GetPrimitive<ReferencePolylineProbe>(PrimitiveType.PolylineProbe, polylineProbeIndex);

            // Checked before the toggle, so an invalid line leaves FreeEdit unchanged.
            if (!polylineProbe.Line.IsValid) throw new InvalidOperationException("Cannot modify an invalid line this way!");

            polylineProbe.FreeEdit = !polylineProbe.FreeEdit;

            if (polylineProbe.FreeEdit)
            {
                polylineProbe.IsLengthAndRotationLocked = false;
                ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other));
            }
            else
            {
                // Passing null makes RepositionDividers ignore any supplied positions and
                // recompute from the current line ends.
                var mmPositions = RepositionDividers(polylineProbe, null);
                ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.PolylineProbe, polylineProbeIndex, -1, mmPositions));
            }
        }

        /// <summary>
        /// Overwrites every divider and returns dividerCount + 2 millimetre points: start, end,
        /// then the dividers. Without explicit positions, the dividers are spaced evenly. Example:
        /// 3 dividers use a step of 1/4, so they sit at 25, 50 and 75 percent of the line.
        /// </summary>
        internal DoublePoint[] RepositionDividers(ReferencePolylineProbe polylineProbe, DoublePoint[] positionsMm = null)
        {
            // A decorator without a converter is left untouched.
            if (_pointConverter == null && polylineProbe.IsDecorator) return null;

            int dividerCount = polylineProbe.Dividers.Length;
            DoublePoint[] locations = new DoublePoint[dividerCount + 2];
            // An array shorter than two is ignored, and the ends are then taken from the probe's
            // line.
            if (positionsMm != null && positionsMm.Length >= 2)
            {
                locations[0] = positionsMm[0];
                locations[1] = positionsMm[1];
            }
            else
            {
                // With no converter the ends stay in pixels, so the interpolation below works in
                // pixels.
                locations[0] = _pointConverter?.ConvertPxToMm(polylineProbe.Line.StartPoint) ?? polylineProbe.Line.StartPoint; ;
                locations[1] = _pointConverter?.ConvertPxToMm(polylineProbe.Line.EndPoint) ?? polylineProbe.Line.EndPoint;
            }

            float startX = 1.0f / (dividerCount + 1);
            float currentX = startX;
            for (int i = 0; i < dividerCount; i++)
            {
                // A supplied position is used only when a converter exists and the array reaches
                // this slot; otherwise the point is linearly interpolated between the two ends.
                locations[i + 2] = _pointConverter != null && positionsMm != null && positionsMm.Length > i+2 ? positionsMm[i+2] : new DoublePoint((1.0f - currentX) * locations[0].X + currentX * locations[1].X,
                                                                                                                                                   (1.0f - currentX) * locations[0].Y + currentX * locations[1].Y);
                polylineProbe.Dividers[i] = _pointConverter?.ConvertMmToPx(locations[i + 2]) ?? locations[i+2];
                currentX += startX;
            }

            // The dividers have already been written, but pixel-only results are not returned.
            if (_pointConverter == null) return null;
            return locations;
        }
    }

    /// <summary>
    /// Holds the reference data shared by all modifiers and resolves primitives by type and index.
    /// </summary>
    public abstract class ReferenceDataModifierBase
    {
        internal ReferenceDataModifierBase(IReferenceTrackedData referenceData)
        {
            ReferenceData = referenceData;
        }

        internal IReferenceTrackedData ReferenceData { get; }

        /// <summary>
        /// Never returns null: a primitive that is missing or not of type T raises
        /// NotSupportedException naming the type and index. The default index is -1.
        /// </summary>
        protected T GetPrimitive<T>(PrimitiveType type, int index = -1) where T : class
        {
            var primitive = ReferenceData.FindPrimitiveByTypeIndex(type, index) as T;
            if (primitive == null) throw new NotSupportedException($"The requested primitive could not be found or converted to the specified type! ({type},{index})");
            return primitive;
        }
    }
}
