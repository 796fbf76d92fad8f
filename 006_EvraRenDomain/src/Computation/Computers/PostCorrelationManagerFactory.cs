/*
 * Builds the post-correlation manager that matches a reference primitive, by switching on its
 * concrete type and casting the deformed data to the paired deformed type. Each branch hands on
 * only the inputs that manager's constructor takes, so the measured data, the stereo flag and the
 * constant provider reach only some managers. Grid areas and PIV fields also get a list of value
 * types to compute. That list is built from the settings, the user's selection and which material
 * constants are known. A null return means no manager is built, so callers must check for it.
 */
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using System.Linq;

namespace EvraRen.Domain.Computation.Computers
{
    internal static class PostCorrelationManagerFactory
    {
        /// <summary>
        /// Pairs primitiveInfo with referencePrimitiveData by type. If the deformed data is of
        /// another type, the explicit cast in the matching branch throws InvalidCastException.
        /// </summary>
        internal static IPostCorrelationPrimitiveManager Create(ReferencePrimitiveBase primitiveInfo, DeformedPrimitiveBase referencePrimitiveData, IMeasuredData measuredData, IHelperConstantProvider constantProvider, bool isStereo)
        {
            switch (primitiveInfo)
            {
                case ReferencePointProbe rpp:
                    {
                        var dpp = (DeformedPointProbe)referencePrimitiveData;
                        return new PostCorrelationPointManager(rpp, dpp, measuredData);
                    }
                case ReferenceLineProbe rlp:
                    {
                        var dlp = (DeformedLineProbe)referencePrimitiveData;
                        return new PostCorrelationLineManager(rlp, dlp, measuredData);
                    }
                case ReferencePolylineProbe rpp:
                    {
                        var dpp = (DeformedPolylineProbe)referencePrimitiveData;
                        return new PostCorrelationPolylineManager(rpp, dpp);
                    }
                case ReferenceStrainGauge rsg:
                    {
                        var dsg = (DeformedStrainGauge)referencePrimitiveData;
                        return new PostCorrelationStrainGaugeManager(rsg, dsg, measuredData, isStereo);
                    }
                case ReferenceSurface rs:
                    {
                        var ds = (DeformedSurface)referencePrimitiveData;
                        return new PostCorrelationSurfaceManager(rs, ds, measuredData, isStereo);
                    }
                case ReferenceChainProbe rcnp:
                    {
                        var dcnp = (DeformedChainProbe)referencePrimitiveData;
                        return new PostCorrelationChainProbeManager(rcnp, dcnp);
                    }
                case ReferenceNeckGauge rng:
                    {
                        var dng = (DeformedNeckGauge)referencePrimitiveData;
                        // Only the deformed neck gauge is passed on; the reference info and the
                        // measured data are not used by this branch.
                        return new PostCorrelationNeckGaugeManager(dng);
                    }
                case ReferencePointGroup rpg:
                    {
                        var dpg = (DeformedPointGroup)referencePrimitiveData;
                        return new PostCorrelationPointGroupManager(rpg, dpg, measuredData);
                    }
                case ReferenceCrackProbe rcrp:
                    {
                        var dcrp = (DeformedCrackProbe)referencePrimitiveData;
                        // Crack probes detected by custom points in millimetres get no manager,
                        // and the factory returns null for them as it does for unknown types.
                        if (rcrp.DetectionMethod == CrackDetectionMethod.ByCustomPointsInMillimeters)
                        {
                            return null;
                        }

                        return new PostCorrelationCrackProbeManager(dcrp, rcrp);
                    }
                case ReferenceGridArea rga:
                    {
                        var dga = (DeformedGridArea)referencePrimitiveData;
                        GraphDataValueType[] computedGraphDataTypes;
                        // With ComputeAllValues on, every type the grid area supports for the
                        // current mode (3D when stereo, else 2D) is a candidate; otherwise only
                        // the user-selected types are.
                        if (SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters.ComputeAllValues)
                        {
                            computedGraphDataTypes = isStereo ? rga.SupportedGraphDataValueTypes3D : rga.SupportedGraphDataValueTypes2D;
                        }
                        else
                        {
                            computedGraphDataTypes = rga.SelectedValueTypes.ToArray();
                        }

                        // Without both Young's modulus and Poisson's ratio, stresses and special
                        // strains are dropped even if they were selected or supported.
                        if (constantProvider.YoungsModulusMPa == null || constantProvider.PoissonRatio == null)
                        {
                            computedGraphDataTypes = computedGraphDataTypes.Except(GraphDataValueTypeExtensions.Stresses).Except(GraphDataValueTypeExtensions.SpecialStrains).ToArray();
                        }
                        // Without an initial thickness, thicknesses, special stresses and special
                        // strains are dropped.
                        if (constantProvider.InitialThicknessMm == null)
                        {
                            computedGraphDataTypes = computedGraphDataTypes.Except(GraphDataValueTypeExtensions.Thicknesses).Except(GraphDataValueTypeExtensions.SpecialStresses).Except(GraphDataValueTypeExtensions.SpecialStrains).ToArray();
                        }
                        // Special stresses and Thickness are computed only when explicitly
                        // selected, even under ComputeAllValues. For example, if only Thickness is
                        // selected, removedForTension holds every special stress, so those are
                        // removed and Thickness stays, provided the thickness constant is known.
                        var removedForTension = GraphDataValueTypeExtensions.SpecialStresses.ConcatOne(GraphDataValueType.Thickness).Except(rga.SelectedValueTypes).ToArray();
                        if (removedForTension.Length > 0)
                        {
                            computedGraphDataTypes = computedGraphDataTypes.Except(removedForTension).ToArray();
                        }

                        return new PostCorrelationGridAreaManager(rga, dga, computedGraphDataTypes, measuredData, constantProvider, isStereo);
                    }
                case ReferencePivField rpif:
                    {
                        var dpif = (DeformedPivField)referencePrimitiveData;
                        GraphDataValueType[] computedGraphDataTypes;
                        // Same all-versus-selected choice as for grid areas, but PIV fields apply
                        // no filtering by material constants.
                        if (SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters.ComputeAllValues)
                        {
                            computedGraphDataTypes = isStereo ? rpif.SupportedGraphDataValueTypes3D : rpif.SupportedGraphDataValueTypes2D;
                        }
                        else
                        {
                            computedGraphDataTypes = rpif.SelectedValueTypes.ToArray();
                        }

                        return new PostCorrelationPivFieldManager(dpif, computedGraphDataTypes, measuredData);
                    }
            }

            // Reached for any primitive type not listed above, including a null primitiveInfo,
            // since type patterns never match null.
            return null;
        }
    }
}
