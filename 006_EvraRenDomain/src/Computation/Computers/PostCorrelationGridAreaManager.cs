/*
 * Tracks a grid area of points after correlation and derives per-point strain, strain-rate,
 * thickness, stress and sphere-fit values from the current point positions. The grid is split into
 * sectors by point counts, and each sector has its own tensor type and its own deformation
 * recomputer, built once in the constructor. The constructor also seeds the strain tables and
 * creates one derivative computer per strain-rate type. The RecomputeOtherValues override then
 * runs tensors, strain rates, sphere, thickness, stress and plastic thickness strain in that
 * order, because each step reads tables written by earlier ones. UpdateData hands the resulting
 * tables, the vectors and the last sphere to the deformed primitive.
 */
using DigitalImageCorrelation;

using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.Testers;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using EvraRen.Domain.Computation.Regression;

using Sobriety.Geometry;

using System;
using System.Collections.Generic;
using System.Linq;

namespace EvraRen.Domain.Computation.Computers
{
    class PostCorrelationGridAreaManager : PostCorrelationPrimitiveManager<ReferenceGridArea, DeformedGridArea>
    {
        /// <summary>
        /// One entry per strain-rate type in ComputedGraphDataTypes, created in the constructor and
        /// advanced by RecomputeStrainRates.
        /// </summary>
        private readonly List<SimpleDerivativesComputer> _strainRateComputers = new List<SimpleDerivativesComputer>();
        private readonly IHelperConstantProvider _constantProvider;

        /// <summary>
        /// Number of consecutive points in each sector. When null, the whole point list is treated
        /// as a single sector.
        /// </summary>
        private readonly int[] _sectorLengths;

        /// <summary>
        /// Triangles index into the whole point list. They are split and re-based per sector only
        /// when the recomputers are built; smoothing uses them unsplit.
        /// </summary>
        private readonly Vector3<int>[] _triangles;

        private readonly bool _isStereo;

        /// <summary>
        /// Gauss sigma for smoothing strain values and vectors. Zero when area filtering is off,
        /// which disables smoothing in RecomputeTensors.
        /// </summary>
        private readonly double _sigma;

        /// <summary>
        /// One tensor type per sector, taken from the included polygon with the same index.
        /// </summary>
        private readonly EnhancedTensorType[] _tensorTypes;

        /// <summary>
        /// One per sector, left null for sectors whose tensor type is NoDeformation, which is why
        /// Dispose uses a null-conditional call.
        /// </summary>
        private readonly DeformationRecomputer[] _deformationRecomputers;

        /// <summary>
        /// Read once at construction, so a later change of the setting does not affect an existing
        /// manager.
        /// </summary>
        private readonly bool _strainInPercents = SettingsLocator.Instance.GetSettings<ComputationSettings>().StrainValuesParameters.StrainDataValueTypes == StrainDataValueTypes.Percentage;

        /// <summary>
        /// Only updated when BiaxialTrueStress is computed; otherwise it keeps its default and is
        /// still handed out by UpdateData.
        /// </summary>
        private DoubleSphere _lastComputedSphere;

