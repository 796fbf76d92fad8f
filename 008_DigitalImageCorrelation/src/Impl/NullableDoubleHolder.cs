/*
 * Holds one static nullable double field, which starts out null.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace Impl
{
    internal struct NullableDoubleHolder
    {
public static double? NullDouble;
    }
}
