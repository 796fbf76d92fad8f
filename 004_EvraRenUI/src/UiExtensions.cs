using System;
using System.Collections.Generic;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.UI.Panels;
using EvraRen.Utilities;
using OpenGLCanvas3DProps.Overlays;

namespace EvraRen.UI
{
    /// <summary>
    /// Small helpers of the program's forms.
    /// </summary>
    internal static class UiExtensions
    {
        /// <summary>
        /// Whether the character may stand in a file name on its own (no invalid, control, dot or space character).
        /// </summary>
        public static bool IsFileSystemValidChar(this char c) => c.ToString().IsFileSystemValidName();

        /// <summary>
        /// The index of the last item that matches, or -1.
        /// </summary>
        public static int IndexOfLast<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            var items = source as IList<TSource> ?? source.ToList();
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (predicate(items[i]))
                {
                    return i;
                }
            }

            return -1;
        }
    
        /// <summary>
        /// The straight section line of a path: from the first to the last of its points that lie on the grid (each
        /// point at the weighted grid positions it is associated with); invalid when fewer than two do.
        /// </summary>
        public static DoubleLine GetSectionLine(this ISelectedPath path, IGridData gridData)
        {
            var locations = path.Points
                .Where(point => point != null && point.AssociatedGridPoints.All(id => id >= 0 && id < gridData.GridPoints.Length && gridData.GridPoints[id].IsValid))
                .Select(point => point.AssociatedGridPoints.Zip(point.AssociatedGridPointsWeights, (id, weight) => gridData.GridPoints[id] * weight)
                                      .Aggregate((sum, item) => sum + item))
                .ToArray();
            return locations.Length < 2 ? DoubleLine.Invalid : new DoubleLine(locations.First(), locations.Last());
        }

        /// <summary>
        /// Shows one line per section path in the overlay, named after the path; a path without a valid line is hidden.
        /// </summary>
        public static void ShowSectionLines(this ComponentsOverlay overlay, IList<ISelectedPath> paths, IGridData gridData)
        {
            int count = paths?.Count ?? 0;
            for (int i = 0; i < count; i++)
            {
                var line = paths[i].GetSectionLine(gridData);
                var lineComponent = overlay.Lines.AddOrModify(i);
                lineComponent.Name = paths[i].Name;
                lineComponent.Visible = line.IsValid;
                lineComponent.StartNode.Position = line.StartPoint.ToPointF3D();
                lineComponent.EndNode.Position = line.EndPoint.ToPointF3D();
            }

            overlay.Lines.TrimExcess(count);
        }
    }
}
