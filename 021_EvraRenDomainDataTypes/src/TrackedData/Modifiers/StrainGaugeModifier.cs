/*
 * Edits a strain gauge rectangle's position, rotation and size, then rebuilds its four corner
 * points. Change, Rotate, SetWidth and SetHeight each update one stored property, call Refresh and
 * raise a change event. Refresh needs the pixel-to-millimetre converter and throws without it,
 * after the property has already been set. It converts the pixel centre to millimetres, places the
 * corners around it from the millimetre width, height and rotation, converts them to pixels and
 * passes them to Move.
 */
using System;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;


namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    public class StrainGaugeModifier : ReferenceDataModifierBase
    {
        private readonly IPxToMmPointConverter _pointConverter;

        internal StrainGaugeModifier(IReferenceTrackedData referenceData, IPxToMmPointConverter pointConverter) : base(referenceData)
        {
            _pointConverter = pointConverter;
        }

        /// <summary>
        /// Translates the gauge so that corner 0 lands on location0, by adding the corner's offset
        /// to the centre. Example: corner 0 at (10, 10), location0 at (12, 13) and centre (20, 15)
        /// give a new centre of (22, 18).
        /// </summary>
        public void Change(int strainGaugeIndex, DoublePoint location0)
        {
            ReferenceStrainGauge strainGauge = GetPrimitive<ReferenceStrainGauge>(PrimitiveType.StrainGauge, strainGaugeIndex);
            strainGauge.Center = strainGauge.Center + (location0 - strainGauge.Quad.Point0);
            Refresh(strainGaugeIndex);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.StrainGauge, strainGaugeIndex));
        }

        public void Rotate(int strainGaugeIndex, double angle)
        {
            ReferenceStrainGauge strainGauge = GetPrimitive<ReferenceStrainGauge>(PrimitiveType.StrainGauge, strainGaugeIndex);
            // The angle is subtracted, so a positive argument lowers the stored rotation.
            strainGauge.Rotation = strainGauge.Rotation - angle;
            Refresh(strainGaugeIndex);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.StrainGaugeParameterChanged, PrimitiveType.StrainGauge, strainGaugeIndex));
        }

        /// <summary>
        /// Width is in millimetres, matching how Refresh places the corners. A zero or negative
        /// width is ignored.
        /// </summary>
        public void SetWidth(int strainGaugeIndex, double width)
        {
            if (width <= 0.0) return;

            ReferenceStrainGauge strainGauge = GetPrimitive<ReferenceStrainGauge>(PrimitiveType.StrainGauge, strainGaugeIndex);
            // With the aspect ratio kept, the height scales by the same factor. Example: width 10
            // to 20 turns height 4 into 8. The old width must be read before it is overwritten.
            if (strainGauge.KeepAspectRatio) strainGauge.Height = strainGauge.Height * (width / strainGauge.Width);
            strainGauge.Width = width;
            Refresh(strainGaugeIndex);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.StrainGaugeParameterChanged, PrimitiveType.StrainGauge, strainGaugeIndex));
        }

        public void SetHeight(int strainGaugeIndex, double height)
        {
            if (height <= 0.0) return;

            ReferenceStrainGauge strainGauge = GetPrimitive<ReferenceStrainGauge>(PrimitiveType.StrainGauge, strainGaugeIndex);
            // Same scaling as SetWidth with the roles swapped. The old height is read before it is
            // replaced.
            if (strainGauge.KeepAspectRatio) strainGauge.Width = strainGauge.Width * (height / strainGauge.Height);
            strainGauge.Height = height;
            Refresh(strainGaugeIndex);
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.StrainGaugeParameterChanged, PrimitiveType.StrainGauge, strainGaugeIndex));
        }

        /// <summary>
        /// Rebuilds the quad from centre, size and rotation. Every editing method here calls it
        /// before raising its event.
        /// </summary>
        public void Refresh(int strainGaugeIndex)
        {
            if (_pointConverter == null) throw new InvalidOperationException("Point converter was not assigned!");

            ReferenceStrainGauge strainGauge = GetPrimitive<ReferenceStrainGauge>(PrimitiveType.StrainGauge, strainGaugeIndex);
            // A gauge with no area keeps its previous corners.
            if (strainGauge.Width <= 0.0 || strainGauge.Height <= 0.0) return;

            double halfWidth = strainGauge.Width * 0.5;
            double halfHeight = strainGauge.Height * 0.5;
            DoublePoint centerMm = _pointConverter.ConvertPxToMm(strainGauge.Center);
            DoublePoint[] quadPx = new DoublePoint[4];
            // Corners are computed in millimetres and then converted to pixels in place. The order
            // is top-left, top-right, bottom-left, bottom-right in local axes, so corners 0 and 3
            // are diagonal rather than neighbours.
            quadPx[0] = centerMm + new DoublePoint(-halfWidth, -halfHeight).Rotate(strainGauge.Rotation);
            quadPx[1] = centerMm + new DoublePoint(halfWidth, -halfHeight).Rotate(strainGauge.Rotation);
            quadPx[2] = centerMm + new DoublePoint(-halfWidth, halfHeight).Rotate(strainGauge.Rotation);
            quadPx[3] = centerMm + new DoublePoint(halfWidth, halfHeight).Rotate(strainGauge.Rotation);

            quadPx[0] = _pointConverter.ConvertMmToPx(quadPx[0]);
            quadPx[1] = _pointConverter.ConvertMmToPx(quadPx[1]);
            quadPx[2] = _pointConverter.ConvertMmToPx(quadPx[2]);
            quadPx[3] = _pointConverter.ConvertMmToPx(quadPx[3]);

            strainGauge.Move(quadPx[0], quadPx[1], quadPx[2], quadPx[3]);
        }
    }
}
