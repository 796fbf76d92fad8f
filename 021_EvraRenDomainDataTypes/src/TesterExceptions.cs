namespace EvraRen.Domain.DataTypes
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using DigitalImageCorrelation;
    using Geometry;
    using Sobriety.Geometry;

    /// <summary>
    /// Provides definition of the DIC triangle and related extensions.
    /// </summary>
    public static class DicTrianglesExtensions
    {
        /// <summary>
        /// Filters the triangles in the input <see cref="IEnumerable{T}"/> based on the vertex validities.
        /// </summary>
        /// <param name="triangles">Input enumerable of triangles.</param>
        /// <param name="vertexValidities">Validities of the vertices.</param>
        /// <returns>The enumerable of the valid triangles.</returns>
        public static IEnumerable<Vector3<int>> FilterTriangles(
            this IEnumerable<Vector3<int>> triangles,
            IList<bool> vertexValidities)
        {
            // Only triangles is checked; a null vertexValidities throws NullReferenceException
            // here instead.
            if (triangles == null)
            {
                throw new ArgumentNullException(nameof(triangles));
            }

            // A triangle whose index is negative or past the validity list is dropped instead of
            // throwing. The range checks come before the indexer in the same && chain, so
            // short-circuiting keeps out-of-range indices from being looked up.
            int elementCount = vertexValidities.Count;

            // Filtering is deferred: vertexValidities is read when the result is enumerated, but
            // elementCount was fixed now, so a list that shrinks in between can throw.
            return triangles.Where(
                t => t.X >= 0 && t.X < elementCount &&
                     t.Y >= 0 && t.Y < elementCount &&
                     t.Z >= 0 && t.Z < elementCount &&
                     vertexValidities[t.X] &&
                     vertexValidities[t.Y] &&
                     vertexValidities[t.Z]);
        }
    }

    /// <summary>
    /// Contains extension methods for types from the Tester project.
    /// </summary>
    public static class OtherDicExtensions
    {
        /// <summary>
        /// Converts the <see cref="System.Drawing.Size"/> instance to a <see cref="TemplateSize"/> instance with the same values.
        /// </summary>
        /// <param name="size">The size instance to be converted.</param>
        /// <returns>The converted instance.</returns>
        public static TemplateSize ToTemplateSize(this System.Drawing.Size size)
        {
            // Width and height are passed through unchanged, with no check for zero or negative
            // values.
            return new TemplateSize(size.Width, size.Height);
        }
    }
}
