/*
 * Holds one static nullable Point3<double> field, which starts out null.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace Impl
{
    internal struct NullablePoint3DHolder
    {
public static Point3<double>? NullPoint;
    }
}
