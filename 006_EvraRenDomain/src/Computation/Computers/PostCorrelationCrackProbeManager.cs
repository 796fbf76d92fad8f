/*
 * Turns the post-correlation crack end of a crack probe into a crack tip length and a crack angle,
 * kept in a TableOfAverages that UpdateRealData hands to the real data. The constructor builds a
 * CrackAnalyzer from the reference axis end points and the angle measurement distance. Each
 * Recompute feeds a valid crack end to the analyzer and replaces the table. UpdateRealData
 * therefore gives the table from the latest Recompute, or null if none ran yet. The manager owns
 * the analyzer and disposes it.
 */
using System;
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using Sobriety.Geometry;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PostCorrelationCrackProbeManager : IPostCorrelationPrimitiveManager, IDisposable
    {
        private readonly CrackAnalyzer _analyzer;
        private TableOfAverages _lastRecomputedValues;
        private readonly bool _preventShortening;

        public PostCorrelationCrackProbeManager(ICrackData refProbeMm, ICrackInfo refProbeInfo)
        {
            _preventShortening = refProbeInfo.PreventShortening;
            Point2<float> startPt = refProbeMm.Axis.StartPoint.ToPoint2F();
            _analyzer = new CrackAnalyzer(startPt, refProbeMm.Axis.EndPoint.ToPoint2F(), refProbeInfo.AngleMeasurementDistance);
        }

        public void Recompute(DeformedPrimitiveBase computedPrimitiveMm, IMeasuredData measuredData)
        {
            var computedProbeMm = (ICrackData)computedPrimitiveMm;
            // Stays null when the crack end is invalid, so the length entry is null unless
            // shortening is prevented.
            double? crackLength = null;
            if (computedProbeMm.CurrentCrackEnd.IsValid)
            {
                Point2<float> crackEnd = computedProbeMm.CurrentCrackEnd.ToPoint2F();
                crackLength = _analyzer.ActualizeCrackEnd(crackEnd);
            }
            // A new table each time, so a table already given to real data is not changed.
            _lastRecomputedValues = new TableOfAverages();
            // With _preventShortening the analyzer's MaxLength is stored instead of this step's
            // length.
            _lastRecomputedValues.Add(GraphDataValueType.Crack_CrackTipLength, _preventShortening ? _analyzer.MaxLength() : crackLength);
            var angle = _analyzer.GetAngle();
            // Wraps the angle into [-π, π] by whole turns: 4 rad becomes 4 − 2π ≈ −2.28 rad.
            while (angle > Math.PI)
            {
                angle -= 2 * Math.PI;
            }
            while (angle < -Math.PI)
            {
                angle += 2 * Math.PI;
            }
            _lastRecomputedValues.Add(GraphDataValueType.Crack_Angle, angle);
            _lastRecomputedValues.Add(GraphDataValueType.Crack_AngleDegrees, UnitConverter.RadToDeg(angle));
        }

        public void UpdateReferenceInfo(ReferencePrimitiveBase referenceInfo)
        {

        }

        /// <summary>
        /// Crack values go only to the real data; image data gets nothing.
        /// </summary>
        public void UpdateImageData(DeformedPrimitiveBase imageData, IMmToPxConverter vectorConverter)
        { }

        public void UpdateRealData(DeformedPrimitiveBase realData)
        {
            ((ICrackData)realData).Values = _lastRecomputedValues;
        }

        public void Dispose()
        {
            _analyzer.Dispose();
        }
    }
}
