/*
 * Chooses which of a neck gauge's width lines is the selected section by comparing each tracked
 * width line with the reference line at the same index. The constructor reads the selection
 * settings, keeps the reference lines and runs a first selection on the reference gauge itself.
 * Each recompute scores every line, picks the lowest cost and stores its index. The image and real
 * update calls both write that index into SelectedWidthLineId. The index persists between frames.
 */
using System;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PostCorrelationNeckGaugeManager : IPostCorrelationPrimitiveManager
    {
        private readonly DoubleLine[] _referenceWidthLinesMm;
        private readonly bool _selectShortest;
        private readonly SectionSelectionMode _selectionMode;

        /// <summary>
        /// A value of -1 means nothing has been selected yet. Otherwise it holds the index from the
        /// last recompute that got past the validity check.
        /// </summary>
        private int _shortestLineIndex = -1;

        public PostCorrelationNeckGaugeManager(DeformedNeckGauge referenceGaugeMm)
        {
            var computationSettings = SettingsLocator.Instance.GetSettings<ComputationSettings>();
            // The setting names the longest line, so it is inverted here. When it is false, costs
            // are negated in CalculateLineCost.
            _selectShortest = !computationSettings.WidthMeasurementParameters.NeckDetectionParameters.SelectLongest;
            _selectionMode = computationSettings.WidthMeasurementParameters.NeckDetectionParameters.SelectionMode;
            _referenceWidthLinesMm = referenceGaugeMm.WidthLines;
            Recompute(referenceGaugeMm);
        }

        void IPostCorrelationPrimitiveManager.Recompute(DeformedPrimitiveBase computedPrimitiveMm, IMeasuredData measuredData)
        {
            Recompute((DeformedNeckGauge)computedPrimitiveMm);
        }

        public void UpdateReferenceInfo(ReferencePrimitiveBase referenceInfo)
        {
        }

        public void UpdateImageData(DeformedPrimitiveBase imageData, IMmToPxConverter vectorConverter)
        {
            UpdateData((DeformedNeckGauge)imageData);
        }

        public void UpdateRealData(DeformedPrimitiveBase realData)
        {
            UpdateData((DeformedNeckGauge)realData);
        }

        private void Recompute(DeformedNeckGauge computedNeckGaugeMm)
        {
            if (computedNeckGaugeMm == null)
            {
                throw new ArgumentNullException(nameof(computedNeckGaugeMm));
            }

            var computedWidthLinesMm = computedNeckGaugeMm.WidthLines;
            if (_shortestLineIndex != -1 && !computedWidthLinesMm[_shortestLineIndex].IsValid)
            {
                // Line is not valid, so we cannot recompute it
                return;
            }

            // Tracked and reference lines are paired by index, so the reference array must be at
            // least as long as the tracked one.
            var lowestCost = double.MaxValue;
            var result = -1;
            var firstMaxIdx = -1;
            for (var i = 0; i < computedWidthLinesMm.Length; i++)
            {
                var cost = CalculateLineCost(computedWidthLinesMm[i], _referenceWidthLinesMm[i], _selectShortest, _selectionMode);
                if (cost > lowestCost)
                {
                    continue;
                }
                // On a tie, firstMaxIdx moves to the later index while result keeps the first
                // index that reached this cost.
                if (cost == lowestCost)
                {
                    firstMaxIdx = i;
                    continue;
                }
                result = i;
                firstMaxIdx = i;
                lowestCost = cost;
            }

            // This picks the midpoint of the first and last indices holding the lowest cost,
            // rounded down. For example, costs 5, 2, 2, 2, 4 give result 1, firstMaxIdx 3, and
            // selection 2.
            _shortestLineIndex = (firstMaxIdx + result) / 2;
        }

        private static double CalculateLineCost(DoubleLine trackedSection, DoubleLine referenceSection, bool selectShortest, SectionSelectionMode selectionMode)
        {
            // An invalid line costs MaxValue before any sign flip, so any valid line with a finite
            // cost ranks ahead of it.
            if (!trackedSection.IsValid)
            {
                return Double.MaxValue;
            }
            var toMinimize = trackedSection.Length;
            var reference = referenceSection.Length;
            double result;
            // For a tracked length of 8 against a reference of 10, the cost is -0.2 for
            // RelativeChange, -2 for AbsoluteLength and 8 for AbsoluteChange.
            switch (selectionMode)
            {
                case SectionSelectionMode.RelativeChange:
                    result = toMinimize / reference - 1;
                    break;
                case SectionSelectionMode.AbsoluteLength:
                    result = toMinimize - reference;
                    break;
                case SectionSelectionMode.AbsoluteChange:
                    result = toMinimize;
                    break;
                default:
                    throw new NotSupportedException(nameof(selectionMode));
            }
            // Negating the cost makes the lowest cost belong to the longest or most-grown line
            // when the longest is wanted.
            return selectShortest ? result : -result;
        }

        private void UpdateData(DeformedNeckGauge neckGauge)
        {
            neckGauge.SelectedWidthLineId = _shortestLineIndex;
        }
    }
}
