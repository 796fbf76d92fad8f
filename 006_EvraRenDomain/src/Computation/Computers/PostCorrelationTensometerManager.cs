/*
 * Base for primitives whose strain is one tensor fitted to the whole point set and not a per-point
 * field. The constructor seeds the starting strain values according to the tensor type. On each
 * recompute, RecomputeOtherValues fits a deformation between the reference and current positions
 * and picks the 2D, surface or XYZ form from the stereo flag and settings. It copies the single
 * result to every point, and for principal tensions it also stores a principal direction.
 */
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;
using Sobriety.Geometry;
using System.Linq;

namespace EvraRen.Domain.Computation.Computers
{
    internal abstract class PostCorrelationTensometerManager<TReferencePrimitive, TDeformedPrimitive> :
        PostCorrelationPrimitiveManager<TReferencePrimitive, TDeformedPrimitive>
            where TReferencePrimitive : ReferencePrimitiveBase where TDeformedPrimitive : DeformedPrimitiveBase
    {
        readonly EnhancedTensorType _tensorType;
        readonly bool _isStereo;
        /// <summary>
        /// Runs after the base constructor has filled Values and Averages, and overwrites the
        /// entries for the strain types before any recompute.
        /// </summary>
        protected PostCorrelationTensometerManager(System.Collections.Generic.IReadOnlyList<Domain.DataTypes.Geometry.DoublePoint> referencePointsMm, EvraRen.Domain.DataTypes.GraphData.GraphDataValueType[] computedGraphDataTypes, EvraRen.Domain.DataTypes.IMeasuredData measuredData, EvraRen.Domain.DataTypes.EnhancedTensorType tensorType, bool isStereo, bool keepReferencePointsAsPrevious) : base(referencePointsMm, computedGraphDataTypes, measuredData, keepReferencePointsAsPrevious)
        {
            _tensorType = tensorType;
            _isStereo = isStereo;
            // For deformation tensors, the listed strain types start at 1.0. For example, four
            // reference points give {1,1,1,1}, with an average of 1.
            if (tensorType.IsDeformation())
            {
                foreach (var t in ComputedGraphDataTypes.Intersect(PostCorrelationHelper.StrainTypesWhichStartAsOneIfDeformationTensor))
                {
                    var valuesForType = Enumerable.Repeat<double?>(1.0,ReferencePointsMm.Count).ToArray();
                    Values.Replace(t, valuesForType);
                    Averages.Replace(t, 1.0);
                }
            }
            else if (tensorType == EnhancedTensorType.None)
            {
                foreach (var t in ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.Strains))
                {
                    var valuesForType = Enumerable.Repeat<double?>(null, ReferencePointsMm.Count).ToArray();
                    Values.Replace(t, valuesForType);
                    Averages.Replace(t, null);
                }
            }
        }

        protected override void RecomputeOtherValues(TDeformedPrimitive primitive, IMeasuredData measuredData)
        {
            // Strains are the only values computed here; a primitive that requests none skips the
            // tensor work.
            var graphDataValueTypes = ComputedGraphDataTypes.Intersect(GraphDataValueTypeExtensions.Strains).ToArray();
            if (graphDataValueTypes.Length == 0)
            {
                return;
            }
            var fullfieldMeasurementParameters = SettingsLocator.Instance.GetSettings<ComputationSettings>().FullFieldMeasurementParameters;
            ITensor tensor;
            // One invalid point in either set gives a NullTensor, so the strains come from
            // NullTensor rather than a partial fit. The same happens when the tensor type is None.
            if (ReferencePointsMm.All(p => p.IsValid) && CurrentPositionsMm.All(p=>p.IsValid))
            {
                if (_tensorType != EnhancedTensorType.None)
                {                    
                    var origPoints = ReferencePointsMm.ToArrayOfPoint3();
                    var dfrPoints = CurrentPositionsMm.ToArrayOfPoint3();
                    var deformationParams = fullfieldMeasurementParameters.FullfieldDeformationComputationParams;
                    // In stereo mode the settings choose a full XYZ tensor or a tensor in the
                    // local surface plane, both from a surface fit. In 2D mode, or in stereo with
                    // XyPlane, the fit is made in the XY plane. The cast to TensorType converts by
                    // numeric value, so the two enums' members must line up.
                    if (_isStereo && fullfieldMeasurementParameters.Tensor3DComputationMethod == Tensor3DComputationMethod.LocalSurface)
                    {
                        tensor = new TensorXyz(TensorComputation.ComputeInXYZ(DeformationComputer.ComputeInSurface(origPoints, dfrPoints, deformationParams), (TensorType)_tensorType));
                    }
                    else if (_isStereo && fullfieldMeasurementParameters.Tensor3DComputationMethod == Tensor3DComputationMethod.PrincipalPlaneInSurface)
                    {
                        tensor = new TensorSurface(TensorComputation.Compute(DeformationComputer.ComputeInSurface(origPoints, dfrPoints, deformationParams), (TensorType)_tensorType));
                    }
                    else if(!_isStereo || fullfieldMeasurementParameters.Tensor3DComputationMethod == Tensor3DComputationMethod.XyPlane)
                    {
                        tensor = new TensorXy(TensorComputation.Compute(DeformationComputer.ComputeInXY(origPoints, dfrPoints, deformationParams), (TensorType)_tensorType));
                    }
                    else
                    {
                        // Reached only in stereo mode with a method other than the three handled
                        // above.
                        throw new System.InvalidOperationException("unknown Tensor3DComputationMethod value");
                    }
                }                
                else tensor = new NullTensor();
            }
            else
            {
                tensor = new NullTensor();
            }

            foreach (var type in graphDataValueTypes)
            {
                var result = tensor.GetValue(type);
                // One tensor value is copied to every current point; three positions with a result
                // r give {r, r, r}, and r is also the average.
                Values.Add(type, Enumerable.Repeat(result, CurrentPositionsMm.Count).ToArray());
                Averages.Add(type, result);

                // Principal directions exist only for Tension1 to Tension3, so only those types
                // get vector entries.
                if (type == EvraRen.Domain.DataTypes.GraphData.GraphDataValueType.Tension1 ||
                    type == EvraRen.Domain.DataTypes.GraphData.GraphDataValueType.Tension2 ||
                    type == EvraRen.Domain.DataTypes.GraphData.GraphDataValueType.Tension3)
                {
                    var vector = tensor.GetPrincipalVector(type);
                    Vectors.Add(type, Enumerable.Repeat(vector, CurrentPositionsMm.Count).ToArray());
                }
            }
        }        
    }
}
