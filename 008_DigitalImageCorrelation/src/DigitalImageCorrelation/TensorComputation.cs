using System;

namespace DigitalImageCorrelation
{
    /// <summary>
    /// Strain tensors of fitted deformations.
    /// </summary>
    public static class TensorComputation
    {
        public static TensorXY Compute(XYDeformation deformation, TensorType tensorType)
        {
            if (deformation == null) throw new ArgumentNullException(nameof(deformation));
            return deformation.Compute(tensorType);
        }

        /// <summary>The tensor in the surface's principal plane.</summary>
        public static TensorSurface Compute(SurfaceDeformation deformation, TensorType tensorType)
        {
            if (deformation == null) throw new ArgumentNullException(nameof(deformation));
            return deformation.Compute(tensorType);
        }

        /// <summary>The tensor of the surface in scene coordinates.</summary>
        public static TensorXYZ ComputeInXYZ(SurfaceDeformation deformation, TensorType tensorType)
        {
            if (deformation == null) throw new ArgumentNullException(nameof(deformation));
            return deformation.ComputeInXYZ(tensorType);
        }
    }

    /// <summary>
    /// Rigid parts of fitted deformations.
    /// </summary>
    public static class DeformationAnalyzer
    {
        /// <summary>
        /// Rotation (radians, within one turn) of the in-plane deformation: the rotation of its polar decomposition
        /// F = R·U.
        /// </summary>
        public static double ComputeSurfaceRotation(XYDeformation deformation)
        {
            if (deformation == null) throw new ArgumentNullException(nameof(deformation));
            dic.XYDeformation d = deformation.Native;
            return d.Valid ? Math.Atan2(d.F10 - d.F01, d.F00 + d.F11) : double.NaN;
        }
    }
}
