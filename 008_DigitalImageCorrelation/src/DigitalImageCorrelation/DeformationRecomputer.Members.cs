using System;
using System.Linq;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    public partial class DeformationRecomputer
    {
        /// <summary>
        /// Recomputer of the deformation of each point's neighbourhood in the reference grid. The grid is copied, so
        /// it may be disposed afterwards.
        /// </summary>
        unsafe public static DeformationRecomputer Create(OrderedNullablePoints3D referencePoints, FullfieldDeformationComputationParams parameters)
        {
            if (referencePoints == null) throw new ArgumentNullException(nameof(referencePoints));
            if (parameters == null) throw new ArgumentNullException(nameof(parameters));
            var native = new dic.FullfieldDeformationComputationParams
            {
                MinUsedNeighbors = parameters.MinUsedNeighbors,
                MinValidNeighbors = parameters.MinValidNeighbors,
                UsedNeighborhoodRadius = parameters.UsedNeighborhoodRadius,
                AllowUncomputedPositions = parameters.AllowUncomputedPositions,
            };
            parameters.ToNative(&native.Base);
            return new DeformationRecomputer(dic.IDeformationRecomputer.Create(referencePoints.GetNative(), &native));
        }

        /// <summary>In-plane deformation at each point of the grid from the current positions.</summary>
        unsafe public XYDeformation[] RecomputeDeformationsInXY(Point3<double>?[] currentPositions)
        {
            if (currentPositions == null) throw new ArgumentNullException(nameof(currentPositions));
            return GetNative()->RecomputeDeformationsInXY(currentPositions).Select(item => new XYDeformation(item)).ToArray();
        }

        /// <summary>Deformation of the surface at each point of the grid from the current positions.</summary>
        unsafe public SurfaceDeformation[] RecomputeDeformationsInSurface(Point3<double>?[] currentPositions)
        {
            if (currentPositions == null) throw new ArgumentNullException(nameof(currentPositions));
            dic.SurfaceDeformation*[] natives = GetNative()->RecomputeDeformationsInSurface(currentPositions);
            var result = new SurfaceDeformation[natives.Length];
            for (int i = 0; i < natives.Length; i++)
                result[i] = new SurfaceDeformation(natives[i]);
            return result;
        }

        unsafe private void DisposeUnmanaged()
        {
            dic.IDeformationRecomputer* native = this.m_native;
            if (native != null)
                Utils.delete_DigitalImageCorrelation_DeformationRecomputer_PTR(native);
            this.m_native = null;
            this.IsFinilized = true;
        }
    }
}
