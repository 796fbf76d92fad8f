using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;

namespace EvraRen.Domain.DataTypes.TrackedData.Modifiers
{
    /// <summary>
    /// Edits chain probes: a row of dividers, OriginalGaugeLength / GaugeSpan apart in millimetres,
    /// centred on the probe's line.
    /// </summary>
    public class ChainProbeModifier : ReferenceDataModifierBase
    {
        private readonly IPxToMmPointConverter _pointConverter;

        internal ChainProbeModifier(IReferenceTrackedData referenceData, IPxToMmPointConverter pointConverter) : base(referenceData)
        {
            _pointConverter = pointConverter;
        }

        /// <summary>
        /// Sets the whole length of the chain's line; a zero or negative length is ignored.
        /// </summary>
        public void SetTotalLength(int chainProbeIndex, double length)
        {
            if (length <= 0) return;
            if (_pointConverter == null)
            {
                ReferenceData.SetIFixableLineProbeLength(PrimitiveType.ChainProbe, chainProbeIndex, length);
                return;
            }

            var chainProbe = GetPrimitive<ReferenceChainProbe>(PrimitiveType.ChainProbe, chainProbeIndex);
            DoubleLine lineMm = new DoubleLine(_pointConverter.ConvertPxToMm(chainProbe.Line.StartPoint), _pointConverter.ConvertPxToMm(chainProbe.Line.EndPoint))
                .Resize(length, default(DoublePoint), chainProbe.IsStartPointFixed, chainProbe.IsEndPointFixed);
            ReferenceData.ChangeProbe(PrimitiveType.ChainProbe, chainProbeIndex, _pointConverter.ConvertMmToPx(lineMm.StartPoint),
                _pointConverter.ConvertMmToPx(lineMm.EndPoint), -1, new[] { lineMm.StartPoint, lineMm.EndPoint });
        }

        /// <summary>
        /// Sets the original gauge length (millimetres) and lays the dividers out anew; a zero or
        /// negative length is ignored.
        /// </summary>
        public void SetOriginalGaugeLength(int chainProbeIndex, double originalGaugeLength)
        {
            if (originalGaugeLength <= 0) return;
            var chainProbe = GetPrimitive<ReferenceChainProbe>(PrimitiveType.ChainProbe, chainProbeIndex);
            chainProbe.OriginalGaugeLength = originalGaugeLength;
            RaiseMoved(chainProbeIndex, RepositionDividers(chainProbe));
        }

        public void ToggleExtendedGaugeMeasured(int chainProbeIndex)
        {
            var chainProbe = GetPrimitive<ReferenceChainProbe>(PrimitiveType.ChainProbe, chainProbeIndex);
            chainProbe.ExtendedGaugeMeasured = !chainProbe.ExtendedGaugeMeasured;
            RaiseMoved(chainProbeIndex, RepositionDividers(chainProbe));
        }

        /// <summary>
        /// A null threshold switches averaging off.
        /// </summary>
        public void SetAveragingThreshold(int chainProbeIndex, double? averagingThreshold)
        {
            GetPrimitive<ReferenceChainProbe>(PrimitiveType.ChainProbe, chainProbeIndex).AveragingThreshold = averagingThreshold;
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Other, PrimitiveType.ChainProbe, chainProbeIndex));
        }

        /// <summary>
        /// Fits the gauge span to the line (the original gauge length stays, once set) and places the
        /// dividers evenly over the modelled chain length, centred on the line. Returns the end
        /// points then the dividers in millimetres, or null without a converter, as the polyline
        /// modifier does.
        /// </summary>
        internal DoublePoint[] RepositionDividers(ReferenceChainProbe chainProbe, DoublePoint[] positionsMm = null)
        {
            if (_pointConverter == null && chainProbe.IsDecorator) return null;

            int dividerCount = chainProbe.Dividers.Length;
            DoublePoint[] locations = new DoublePoint[dividerCount + 2];
            bool endPointsGiven = positionsMm != null && positionsMm.Length >= 2;
            locations[0] = endPointsGiven ? positionsMm[0] : _pointConverter?.ConvertPxToMm(chainProbe.Line.StartPoint) ?? chainProbe.Line.StartPoint;
            locations[1] = endPointsGiven ? positionsMm[1] : _pointConverter?.ConvertPxToMm(chainProbe.Line.EndPoint) ?? chainProbe.Line.EndPoint;

            double lineLength = locations[0].DistanceTo(locations[1]);
            double chainLength = dividerCount > 1 ? chainProbe.AdjustParameters(lineLength, true) : 0;
            // Fractions of the line: the chain starts half the spare length in from the start point.
            double first = lineLength > 0 ? 0.5 * (1 - chainLength / lineLength) : 0.5;
            double step = lineLength > 0 && dividerCount > 1 ? chainLength / lineLength / (dividerCount - 1) : 0;
            for (int i = 0; i < dividerCount; i++)
            {
                double t = first + i * step;
                locations[i + 2] = locations[0] * (1 - t) + locations[1] * t;
                chainProbe.Dividers[i] = _pointConverter?.ConvertMmToPx(locations[i + 2]) ?? locations[i + 2];
            }

            return _pointConverter == null ? null : locations;
        }

        private void RaiseMoved(int chainProbeIndex, DoublePoint[] positionsMm)
        {
            ReferenceData.RaiseDataChanged(new ReferenceTrackedDataChangedEventArgs(DataChangeReason.Moved, PrimitiveType.ChainProbe, chainProbeIndex, -1, positionsMm));
        }
    }
}
