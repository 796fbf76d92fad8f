/*
 * Picks, for a chain probe, the index of its longest gauge, and when extended gauges are measured
 * also the longest gauge of twice the span, and writes both indices onto the image and real data.
 * The constructor reads the span and the extended flag from the reference info and runs a first
 * search on the reference probe. Each Recompute searches again, and the update calls only copy the
 * stored indices. The two index fields carry over between recomputes: a search runs only when the
 * previous index is -1 or that gauge is still valid, otherwise the old index is kept.
 */
using System;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.Computation.Computers
{
    internal class PostCorrelationChainProbeManager : IPostCorrelationPrimitiveManager
    {
        private readonly bool _extendedGaugeMeasured;
        private readonly int _gaugeSpan;
        /// <summary>
        /// Starts at 0, not -1, so the first search runs only if gauge 0 of the reference probe is
        /// valid.
        /// </summary>
        private int _longestGaugeIndex;
        /// <summary>
        /// Stays -1 when extended gauges are not measured.
        /// </summary>
        private int _longestExtendedGaugeIndex = -1;

        public PostCorrelationChainProbeManager(ReferenceChainProbe referenceInfo, DeformedChainProbe referenceProbeMm)
        {
            _gaugeSpan = referenceInfo.GaugeSpan;
            _extendedGaugeMeasured = referenceInfo.ExtendedGaugeMeasured;
            Recompute(referenceProbeMm);
        }

        void IPostCorrelationPrimitiveManager.Recompute(DeformedPrimitiveBase computedPrimitiveMm, IMeasuredData measuredData)
        {
            // The measured data is not used; a primitive of another type makes the cast throw
            // InvalidCastException.
            Recompute((DeformedChainProbe)computedPrimitiveMm);
        }

        public void UpdateReferenceInfo(ReferencePrimitiveBase referenceInfo)
        { }

        public void UpdateImageData(DeformedPrimitiveBase imageData, IMmToPxConverter vectorConverter)
        {
            UpdateData((DeformedChainProbe)imageData);
        }

        public void UpdateRealData(DeformedPrimitiveBase realData)
        {
            UpdateData((DeformedChainProbe)realData);
        }

        private void Recompute(DeformedChainProbe computedChainProbeMm)
        {
            LegacyContract.Requires<ArgumentNullException>(computedChainProbeMm != null, "computedNeckGaugeMm");
           
            _longestGaugeIndex = GetLongestGaugeIndex(computedChainProbeMm, _gaugeSpan, _longestGaugeIndex);
            if (_extendedGaugeMeasured)
            {
                // Extended gauges span twice as far, e.g. a span of 5 becomes 10.
                _longestExtendedGaugeIndex = GetLongestGaugeIndex(computedChainProbeMm, _gaugeSpan * 2, _longestExtendedGaugeIndex);
            }
        }

        /// <summary>
        /// Finds the longest gauge in a given chain probe.
        /// If there were two longest gauges, takes the one that is more in the middle.
        /// </summary>
        /// <param name="computedChainProbeMm">The computed chain probe in millimeters.</param>
        /// <param name="currentIndex">Index of the gauge that was the longest in the previous check. The search runs only if it is -1 or that gauge is valid.</param>
        /// <returns>Index of the longest gauge in the given chain probe.</returns>
        private static int GetLongestGaugeIndex(DeformedChainProbe computedChainProbeMm, int gaugeSpan, int currentIndex)
        {
            #region longest gauge finding
            int longestGaugeIndex = currentIndex;
            var gauges = computedChainProbeMm.GetGauges(gaugeSpan);

            // An invalid previous gauge freezes the selection at that index.
            if (currentIndex == -1 || gauges[currentIndex].IsValid)
            {
                var maxLength = double.MinValue;
                var maxIndex = -1;
                // Last index whose length reaches the running maximum, so after the loop it marks
                // the last tie of the maximum, while maxIndex marks the first.
                var lastMaxIndex = -1;

                for (int i = 0; i < gauges.Length; i++)
                {
                    var currentLength = gauges[i].Length;
                    if (currentLength >= maxLength)
                    {
                        lastMaxIndex = i;
                        if (currentLength > maxLength)
                        {
                            maxIndex = i;
                            maxLength = currentLength;
                        }
                    }
                }
                // Integer midpoint of the first and last tie, rounded down: lengths [3, 5, 5, 2]
                // give (1 + 2) / 2 = 1. No gauges gives (-1 + -1) / 2 = -1.
                longestGaugeIndex = (maxIndex + lastMaxIndex) / 2;
            }
            return longestGaugeIndex;
            #endregion
        }

        private void UpdateData(DeformedChainProbe chainProbe)
        {
            // Image and real data get the same indices.
            chainProbe.SelectedGaugeId = _longestGaugeIndex;
            chainProbe.SelectedExtendedGaugeId = _longestExtendedGaugeIndex;
        }
    }
}
