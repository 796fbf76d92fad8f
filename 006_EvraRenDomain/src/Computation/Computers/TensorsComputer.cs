/*
 * Converts a deformation recomputer's results into tensors of a requested type at the given
 * current positions. Each method checks its arguments, converts the positions to nullable 3D
 * points, and wraps each returned deformation's tensor as an ITensor in a list. ComputeXy uses the
 * in-plane deformations. ComputeXyz and ComputeSurface both use the surface deformations,
 * differing only in the tensor call and the wrapper type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DigitalImageCorrelation;
using EvraRen.Domain.DataTypes.Geometry;
using Point3 = Sobriety.Geometry.Point3<double>;

namespace EvraRen.Domain.Computation.Computers
{
    internal static class TensorsComputer
    {
        public static List<ITensor> ComputeXy(DeformationRecomputer deformationRecomputer,
            IReadOnlyCollection<DoublePoint> currentPositions, TensorType tensorType)
        {
            if (deformationRecomputer == null)
            {
                throw new ArgumentNullException(nameof(deformationRecomputer));
            }
            if (currentPositions == null)
            {
                throw new ArgumentNullException(nameof(currentPositions));
            }
            // The list holds one TensorXy per deformation returned by the recomputer, in the same
            // order.
            return deformationRecomputer.RecomputeDeformationsInXY(currentPositions.ToArrayOfNullablePoint3()).Select(d => new TensorXy(d.Compute(tensorType))).ToList<ITensor>();
        }

        public static List<ITensor> ComputeXyz(DeformationRecomputer deformationRecomputer,
            IReadOnlyCollection<DoublePoint> currentPositions, TensorType tensorType)
        {
            if (deformationRecomputer == null)
            {
                throw new ArgumentNullException(nameof(deformationRecomputer));
            }
            if (currentPositions == null)
            {
                throw new ArgumentNullException(nameof(currentPositions));
            }
            // These are the same surface deformations as in ComputeSurface, but computed with
            // ComputeInXYZ and wrapped as TensorXyz.
            return deformationRecomputer.RecomputeDeformationsInSurface(currentPositions.ToArrayOfNullablePoint3()).Select(d=>new TensorXyz(d.ComputeInXYZ(tensorType))).ToList<ITensor>();
        }

        public static List<ITensor> ComputeSurface(DeformationRecomputer deformationRecomputer,
            IReadOnlyCollection<DoublePoint> currentPositions, TensorType tensorType)
        {
            if (deformationRecomputer == null)
            {
                throw new ArgumentNullException(nameof(deformationRecomputer));
            }
            if (currentPositions == null)
            {
                throw new ArgumentNullException(nameof(currentPositions));
            }
            return deformationRecomputer.RecomputeDeformationsInSurface(currentPositions.ToArrayOfNullablePoint3()).Select(d => new TensorSurface(d.Compute(tensorType))).ToList<ITensor>();
        }
    }
}