        internal PostCorrelationGridAreaManager(ReferenceGridArea primitiveInfo, DeformedGridArea referencePrimitiveDataMm, GraphDataValueType[] computedGraphDataTypes, IMeasuredData measuredData, IHelperConstantProvider constantProvider, bool isStereo)
            : base(referencePrimitiveDataMm.GridPoints, computedGraphDataTypes, measuredData, false, constantProvider.InitialThicknessMm)
        {
            this._constantProvider = constantProvider;

            this._sectorLengths = primitiveInfo.SectorLengths;
            this._triangles = primitiveInfo.Triangles;
            this._isStereo = isStereo;

            var parameters = SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters;
            // A sigma of zero is used as the "filtering off" marker in RecomputeTensors.
            this._sigma = parameters.FilterAreas ? parameters.AreaFilterSigma : 0;
            // Sector lists of reference positions and of re-based triangles, both indexed like
            // IncludedPolygons.
            var points = FilterPointsBySectors(this.ReferencePointsMm, this._sectorLengths);
            var sectorTriangles = FilterTrianglesBySectors(this._triangles, this._sectorLengths);

            // Both arrays get one slot per sector, or a single slot when _sectorLengths is null.
            this._tensorTypes = new EnhancedTensorType[points.Length];

            this._deformationRecomputers = new DeformationRecomputer[points.Length];
            for (int i = 0; i < this._deformationRecomputers.Length; i++)
            {
                var tensorType = primitiveInfo.IncludedPolygons[i].TensorType;
                this._tensorTypes[i] = tensorType;

                if (tensorType != EnhancedTensorType.NoDeformation)
                {
                    var pts = points[i];
                    var tris = sectorTriangles[i];
                    // The temporary ordered point set is only needed to create the recomputer and
                    // is disposed right after.
                    using (var orderedNullablePoints3D = OrderedNullablePoints3D.Create(pts.ToArrayOfNullablePoint3(), tris))
                    {
                        this._deformationRecomputers[i] = DeformationRecomputer.Create(orderedNullablePoints3D, parameters.FullfieldDeformationComputationParams);
                    }
                }
            }

            // Strain tables are seeded only when at least one sector has a deformation tensor type
            // or is NoDeformation.
            if (this._tensorTypes.Any(item => item.IsDeformation() || item == EnhancedTensorType.NoDeformation))
            {
                foreach (var graphType in ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.Strains))
                {
                    var allStrainValuesArray = new List<double?>();
                    for (int i = 0; i < this._tensorTypes.Length; i++)
                    {
                        var tensorType = this._tensorTypes[i];
                        // Seeds one value per point of the sector; with no sectors the single
                        // sector covers every reference point.
                        var pts = this._sectorLengths?[i] ?? this.ReferencePointsMm.Count;

                        double? initialStrain = null;
                        // Strain types listed as starting at one get 1 as the reference value,
                        // shown as 100 when strains are in percent; other strains of a
                        // non-NoDeformation sector start at 0; NoDeformation sectors get null.
                        if (tensorType.IsDeformation() && PostCorrelationHelper.StrainTypesWhichStartAsOneIfDeformationTensor.Contains(graphType))
                        {
                            initialStrain = this.GetStrainRatio(multiplier: true);
                        }
                        else if (tensorType != EnhancedTensorType.NoDeformation)
                        {
                            initialStrain = 0;
                        }

                        var newStrainValues = Enumerable.Repeat(initialStrain, pts).ToArray();

                        allStrainValuesArray.AddRange(newStrainValues);
                    }

                    // The concatenated sectors must cover every reference point exactly once, or
                    // later per-point tables would be misaligned.
                    if (allStrainValuesArray.Count != this.ReferencePointsMm.Count)
                    {
                        throw new InvalidOperationException("The amount of values is incorrect!");
                    }

                    this.Values.Replace(graphType, allStrainValuesArray.ToArray());
                    this.Averages.Replace(graphType, allStrainValuesArray.Average());
                }
            }

            foreach (var velocityGraphType in ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.StrainRates))
            {
                // Each strain-rate type depends on exactly one strain type; Single throws if the
                // dependency table lists zero or several.
                var strainGraphType = PostCorrelationHelper.GraphDataValueDependencies[velocityGraphType].Single();

                // The reference strain values must already be in Values, so this loop has to run
                // after the strain seeding above.
                var simpleDerivativesComputer = new SimpleDerivativesComputer(
                    referenceValues: this.Values.Get(strainGraphType),
                    velocityGraphType: velocityGraphType,
                    accelerationGraphType: GraphDataValueType.None,
                    referenceTime: measuredData.ComputationTimestampSeconds,
                    keepReferenceValuesAsPrevious: false);

                this._strainRateComputers.Add(simpleDerivativesComputer);
            }

