using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace DigitalImageCorrelation
{
    public class DeformationComputer
    {
        /// <summary>
        /// The type has no state, so construction does nothing.
        /// </summary>
        public DeformationComputer()
        {
        }

        /// <summary>
        /// In-plane deformation of a point group from its reference and current positions.
        /// </summary>
        unsafe public static XYDeformation ComputeInXY(Point3<double>[] referencePoints, Point3<double>[] currentPoints, DeformationComputationParams parameters)
        {
            dic.DeformationComputationParams native;
            return new XYDeformation(dic.DeformationComputer.ComputeInXY(referencePoints, currentPoints, parameters.ToNativeInto(&native)));
        }

        /// <summary>
        /// Deformation of the surface through a point group from its reference and current positions.
        /// </summary>
        unsafe public static SurfaceDeformation ComputeInSurface(Point3<double>[] referencePoints, Point3<double>[] currentPoints, DeformationComputationParams parameters)
        {
            dic.DeformationComputationParams native;
            return new SurfaceDeformation(dic.DeformationComputer.ComputeInSurface(referencePoints, currentPoints, parameters.ToNativeInto(&native)));
        }
    }
}
