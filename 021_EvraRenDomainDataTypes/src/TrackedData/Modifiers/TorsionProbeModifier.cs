/*
 * Edits torsion probes in the shared reference data with the same operations and arithmetic as
 * LineProbeModifier, but without segment-count handling. Geometric edits convert pixel endpoints
 * to millimetres, compute there, and write back through ReferenceData.ChangeProbe in both units.
 * Flag and divider edits change the primitive and raise RaiseDataChanged. Here SetLength requires
 * the converter and throws without it. ToggleLengthAndRotationLocked also returns without its own
 * change event when it hands off to the polyline modifier.
 */
using System;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    public class TorsionProbeModifier : ReferenceDataModifierBase
    {
        private readonly ChainProbeModifier _chainProbeModifier;
        private readonly IPxToMmPointConverter _pointConverter;
        private readonly LineProbeModifier _lineProbeModifier;
        private readonly PolylineProbeModifier _polylineProbeModifier;

        /// <summary>
        /// A null converter makes AlignWithAxis, SetLength and ChangeRelativelyIfAble throw. The
        /// other edits do not use it.
        /// </summary>
        internal TorsionProbeModifier(IReferenceTrackedData referenceData, IPxToMmPointConverter pointConverter,
            ChainProbeModifier chainProbeModifier,
            LineProbeModifier lineProbeModifier, PolylineProbeModifier polylineProbeModifier) : base(referenceData)
        {
            _pointConverter = pointConverter;
            _chainProbeModifier = chainProbeModifier;
            _lineProbeModifier = lineProbeModifier;
            _polylineProbeModifier = polylineProbeModifier;
        }

        public void SetCrossSectionAreaOfSpecimen(PrimitiveType type, int torsionProbeIndex, double value)
        {
            IStressableLine line = GetPrimitive<IStressableLine>(type, torsionProbeIndex);
            // A non-positive area leaves the probe unchanged and raises nothing.
            if (value <= 0) return;

            line.CrossSectionArea = value;
            // The generic Other event uses PrimitiveType.None and -1 indices, not this probe's
            // type and index.
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other, PrimitiveType.None, -1, -1, null));
        }

        public void ToggleStartPointFixed(PrimitiveType type, int torsionProbeIndex)
        {
            IFixableLine line = GetPrimitive<IFixableLine>(type, torsionProbeIndex);
            // Each call inverts the current state, so two calls restore it.
            line.IsStartPointFixed = !line.IsStartPointFixed;

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other, PrimitiveType.None, -1, -1, null));
        }

        public void ToggleEndPointFixed(PrimitiveType type, int torsionProbeIndex)
        {
            IFixableLine line = GetPrimitive<IFixableLine>(type, torsionProbeIndex);
            line.IsEndPointFixed = !line.IsEndPointFixed;

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other, PrimitiveType.None, -1, -1, null));
        }

        public void ToggleLengthAndRotationLocked(PrimitiveType type, int torsionProbeIndex)
        {
            ILockableLine line = GetPrimitive<ILockableLine>(type, torsionProbeIndex);
            line.IsLengthAndRotationLocked = !line.IsLengthAndRotationLocked;

            // When a lock turns on for a polyline still in free edit, ToggleFreeEdit is called
            // with only the index.
            if (line.IsLengthAndRotationLocked && line is IReferencePolyline polyline)
            {
                if (polyline.FreeEdit)
                {
                    _polylineProbeModifier.ToggleFreeEdit(torsionProbeIndex);
                    // This path ends the method, so the RaiseDataChanged below is not raised for
                    // it.
                    return;
                }
            }

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other, PrimitiveType.None, -1, -1, null));
        }

        public void AlignWithAxis(PrimitiveType type, int torsionProbeIndex, DoublePoint axis)
        {
            // The converter is checked before the probe is looked up.
            if (_pointConverter == null) throw new InvalidOperationException("Point converter was not assigned!");

            DoubleLine line = GetPrimitive<ILine>(type, torsionProbeIndex).Line;

            DoublePoint startPointMm = _pointConverter.ConvertPxToMm(line.StartPoint);
            DoublePoint endPointMm = _pointConverter.ConvertPxToMm(line.EndPoint);
            DoublePoint centerMm = (startPointMm + endPointMm) * 0.5d;

            DoublePoint offset = endPointMm - startPointMm;
            double length = offset.Length();

            // The centre stays fixed and the length is the axis times the old length. Example:
            // start (2,2), end (2,6) mm gives centre (2,4) and length 4. Axis (0,1) gives the new
            // endpoints (2,2) and (2,6), unchanged because the probe already lies on that axis.
            offset = axis * length;
            startPointMm = centerMm - offset * 0.5d;
            endPointMm = centerMm + offset * 0.5d;

            ReferenceData.ChangeProbe(type, torsionProbeIndex, _pointConverter.ConvertMmToPx(startPointMm),
                _pointConverter.ConvertMmToPx(endPointMm), -1, new[] { startPointMm, endPointMm });
        }

        public void SetLength(PrimitiveType type, int torsionProbeIndex, double length)
        {
            // This throws before the length check, so a missing converter fails even for a length
            // of zero.
            if (_pointConverter == null) throw new InvalidOperationException("Point converter was not assigned!");

            //we need to ignore a zero length
            if (length <= 0) return;

            IFixableLine fixableLine = GetPrimitive<IFixableLine>(type, torsionProbeIndex);

            DoubleLine lineClean = fixableLine.Line;

            DoubleLine convertedLine = new DoubleLine(_pointConverter.ConvertPxToMm(lineClean.StartPoint),
                _pointConverter.ConvertPxToMm(lineClean.EndPoint));
            // The fixed-end flags go to Resize with a default DoublePoint. Lengths are in
            // millimetres.
            DoubleLine resizedLine =
                convertedLine.Resize(length, new DoublePoint(), fixableLine.IsStartPointFixed, fixableLine.IsEndPointFixed);

            //set the length of the fixable line probe.
            DoubleLine convertedLineResized = new DoubleLine(_pointConverter.ConvertMmToPx(resizedLine.StartPoint),
                _pointConverter.ConvertMmToPx(resizedLine.EndPoint));
            // Pixel endpoints for the probe, plus the millimetre pair before conversion back.
            ReferenceData.ChangeProbe(type, torsionProbeIndex, convertedLineResized.StartPoint,
                convertedLineResized.EndPoint, -1, new[] { resizedLine.StartPoint, resizedLine.EndPoint });
        }

        /// <summary>
        /// Changes Torsion probe through relative editing if Torsion probe is Locked or Compound
        /// </summary>
        /// <param name="type">Torsion probe's type</param>
        /// <param name="torsionProbeIndex">Index in the torsionProbes of ReferenceData</param>
        /// <param name="relativePositionOnLine">Position on line where edit originated (0.0 to 1.0) - Origin StartPoint</param>
        /// <param name="pointLocation">pixel location of where had a right mouse down</param>
        /// <returns>true if change was made; false if a change did not need to be made</returns>
        public bool ChangeRelativelyIfAble(PrimitiveType type, int torsionProbeIndex, double relativePositionOnLine, DoublePoint pointLocation)
        {
            if (_pointConverter == null) throw new InvalidOperationException("Point converter was not assigned!");

            //source should be between 0.0 and 1.0.
            if (relativePositionOnLine < 0 || relativePositionOnLine > 1) return false;

            ILine sourceLine = GetPrimitive<ILine>(type, torsionProbeIndex);
            // Locked lines are shifted at any fraction from 0 to 1. Others are refused only at
            // exactly 0 or 1.
            if (!(sourceLine is ILockableLine lockableLine) || !lockableLine.IsLengthAndRotationLocked)
            {
                //if not locked, this isn't our job right now. and 0 or 1 are same as a regular move.
                if (Math.Abs(relativePositionOnLine) < Double.Epsilon || (Math.Abs(relativePositionOnLine - 1.0) < Double.Epsilon)) return false;
            }

            //don't do this for free edit polygons.
            if (sourceLine is ReferencePolylineProbe polyline && polyline.FreeEdit)
            {
                // A free-edit polyline returns false whether or not it is locked.
                return false;
            }

            DoubleLine sourceLocationMm = sourceLine.Line;
            DoublePoint sourceStartPixel = _pointConverter.ConvertPxToMm(sourceLocationMm.StartPoint);
            DoublePoint sourceEndPixel = _pointConverter.ConvertPxToMm(sourceLocationMm.EndPoint);

            DoublePoint pickLocationMm = _pointConverter.ConvertPxToMm(pointLocation);

            //direction is end - start
            DoublePoint lineDirectionMm = sourceEndPixel - sourceStartPixel;

            // Example: start (0,0), end (0,8), fraction 0.5, pick (4,4). The direction is (0,8),
            // so the new endpoints are (4,0) and (4,8), and the midpoint now sits on the pick.
            DoublePoint shiftedStartLocationMm = pickLocationMm - lineDirectionMm * relativePositionOnLine;
            DoublePoint shiftedEndLocationMm = pickLocationMm + lineDirectionMm * (1.0 - relativePositionOnLine);

            ReferenceData.ChangeProbe(type, torsionProbeIndex, _pointConverter.ConvertMmToPx(shiftedStartLocationMm),
                _pointConverter.ConvertMmToPx(shiftedEndLocationMm), -1, new[] { shiftedStartLocationMm, shiftedEndLocationMm });

            return true;
        }

        public void ChangeWithDividers(PrimitiveType type, int dividedLineIndex, DoublePoint startLocation, DoublePoint endLocation, DoublePoint[] dividerLocations)
        {
            // The primitive must also derive from ReferencePrimitiveBase for the Move cast below.
            IReferenceDividedLine dividedPrimitive = GetPrimitive<IReferenceDividedLine>(type, dividedLineIndex);

            ((ReferencePrimitiveBase)dividedPrimitive).Move(startLocation, endLocation);
            dividedPrimitive.SetAllDividers(dividerLocations);

            // The Moved event carries this probe's type and index, but no positions.
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, type, dividedLineIndex, -1, null));
        }

        public void SetNumberOfDividers(PrimitiveType type, int dividedLineIndex, int numDividers)
        {
            //this cannot result in a non-positive number of dividers.
            if (numDividers <= 0) return;

            IReferenceDividedLine dividedPrimitive = GetPrimitive<IReferenceDividedLine>(type, dividedLineIndex);

            // Reached only for a positive count.
            if (!dividedPrimitive.Line.IsValid) throw new InvalidOperationException("Cannot modify an invalid line this way!");

            // The new count is set before repositioning, so the modifiers see it. forceReset below
            // also resets free-edit polylines.
            dividedPrimitive.SetDividerCount(numDividers);
            DoublePoint[] changedPositions =
                RepositionDividersIfNeeded(type, dividedLineIndex, true, null);

            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, type, dividedLineIndex, -1, changedPositions));
        }

        /// <summary>
        /// Chain probes always go to the chain modifier. Polylines go to the polyline modifier
        /// unless they are in free edit without forceReset. Anything else returns positionsMm
        /// untouched, and that can be null.
        /// </summary>
        internal DoublePoint[] RepositionDividersIfNeeded(PrimitiveType type, int primitiveIndex, bool forceReset,
            DoublePoint[] positionsMm)
        {
            ReferencePrimitiveBase primitiveBase = ReferenceData.FindPrimitiveByTypeIndex(type, primitiveIndex);
            switch (primitiveBase)
            {
                case ReferenceChainProbe chainProbe:
                    return _chainProbeModifier.RepositionDividers(chainProbe, positionsMm);

                case ReferencePolylineProbe polylineProbe:
                    if (!polylineProbe.FreeEdit || forceReset)
                    {
                        return _polylineProbeModifier.RepositionDividers(polylineProbe, positionsMm);
                    }
                    else
                    {
                        break;
                    }
            }

            // A skipped polyline or an unhandled type returns the caller's array unchanged.
            return positionsMm;
        }
    }
}
