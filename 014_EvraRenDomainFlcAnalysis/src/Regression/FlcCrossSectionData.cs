/*
 * Holds one cross-section as sample positions in millimetres with optional major and minor true
 * strain per sample, and offers a helper that fills gaps in positions. The constructor checks that
 * the three lists match in length and that positions strictly increase, which the binary searches
 * in FlcAnalyzer depend on. The lists are stored as given, not copied.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.FlcAnalysis.Regression
{
    public class FlcCrossSectionData
    {
        public FlcCrossSectionData(
            List<double> positions,
            IList<double?> majorTrueStrains,
            IList<double?> minorTrueStrains)
        {
            if (positions == null)
            {
                throw new ArgumentNullException(nameof(positions));
            }

            if (majorTrueStrains == null)
            {
                throw new ArgumentNullException(nameof(majorTrueStrains));
            }

            if (minorTrueStrains == null)
            {
                throw new ArgumentNullException(nameof(minorTrueStrains));
            }

            LegacyContract.Requires<ArgumentException>(positions.Count == majorTrueStrains.Count);
            LegacyContract.Requires<ArgumentException>(positions.Count == minorTrueStrains.Count);
            // Pairs each position with the next; any pair not strictly increasing, duplicates
            // included, is rejected.
            if (positions.Zip(positions.Skip(1), (p0, p1) => new { p0, p1 }).Any(a => a.p0 >= a.p1))
            {
                throw new ArgumentException("positions must be increasing.");
            }

            Positions = positions;
            MajorTrueStrains = majorTrueStrains;
            MinorTrueStrains = minorTrueStrains;
        }

        public List<double> Positions { get; }

        public IList<double?> MajorTrueStrains { get; }

        public IList<double?> MinorTrueStrains { get; }

        #region Public Methods

        /// <summary>
        /// Fills null positions linearly from known neighbours; leading and trailing nulls are
        /// extrapolated from the nearest two known values. At least two non-null entries are
        /// required.
        /// </summary>
        public static List<double> InterpolateMissingPositions(IList<double?> positions)
        {
            if (positions == null)
            {
                throw new ArgumentNullException(nameof(positions));
            }

            LegacyContract.Requires<ArgumentException>(positions.Count > 1);

            var idx0 = positions.IndexOfFirst(a => a != null);
            var idx1 = positions.IndexOfFirst(a => a != null, idx0 + 1);
            if (idx1 == -1)
            {
                throw new ArgumentException("position doesn't contain two valid values.");
            }

            var idx2 = -1;
            var idx_1 = -1;
            var resultPositions = new List<double>();
            for (var i = 0; i < positions.Count; ++i)
            {
                var position = positions[i];
                if (position != null)
                {
                    // At each known position the window shifts: idx2 becomes this index, idx_1 the
                    // known one before it, idx0 the next known after it and idx1 the one after
                    // that, with -1 where none exists.
                    idx_1 = idx2;
                    idx2 = idx0;
                    idx0 = idx1;
                    idx1 = idx0 == -1 ? -1 : positions.IndexOfFirst(a => a != null, idx0 + 1);

                    resultPositions.Add(position.Value);
                    continue;
                }

                int idxLeft, idxRight;
                // Between known values interpolate; before the first, use the first two ahead;
                // after the last, use the last two behind.
                if (idx2 != -1 && idx0 != -1)
                {
                    idxLeft = idx2;
                    idxRight = idx0;
                }
                else if (idx0 != -1 && idx1 != -1)
                {
                    idxLeft = idx0;
                    idxRight = idx1;
                }
                else if (idx2 != -1 && idx_1 != -1)
                {
                    idxLeft = idx_1;
                    idxRight = idx2;
                }
                else
                {
                    throw new InvalidOperationException("this shouldn't happen");
                }

                // Known 0 at index 0 and 4 at index 2 give 2 at index 1; for [null, 1, 2], index 0
                // uses indices 1 and 2 with weights 2 and -1, giving 0.
                var weightRight = (1.0 * (i - idxLeft)) / (idxRight - idxLeft);
                var weightLeft = 1.0 - weightRight;
                resultPositions.Add((weightLeft * positions[idxLeft].Value) + (weightRight * positions[idxRight].Value));
            }

            return resultPositions;
        }

        #endregion
    }
}
