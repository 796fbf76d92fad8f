/*
 * Keeps per-point graph values for one tracked primitive type. The constructor adds the direct
 * dependencies of the requested graph data types, fills the value, average and vector tables with
 * reference values, and creates the Cartesian and polar derivative computers only when matching
 * time derivatives are requested. Recompute swaps in fresh tables and fills them in a fixed order
 * from a deformed primitive: positions, displacements, standard deviations, Cartesian derivatives,
 * polar displacements, polar derivatives, then subclass values. The Update methods hand the latest
 * tables, or ranges and pixel vectors built from them, to subclass hooks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Domain.Computation.Computers
{
    /// <summary>
    /// <para>
    /// Wraps <see cref="DerivativesComputer"/>(s) and <see cref="PostCorrelationHelper"/> to
    /// recompute different values after reference info changes or region of interests that corresponds to a <see cref="ReferencePointFigureBase"/> is
    /// measured.
    /// </para>
    /// </summary>
    internal abstract class PostCorrelationPrimitiveManager<TReferencePrimitive, TDeformedPrimitive>
        : IPostCorrelationPrimitiveManager
        where TReferencePrimitive : ReferencePrimitiveBase
        where TDeformedPrimitive : DeformedPrimitiveBase
    {
        #region fields

        /// <summary>
        /// Null unless a time derivative type is computed; Recompute calls it through a
        /// null-conditional, so the step is then skipped.
        /// </summary>
        private readonly DerivativesComputer _derivativesComputer;
        private readonly PolarDerivativesComputer _polarDerivativesComputer;

        /// <summary>
        /// Cache behind ReferencePointsPolar; ReferencePointsMm is get-only, so the cached
        /// conversion never goes stale.
        /// </summary>
        private IReadOnlyList<PolarDoublePoint> _referencePointsPolar;

        #endregion

        #region properties

        /// <summary>
        /// Displacements pair these with current positions by index, so every list supplied by a
        /// subclass must keep this order.
        /// </summary>
        protected IReadOnlyList<DoublePoint> ReferencePointsMm { get; }

        /// <summary>
        /// Requested types plus their direct dependencies, sorted and without duplicates.
        /// </summary>
        protected GraphDataValueType[] ComputedGraphDataTypes { get; }

        /// <summary>
        /// <para>The current positions in Mm.</para>
        /// </summary>
        protected IReadOnlyList<DoublePoint> CurrentPositionsMm { get; private set; }

        /// <summary>
        /// Replaced with a new table on each Recompute, so readers see only the latest run.
        /// </summary>
        protected TableOfValues Values { get; private set; }

        protected TableOfAverages Averages { get; private set; }

        protected TableOfVectors Vectors { get; private set; }

        private IReadOnlyList<PolarDoublePoint> ReferencePointsPolar
            => _referencePointsPolar
               ?? (_referencePointsPolar = ReferencePointsMm.Select(item => item.ToPolarDoublePoint()).ToArray());

        #endregion

        #region constructor

        /// <summary>
        /// The reference points act as the starting current positions, and all tables start with
        /// one entry per reference point.
        /// </summary>
        protected PostCorrelationPrimitiveManager(
            IReadOnlyList<DoublePoint> referencePointsMm,
            GraphDataValueType[] computedGraphDataTypes,
            IMeasuredData measuredData,
            bool keepReferencePointsAsPrevious = false,
            double? defaultThickness = null)
        {
            if (measuredData == null)
            {
                throw new ArgumentNullException(nameof(measuredData));
            }

            // Only dependencies of the types passed in are looked up; a dependency's own
            // dependencies are not expanded.
            var aditionalGraphDataTypes = new List<GraphDataValueType>();

            foreach (var type in computedGraphDataTypes)
            {
                if (PostCorrelationHelper.GraphDataValueDependencies.ContainsKey(type))
                {
                    aditionalGraphDataTypes
                        .AddRange(PostCorrelationHelper.GraphDataValueDependencies[type]);
                }
            }

            // For example, requested [B, A] where A depends on B becomes [A, B] after
            // concatenation, sorting and Distinct.
            computedGraphDataTypes = computedGraphDataTypes
                                     .Concat(aditionalGraphDataTypes)
                                     .OrderBy(item => item)
                                     .Distinct()
                                     .ToArray();

            ReferencePointsMm = referencePointsMm ?? throw new ArgumentNullException(nameof(referencePointsMm));
            ComputedGraphDataTypes = computedGraphDataTypes;
            CurrentPositionsMm = referencePointsMm;
            Values = new TableOfValues();
            Averages = new TableOfAverages();
            Vectors = new TableOfVectors();

            // Copies the shared helper dictionary so that setting Thickness does not change it; a
            // null defaultThickness gives 0.
            var referenceValues
                = new Dictionary<GraphDataValueType, double>(PostCorrelationHelper.ReferenceValuesByGraphDataType)
                {
                    [GraphDataValueType.Thickness] = defaultThickness.GetValueOrDefault()
                };

            foreach (var graphType in ComputedGraphDataTypes)
            {
                // Types with no reference value start as null at every point, and their average is
                // null too.
                double? referenceValue
                    = referenceValues.ContainsKey(graphType)
                      ? referenceValues[graphType]
                      : (double?)null;

                // With 3 reference points and a reference value of 0, this gives [0, 0, 0] and an
                // average of 0.
                var values = Enumerable.Repeat(referenceValue, ReferencePointsMm.Count).ToArray();
                Values.Add(graphType, values);
                Averages.Add(graphType, referenceValue);

                if (PostCorrelationHelper.GraphDataTypesWithVectors.Contains(graphType))
                {
                    // Only types listed as having vectors get a vector array, one default entry
                    // per reference point.
                    Vectors.Add(graphType, new DoublePoint[ReferencePointsMm.Count]);
                }
            }

            // The reference points and the current timestamp seed the computer as its first
            // sample.
            if (ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.TimeDerivatives).Any())
            {
                _derivativesComputer = new DerivativesComputer(
                    referencePointsMm,
                    measuredData.ComputationTimestampSeconds,
                    keepReferencePointsAsPrevious);
            }

            if (ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.PolarTimeDerivatives).Any())
            {
                _polarDerivativesComputer = new PolarDerivativesComputer(
                    ReferencePointsPolar,
                    measuredData.ComputationTimestampSeconds,
                    keepReferencePointsAsPrevious);
            }
        }

        #endregion

        #region implements IPostCorrelationPrimitiveManager

        /// <inheritdoc />
        public virtual void Dispose()
        {
            // The base class holds nothing to release; overrides can free subclass resources.
            GC.SuppressFinalize(this);
        }

        public void Recompute(DeformedPrimitiveBase computedPrimitiveMm, IMeasuredData measuredData)
        {
            if (computedPrimitiveMm == null)
            {
                throw new ArgumentNullException(nameof(computedPrimitiveMm));
            }

            if (measuredData == null)
            {
                throw new ArgumentNullException(nameof(measuredData));
            }

            // This check is what makes the casts to TDeformedPrimitive below succeed.
            LegacyContract.Requires<ArgumentException>(
                computedPrimitiveMm is TDeformedPrimitive,
                nameof(computedPrimitiveMm));

            // Fresh tables mean that a type seeded in the constructor but not produced by any step
            // below is absent after Recompute.
            Values = new TableOfValues();
            Averages = new TableOfAverages();
            Vectors = new TableOfVectors();

            // Later steps read this property, so it has to be set before the displacement and
            // derivative steps.
            CurrentPositionsMm = ExtractPositions((TDeformedPrimitive)computedPrimitiveMm);

            if (ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.Displacements).Any())
            {
                RecomputeDisplacements(CurrentPositionsMm);
            }

            if (ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.StandardDeviations).Any())
            {
                var standardDeviations = ExtractStandardDeviations((TDeformedPrimitive)computedPrimitiveMm);
                RecomputeStandardDeviations(standardDeviations);
            }

            // The computer writes its results straight into the three tables passed in.
            _derivativesComputer?.RecomputeDerivatives(
                currentPositions: CurrentPositionsMm,
                currentTime: measuredData.ComputationTimestampSeconds,
                computedGraphTypes: ComputedGraphDataTypes,
                valuesTable: Values,
                averagesTable: Averages,
                vectorsTable: Vectors);

            if (ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.PolarDisplacements).Any())
            {
                // Polar displacements compare against the lazily cached polar reference points.
                RecomputePolarDisplacements(CurrentPositionsMm.Select(item => item.ToPolarDoublePoint()));
            }

            // The polar computer receives no vectors table, so polar derivatives add values and
            // averages only.
            _polarDerivativesComputer?.RecomputeDerivatives(
                CurrentPositionsMm.Select(item => item.ToPolarDoublePoint()).ToArray(),
                measuredData.ComputationTimestampSeconds,
                ComputedGraphDataTypes,
                Values,
                Averages);

            // Runs last, so the subclass sees every table already filled for this run.
            RecomputeOtherValues((TDeformedPrimitive)computedPrimitiveMm, measuredData);
        }

        public void UpdateReferenceInfo(ReferencePrimitiveBase referenceInfo)
        {
            LegacyContract.Requires<ArgumentNullException>(referenceInfo != null, nameof(referenceInfo));

            LegacyContract.Requires<ArgumentException>(
                referenceInfo is TReferencePrimitive,
                nameof(referenceInfo));

            // Ranges come from the Values table of the most recent Recompute, or the constructor's
            // reference values if none has run.
            UpdateReferenceInfo((TReferencePrimitive)referenceInfo, Values.ComputeTableOfRanges());
        }

        public void UpdateImageData(DeformedPrimitiveBase imageData, IMmToPxConverter vectorConverter)
        {
            LegacyContract.Requires<ArgumentNullException>(imageData != null, nameof(imageData));
            LegacyContract.Requires<ArgumentException>(imageData is TDeformedPrimitive, nameof(imageData));
            // With no converter, the subclass receives this empty vector table.
            var localVectors = new TableOfVectors();

            if (vectorConverter != null)
            {
                var keys = Vectors.GetValueTypes();
                var values = Vectors.GetResults();

                // Keys and result arrays are paired by index, and the loop stops at the shorter of
                // the two.
                for (int i = 0; i < keys.Length && i < values.Length; i++)
                {
                    var key = keys[i];

                    // Each vector is converted at the current position of the point with the same
                    // index, because mm-to-px conversion takes the position as input.
                    var vectorsPx = values[i]
                                    .Select((vector, index)
                                        => vectorConverter.ConvertMmToPx(vector, CurrentPositionsMm[index])).ToArray();

                    localVectors.Add(key, vectorsPx);
                }
            }

            UpdateData((TDeformedPrimitive)imageData, localVectors);
        }

        public void UpdateRealData(DeformedPrimitiveBase realData)
        {
            LegacyContract.Requires<ArgumentNullException>(realData != null, nameof(realData));
            LegacyContract.Requires<ArgumentException>(realData is TDeformedPrimitive, nameof(realData));
            // Real data receives the mm vectors as they stand, with no conversion.
            UpdateData((TDeformedPrimitive)realData, Vectors);
        }

        #endregion

        #region template methods

        /// <summary>
        /// Must return positions in the same order as ReferencePointsMm.
        /// </summary>
        protected abstract IReadOnlyList<DoublePoint> ExtractPositions(TDeformedPrimitive computedPrimitiveMm);

        /// <summary>
        /// <para>
        /// When implementations extract the standard deviations from the computedPrimitive, they must ensure that
        /// the order corresponds to <see cref="ReferencePointsMm"/>.
        /// </para>
        /// <para>
        /// This abstract member is only used if there are <see cref="GraphDataValueType"/> based on <see cref="DoublePoint"/>.
        /// </para>
        /// </summary>
        protected abstract IReadOnlyList<DoublePoint> ExtractStandardDeviations(TDeformedPrimitive computedPrimitiveMm);

        /// <summary>
        /// Receives the per-type ranges of the current values table.
        /// </summary>
        protected abstract void UpdateReferenceInfo(TReferencePrimitive referenceInfo, TableOfRanges localRanges);

        /// <summary>
        /// The vectors are in pixels for image data and in mm for real data.
        /// </summary>
        protected abstract void UpdateData(TDeformedPrimitive primitive, TableOfVectors vectors);

        /// <summary>
        /// Hook for values that the base class does not compute; it runs after all base steps.
        /// </summary>
        protected abstract void RecomputeOtherValues(
            TDeformedPrimitive primitive,
            IMeasuredData measuredData);

        #endregion

        #region private methods

        /// <param name="currentPositions">A list of items in the same order as <see cref="ReferencePointsMm"/>.</param>
        private void RecomputeDisplacements(IEnumerable<DoublePoint> currentPositions)
        {
            // Zip stops at the shorter list; for example, current (3, 4) minus reference (1, 1)
            // gives displacement (2, 3).
            var displacements = currentPositions.Zip(ReferencePointsMm, (dst, src) => dst - src).ToArray();

            foreach (var graphType in ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.Displacements))
            {
                var values = displacements.Select(displacement => displacement.GetGraphDataValue(graphType)).ToArray();
                Values.Add(graphType, values);
                Averages.Add(graphType, values.Average());
            }

            // Only the Displacement type itself stores the vector form; its component types get
            // scalar values only.
            if (ComputedGraphDataTypes.Contains(GraphDataValueType.Displacement))
            {
                Vectors.Add(GraphDataValueType.Displacement, displacements);
            }
        }

        /// <param name="currentDeviations">A list of items in the same order as <see cref="ReferencePointsMm"/>.</param>
        private void RecomputeStandardDeviations(IReadOnlyList<DoublePoint> currentDeviations)
        {
            foreach (var graphType in ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.StandardDeviations))
            {
                // Null deviations give an empty array, and Average over an empty nullable sequence
                // returns null.
                var values = currentDeviations?.Select(deviation => deviation.GetGraphDataValue(graphType)).ToArray()
                             ?? new double?[] { };

                Values.Add(graphType, values);
                Averages.Add(graphType, values.Average());
            }
        }

        /// <param name="currentPositions">A list of items in the same order as <see cref="ReferencePointsMm"/>.</param>
        private void RecomputePolarDisplacements(IEnumerable<PolarDoublePoint> currentPositions)
        {
            // Subtraction uses PolarDoublePoint's own operator, pairing points by index as in the
            // Cartesian case.
            var displacements = currentPositions.Zip(ReferencePointsPolar, (dst, src) => dst - src).ToArray();

            foreach (var graphType in ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.PolarDisplacements))
            {
                var values = displacements.Select(displacement => displacement.GetGraphDataValue(graphType)).ToArray();
                Values.Add(graphType, values);
                Averages.Add(graphType, values.Average());
            }
        }

        #endregion
    }
}