            // Fits the initial sphere to the reference grid so BiaxialTrueStress has a radius
            // before the first update.
            this.RecomputeSphereValues(referencePrimitiveDataMm);
        }

        protected override void UpdateReferenceInfo(ReferenceGridArea referenceInfo, TableOfRanges localRanges)
        {
            // Rejects a null reference with a NullReferenceException before any member is touched.
            if (referenceInfo == null)
            {
                throw new NullReferenceException("referenceInfo");
            }

            // When nothing is displayed, or the displayed type is no longer computed, the first
            // selected type that is not Sphere becomes the displayed one.
            if (referenceInfo.DisplayedDataType == GraphDataValueType.None || !this.ComputedGraphDataTypes.Contains(referenceInfo.DisplayedDataType))
            {
                referenceInfo.DisplayedDataType = referenceInfo.SelectedValueTypes.FirstOrDefault(item => item != GraphDataValueType.Sphere);
            }

            // Global ranges of types this manager no longer computes are removed before local
            // ranges are merged in, so stale ranges do not survive.
            foreach (var graphType in referenceInfo.GlobalRanges.GetValueTypes().Except(this.ComputedGraphDataTypes))
            {
                referenceInfo.GlobalRanges.Remove(graphType);
            }

            referenceInfo.GlobalRanges.Merge(localRanges);
        }

        protected override IReadOnlyList<DoublePoint> ExtractPositions(DeformedGridArea computedPrimitiveMm)
        {
            return computedPrimitiveMm.GridPoints;
        }

        protected override IReadOnlyList<DoublePoint> ExtractStandardDeviations(DeformedGridArea computedPrimitiveMm)
        {
            return computedPrimitiveMm.StandardDeviations;
        }

        /// <summary>
        /// Passes the manager's current tables, the given vectors and the last fitted sphere to the
        /// primitive.
        /// </summary>
        protected override void UpdateData(DeformedGridArea primitive, TableOfVectors vectors)
        {
            primitive.Values = this.Values;
            primitive.Averages = this.Averages;
            primitive.Vectors = vectors;
            primitive.Sphere = this._lastComputedSphere;
        }

        /// <summary>
        /// Order matters: strain rates read the strains from RecomputeTensors, thickness reads
        /// StrainE3, stress reads strains, thickness and the sphere, and the plastic strain reads
        /// StrainE3 and BiaxialTrueStress.
        /// </summary>
        protected override void RecomputeOtherValues(DeformedGridArea primitive, IMeasuredData measuredData)
        {
            this.RecomputeTensors();
            this.RecomputeStrainRates(measuredData);
            this.RecomputeSphereValues(primitive);
            this.RecomputeThicknessValues();
            this.RecomputeStressValues(primitive, measuredData);
            this.RecomputeSpecialStrainValues();
        }

        /// <summary>
        /// Computes strain tensors per sector, flattens them into one list aligned with
        /// CurrentPositionsMm, then turns each requested strain type into a scaled, range-limited
        /// and optionally smoothed value table.
        /// </summary>
        private void RecomputeTensors()
        {
            var strainTypes = this.ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.Strains).ToArray();
            if (strainTypes.Length == 0)
            {
                return;
            }

            // Current positions are split with the same sector lengths as at construction, so
            // index i lines up with recomputer i and tensor type i.
            var positionsArray = FilterPointsBySectors(this.CurrentPositionsMm, this._sectorLengths);

            var parameters = SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters;
            var strainTensorsArray = new List<ITensor>();
            for (int i = 0; i < this._deformationRecomputers.Length; i++)
            {
                var recomputer = this._deformationRecomputers[i];
                var pts = positionsArray[i];
                var tensorType = this._tensorTypes[i];
                List<ITensor> strainTensors;
                // NoDeformation sectors get one NullTensor per point so the flattened list keeps
                // one entry per point.
                if (tensorType == EnhancedTensorType.NoDeformation)
                {
                    strainTensors = Enumerable.Repeat(new NullTensor(), pts.Length).OfType<ITensor>().ToList();
                }
                else if (this._isStereo && parameters.Tensor3DComputationMethod == Tensor3DComputationMethod.UsingXyz)
                {
                    strainTensors = TensorsComputer.ComputeXyz(recomputer, pts, (TensorType)tensorType);
                }
                else if (this._isStereo && parameters.Tensor3DComputationMethod == Tensor3DComputationMethod.LocalSurface)
                {
                    strainTensors = TensorsComputer.ComputeSurface(recomputer, pts, (TensorType)tensorType);
                }
                else if (!this._isStereo || parameters.Tensor3DComputationMethod == Tensor3DComputationMethod.XyPlane)
                {
                    strainTensors = TensorsComputer.ComputeXy(recomputer, pts, (TensorType)tensorType);
                }
                else
                {
                    throw new InvalidOperationException("unknown Tensor3DComputationMethod value");
                }

                strainTensorsArray.AddRange(strainTensors);
            }

            SmoothingFilter heightsSmoothingFilter = null;
            OrderedNullablePoints3D orderedNullablePoints3D = null;
            try
            {
                // The filter and the full-grid mesh are created only when sigma is positive;
                // otherwise both stay null and smoothing is skipped.
                if (this._sigma > 0)
                {
                    var filterParameters = new GaussSmoothingFilterParameters { Sigma = this._sigma };
                    heightsSmoothingFilter = SmoothingFilter.Create(filterParameters);
                    // The mesh uses all current positions and the unsplit triangles, so smoothing
                    // runs across sector boundaries.
                    orderedNullablePoints3D = OrderedNullablePoints3D.Create(this.CurrentPositionsMm.ToArrayOfNullablePoint3(), this._triangles);
                }

                foreach (var strainGraphType in strainTypes)
                {
                    // Each value is scaled to the display unit, then values whose magnitude
                    // exceeds MaximumAllowedStrain in that unit become null. For example, with
                    // percent strains and a limit of 2, the threshold is 200, so 250 is dropped
                    // and -150 is kept.
                    var valuesArrayOnSector = strainTensorsArray
                        .SelectOrDefault(t =>
                            {
                                var multiplier = this.GetStrainRatio(multiplier: true);
                                var value = t.GetValue(strainGraphType);
                                return value == null ? default(double?) : multiplier * value.Value;
                            })
                        .SelectOrDefault(
                            item => item == null || Math.Abs(item.Value) <= parameters.MaximumAllowedStrain * this.GetStrainRatio(multiplier: true) ? item : (double?)null)
                        .ToArray();

                    if (heightsSmoothingFilter != null)
                    {
                        valuesArrayOnSector = heightsSmoothingFilter.Filter(orderedNullablePoints3D, valuesArrayOnSector);
                    }

                    this.Values.Add(strainGraphType, valuesArrayOnSector);
                    this.Averages.Add(strainGraphType, valuesArrayOnSector.Average());

                    if (strainGraphType == GraphDataValueType.StrainE1
                        || strainGraphType == GraphDataValueType.StrainE2
                        || strainGraphType == GraphDataValueType.StrainE3)
                    {
                        // Principal directions are kept only for E1, E2 and E3, using
                        // DoublePoint.Invalid when none is available, and are smoothed with the
                        // same filter as the values.
                        var vectorsArrayOnSector = strainTensorsArray.SelectOrDefault(t => TensorExtensions.GetPrincipalVector(t, strainGraphType), DoublePoint.Invalid).ToArray();
                        if (heightsSmoothingFilter != null)
                        {
                            vectorsArrayOnSector = this.FilterVectors(heightsSmoothingFilter, orderedNullablePoints3D, vectorsArrayOnSector);
                        }

                        this.Vectors.Add(strainGraphType, vectorsArrayOnSector);
                    }
                }
            }
            finally
            {
                // Runs even when a tensor computation throws; both objects are still null when
                // sigma is zero.
                heightsSmoothingFilter.DisposeIfValid();
                orderedNullablePoints3D.DisposeIfValid();
            }
        }

        /// <summary>
        /// Smooths vectors component by component: invalid vectors become null in all three
        /// component lists, each list is filtered over the mesh, and the results are recombined per
        /// index.
        /// </summary>
        private DoublePoint[] FilterVectors(SmoothingFilter filter, OrderedNullablePoints3D points, ICollection<DoublePoint> vectors)
        {
            var xItems = vectors.Select(p => p.IsValid ? (double?)p.X : null).ToList();
            var yItems = vectors.Select(p => p.IsValid ? (double?)p.Y : null).ToList();
            var zItems = vectors.Select(p => p.IsValid ? (double?)p.Z : null).ToList();
            var xValues = filter.Filter(points, xItems);
            var yValues = filter.Filter(points, yItems);
            var zValues = filter.Filter(points, zItems);
            var result = new DoublePoint[vectors.Count];

            for (int i = 0; i < result.Length; i++)
            {
                result[i] = new DoublePoint(xValues[i], yValues[i], zValues[i]);
            }

            return result;
        }

        /// <summary>
        /// Returns 100 with multiplier true when strains are shown in percent, to convert ratios to
        /// percent, and 0.01 with multiplier false to convert percent back to ratios; returns 1 in
        /// either case otherwise.
        /// </summary>
        private double GetStrainRatio(bool multiplier = false)
        {
            if (this._strainInPercents)
            {
                return multiplier ? 100 : 1.0 / 100;
            }
            else
            {
                return 1;
            }
        }

        /// <summary>
        /// Each computer gets the current strain array and timestamp and writes its rate values and
        /// averages into the shared tables.
        /// </summary>
        private void RecomputeStrainRates(IMeasuredData measuredData)
        {
            foreach (var simpleDerivativesComputer in this._strainRateComputers)
            {
                var strainGraphType = PostCorrelationHelper.GraphDataValueDependencies[simpleDerivativesComputer.VelocityGraphType].Single();
                var srainArray = this.Values.Get(strainGraphType);
                simpleDerivativesComputer.RecomputeDerivatives(srainArray, measuredData.ComputationTimestampSeconds, this.Values, this.Averages);
            }
        }

        /// <summary>
        /// Fits a sphere to the current grid points only when BiaxialTrueStress is computed; the
        /// fit is controlled by the allowed ratio of average error to radius.
        /// </summary>
        private void RecomputeSphereValues(DeformedGridArea primitive)
        {
            if (!this.ComputedGraphDataTypes.Contains(GraphDataValueType.BiaxialTrueStress))
            {
                return;
            }

            var parameters = SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters;

            var maximumAllowedError = parameters.MaximalSphereFitAverageErrorToRadiusRatio;

            this._lastComputedSphere = LeastSquaresMethods.FastApproximatedLeastSquaresSphereFit(primitive.GridPoints, maximumAllowedError, true);
        }

        private void RecomputeStressValues(DeformedGridArea primitive, IMeasuredData measuredData)
        {
            // Handles both regular and special stress types in the order in which they appear in
            // ComputedGraphDataTypes.
            var stressTypes = this.ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.Stresses.Concat(GraphDataValueTypeExtensions.SpecialStresses)).ToArray();

            if (stressTypes.Length == 0)
            {
                return;
            }

            //Strain values were already updated in RecomputeTensors, and were recorded in tables values too, so can directly use them
            var strainX = this.Values.Get(GraphDataValueType.StrainExx);
            var strainY = this.Values.Get(GraphDataValueType.StrainEyy);

            var strainD1 = this.Values.Get(GraphDataValueType.StrainE1);
            var strainD2 = this.Values.Get(GraphDataValueType.StrainE2);

            var strainXy = this.Values.Get(GraphDataValueType.StrainExy);

            foreach (var stressType in stressTypes)
            {
                // If any sector has a deformation tensor type, every stress type is stored as an
                // all-null array with a null average instead of being computed.
                if (this._tensorTypes.Any(item => item.IsDeformation()))
                {
                    this.Values.Add(stressType, new double?[primitive.GridPoints.Length]);
                    this.Averages.Add(stressType, null);
                }
                else
                {
                    double?[] newStressArray;
                    switch (stressType)
                    {
                        case GraphDataValueType.Stress1:
                            var eMPaSlashOneMinusPoissonSquared = this._constantProvider.ComputeEMPaSlashOneMinusPoissonSquared();
                            // Plane-stress relation E/(1-ν²)·(ε1+ν·ε2), with the result multiplied
                            // by 0.01 when strains are in percent so that the strain enters as a
                            // ratio. Null strains give null stress.
                            newStressArray = strainD1.Zip(strainD2, (s1, s2) => eMPaSlashOneMinusPoissonSquared * (s1 + (this._constantProvider.PoissonRatio * s2))).Select(s => s * this.GetStrainRatio(multiplier: false)).ToArray();
                            break;

                        case GraphDataValueType.Stress2:
                            eMPaSlashOneMinusPoissonSquared = this._constantProvider.ComputeEMPaSlashOneMinusPoissonSquared();
                            newStressArray = strainD1.Zip(strainD2, (s1, s2) => eMPaSlashOneMinusPoissonSquared * (s2 + (this._constantProvider.PoissonRatio * s1))).Select(s => s * this.GetStrainRatio(multiplier: false)).ToArray();
                            break;

                        case GraphDataValueType.StressX:
                            eMPaSlashOneMinusPoissonSquared = this._constantProvider.ComputeEMPaSlashOneMinusPoissonSquared();
                            // Same relation on the X and Y strain components instead of the
                            // principal ones.
                            newStressArray = strainX.Zip(strainY, (sX, sY) => eMPaSlashOneMinusPoissonSquared * (sX + (this._constantProvider.PoissonRatio * sY))).Select(s => s * this.GetStrainRatio(multiplier: false)).ToArray();
                            break;

                        case GraphDataValueType.StressY:
                            eMPaSlashOneMinusPoissonSquared = this._constantProvider.ComputeEMPaSlashOneMinusPoissonSquared();
                            newStressArray = strainX.Zip(strainY, (sX, sY) => eMPaSlashOneMinusPoissonSquared * (sY + (this._constantProvider.PoissonRatio * sX))).Select(s => s * this.GetStrainRatio(multiplier: false)).ToArray();
                            break;

                        case GraphDataValueType.StressXy:
                            var gValueMPa = this._constantProvider.ComputeGValueMPa();
                            // Shear stress is G times the XY strain, scaled back from percent the
                            // same way.
                            newStressArray = strainXy.Select(sXy => (gValueMPa * sXy) * this.GetStrainRatio(multiplier: false)).ToArray();
                            break;

                        case GraphDataValueType.TrescaStress:
                            // Stress1 and Stress2 must come before this type in the computed
                            // list, or these reads return older values.
                            var stressD1 = this.Values.Get(GraphDataValueType.Stress1);
                            var stressD2 = this.Values.Get(GraphDataValueType.Stress2);
                            // A null Stress2 counts as 0. For example, s1=100 and s2=-30 give 130,
                            // while s1=100 and s2=20 give 100.
                            newStressArray = stressD1.Zip(stressD2, (s1, s2) => s1 - Math.Min(s2.GetValueOrDefault(), 0)).ToArray();
                            break;

                        case GraphDataValueType.VonMisesStress:
                            // Like Tresca, this reads Stress1 and Stress2 from the tables and so
                            // depends on their order in the computed list. For example, s1=100 and
                            // s2=50 give sqrt(10000-5000+2500) ≈ 86.6.
                            var sigma1 = this.Values.Get(GraphDataValueType.Stress1);
                            var sigma2 = this.Values.Get(GraphDataValueType.Stress2);
                            newStressArray = sigma1.Zip(sigma2, (s1, s2) => s1 == null || s2 == null ? (double?)null : Math.Sqrt((s1.Value * s1.Value) - (s1.Value * s2.Value) + (s2.Value * s2.Value))).ToArray();
                            break;

                        case GraphDataValueType.BiaxialTrueStress:
                            // Computes R·Sensor3/(2·t) from the fitted radius and the Thickness
                            // table, which RecomputeOtherValues fills just before this step. With
                            // no sensor data every value is null; for example R=50, Sensor3=2 and
                            // t=1 give 50.
                            newStressArray = this.Values.Get(GraphDataValueType.Thickness).Select(thickness => measuredData.TestingMachineSensorData == null ? (double?)null : (this._lastComputedSphere.NullableRadius * measuredData.TestingMachineSensorData.Value.Sensor3) / (2 * thickness)).ToArray();
                            break;

                        default:
                            throw new NotSupportedException("stressType");
                    }

                    this.Values.Add(stressType, newStressArray);
                    // Averages skip null and infinite values, so a zero thickness does not turn
                    // the average infinite.
                    this.Averages.Add(stressType, newStressArray.Where(value => value != null && !double.IsInfinity(value.Value)).Average());
                }
            }
        }

        /// <summary>
        /// Thickness is derived first, and both ThicknessChange and ThicknessReduction read the
        /// Thickness table, so Thickness must come before them in the computed list.
        /// </summary>
        private void RecomputeThicknessValues()
        {
            var thicknessTypes = this.ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.Thicknesses).ToArray();
            foreach (var thicknessType in thicknessTypes)
            {
                double?[] newValues;
                switch (thicknessType)
                {
                    case GraphDataValueType.Thickness:
                        newValues = this.Values.Get(GraphDataValueType.StrainE3).Select(
                                s3 =>
                                    {
                                        if (s3 == null)
                                        {
                                            return default(double?);
                                        }

                                        // Thickness is t0·e^ε3 with ε3 as a ratio. For example,
                                        // -10 percent becomes -0.1, and with t0=1 mm this gives
                                        // about 0.905 mm.
                                        var thicknessRatio = Math.Pow(Math.E, s3.Value * this.GetStrainRatio(multiplier: false));
                                        return thicknessRatio * this._constantProvider.InitialThicknessMm;
                                    }).ToArray();
                        break;

                    case GraphDataValueType.ThicknessChange:
                        newValues = this.Values.Get(GraphDataValueType.Thickness).Select(t => t - this._constantProvider.InitialThicknessMm).ToArray();
                        break;

                    case GraphDataValueType.ThicknessReduction:
                        // Reduction as a percent of the initial thickness; continuing the example,
                        // (1-0.905)/1·100 ≈ 9.5.
                        newValues = this.Values.Get(GraphDataValueType.Thickness).Select(t => (((this._constantProvider.InitialThicknessMm - t) / this._constantProvider.InitialThicknessMm) * 100)).ToArray();
                        break;

                    default:
                        throw new NotSupportedException("thicknessType");
                }

                this.Values.Add(thicknessType, newValues);
                this.Averages.Add(thicknessType, newValues.Where(value => value.HasValue && !double.IsInfinity(value.Value)).Average());
            }
        }

        /// <summary>
        /// Adds an elastic term to StrainE3: 2·σ·(1-ν)/E, scaled to percent when needed. For
        /// example, σ=100, ν=0.3 and E=200000 add 0.0007, shown as 0.07 in percent. A null input
        /// gives null.
        /// </summary>
        private void RecomputeSpecialStrainValues()
        {
            if (!this.ComputedGraphDataTypes.Contains(GraphDataValueType.StrainE3Plastic))
            {
                return;
            }

            var thicknessStrain = this.Values.Get(GraphDataValueType.StrainE3);
            var BTS = this.Values.Get(GraphDataValueType.BiaxialTrueStress);
            var newValues = thicknessStrain.Zip(BTS, (s3, bts) => s3 == null || bts == null ? null : s3.Value + (((2 * bts.Value * (1 - this._constantProvider.PoissonRatio)) / this._constantProvider.YoungsModulusMPa) * this.GetStrainRatio(multiplier: true))).ToArray();
            this.Values.Add(GraphDataValueType.StrainE3Plastic, newValues);
            this.Averages.Add(GraphDataValueType.StrainE3Plastic, newValues.Where(value => value.HasValue && !double.IsInfinity(value.Value)).Average());
        }

        /// <summary>
        /// Splits points into consecutive runs of the given lengths. For example, lengths [3,4]
        /// over 7 points give points 0–2 and 3–6. A null length array yields one sector holding all
        /// points.
        /// </summary>
        private static DoublePoint[][] FilterPointsBySectors(IReadOnlyList<DoublePoint> points, int[] sectorLengths)
        {
            if (sectorLengths == null)
            {
                return new[] { points.ToArray() };
            }

            var result = new DoublePoint[sectorLengths.Length][];

            var sectorStart = 0;
            for (var i = 0; i < sectorLengths.Length; i++)
            {
                var sectorLength = sectorLengths[i];
                result[i] = points.Skip(sectorStart).Take(sectorLength).ToArray();
                sectorStart += sectorLength;
            }

            return result;
        }

        /// <summary>
        /// Assumes triangles are ordered by their first index. For each sector it skips triangles
        /// that start before the sector, takes those whose first index is inside it, and re-bases
        /// all three indices. For example, with lengths [3,4], the triangle (4,5,6) becomes (1,2,3)
        /// in sector 1.
        /// </summary>
        private static Vector3<int>[][] FilterTrianglesBySectors(Vector3<int>[] triangles, int[] sectorLengths)
        {
            if (sectorLengths == null)
            {
                return new[] { triangles };
            }

            var result = new Vector3<int>[sectorLengths.Length][];

            var sectorStart = 0;
            for (var i = 0; i < sectorLengths.Length; i++)
            {
                var sectorLength = sectorLengths[i];
                result[i] = triangles.SkipWhile(item => item.X < sectorStart)
                    .TakeWhile(item => item.X < sectorStart + sectorLength)
                    .Select(item => new Vector3<int>(item.X - sectorStart, item.Y - sectorStart, item.Z - sectorStart))
                    .ToArray();
                sectorStart += sectorLength;
            }

            return result;
        }

        /// <summary>
        /// Releases the per-sector recomputers before the base class disposes its own resources.
        /// </summary>
        public override void Dispose()
        {
            this.Dispose(true);
            base.Dispose();
        }

        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._deformationRecomputers.ForEach(item => item?.Dispose());
            }
        }
    }
}
