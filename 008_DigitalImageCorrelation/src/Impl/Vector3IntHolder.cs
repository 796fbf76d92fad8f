/*
 * Holds one static Vector3<int> field, which starts out with that type's default value.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Sobriety.Geometry;

namespace Impl
{
    internal struct Vector3IntHolder
    {
public static Vector3<int> DefaultVector3;
    }
}
