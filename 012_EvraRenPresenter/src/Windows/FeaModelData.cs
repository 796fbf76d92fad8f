/*
 * Holds a triangle mesh for display: vertex positions, triangle index lists split into groups,
 * optional per-vertex scalar values with a description, and optional texture coordinates. Each
 * constructor fills these from a different source: camera-frame data, STL, VTK, PamStamp models or
 * a bare point set. Properties a source doesn't supply stay null. The camera-frame constructor
 * drops triangles that touch unusable vertices, compacts the surviving vertices into dense arrays
 * and renumbers the triangle indices to match. Later, only the positions can be replaced, and only
 * with an array of the same length, so the index lists stay correct.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Utilities;
using EvraRen.Utilities.Contracts;

namespace EvraRen.Presenter.Windows
{
    public class FeaModelData
    {
        /// <summary>
        /// Builds a mesh from per-vertex scene positions plus one reference array, one image array,
        /// one triangle list and one frame size per group. Triangles are kept only where all three
        /// corners are usable, and every kept vertex gets a texture coordinate taken from an image
        /// group.
        /// </summary>
        internal FeaModelData(DoublePoint[] scenePositions, DoublePoint[][] groupedReferencePositions, DoublePoint[][] groupedImagePositions, int[][] groupedTriangles, double?[] values, Size[] frameSizes)
        {
            if (scenePositions == null)
            {
                throw new ArgumentNullException(nameof(scenePositions));
            }

            if (groupedReferencePositions == null)
            {
                throw new ArgumentNullException(nameof(groupedReferencePositions));
            }

            if (groupedImagePositions == null)
            {
                throw new ArgumentNullException(nameof(groupedImagePositions));
            }

            if (groupedTriangles == null)
            {
                throw new ArgumentNullException(nameof(groupedTriangles));
            }

            if (values == null)
            {
                throw new ArgumentNullException(nameof(values));
            }

            if (frameSizes == null)
            {
                throw new ArgumentNullException(nameof(frameSizes));
            }

            // Every group's reference and image arrays run parallel to scenePositions, and every
            // per-group array has one entry per frame size, so a vertex index and a group index
            // are valid across all inputs.
            LegacyContract.Requires<ArgumentException>(groupedReferencePositions.All(referencePositions => scenePositions.Length == referencePositions.Length));
            LegacyContract.Requires<ArgumentException>(groupedReferencePositions.Length == frameSizes.Length);
            LegacyContract.Requires<ArgumentException>(groupedImagePositions.All(imagePositions => scenePositions.Length == imagePositions.Length));
            LegacyContract.Requires<ArgumentException>(groupedImagePositions.Length == frameSizes.Length);
            LegacyContract.Requires<ArgumentException>(scenePositions.Length == values.Length);

            // Triangle lists are flat runs of three vertex indices each, so their lengths must be
            // multiples of three.
            LegacyContract.Requires<ArgumentException>(groupedTriangles.All((triangles) => triangles.Length % 3 == 0));
            LegacyContract.Requires<ArgumentException>(groupedTriangles.Length == frameSizes.Length);

            // Only slots of kept vertices are filled. Other slots stay 0 but are never read,
            // because the remapping step only sees indices of kept triangles.
            var prunedIndexByOriginalIndex = new int[scenePositions.Length];
            var groupedTriangles2 = new List<int>[groupedTriangles.Length];
            var indices = new HashSet<int>();
            for (var i = 0; i < groupedTriangles.Length; i++)
            {
                groupedTriangles2[i] = new List<int>();

                var groupedVertexIndices = groupedTriangles[i];
                for (var j = 0; j < groupedVertexIndices.Length; j += 3)
                {
                    var index0 = groupedVertexIndices[j];
                    var index1 = groupedVertexIndices[j + 1];
                    var index2 = groupedVertexIndices[j + 2];

                    // A vertex is usable when its scene position is valid, at least one group has
                    // a valid image position for it, and it has a value.
                    bool IsValid(int k) => scenePositions[k].IsValid && groupedImagePositions.Any(imagePositions => imagePositions[k].IsValid) && values[k].HasValue;

                    // A single unusable corner drops the whole triangle, not just that vertex.
                    if (IsValid(index0) && IsValid(index1) && IsValid(index2))
                    {
                        groupedTriangles2[i].Add(index0);
                        groupedTriangles2[i].Add(index1);
                        groupedTriangles2[i].Add(index2);

                        // The set removes duplicates, so a vertex shared by several triangles or
                        // groups is stored once.
                        indices.Add(index0);
                        indices.Add(index1);
                        indices.Add(index2);
                    }
                }
            }

            this.Positions = new DoublePoint[indices.Count];
            this.TextureCoordinates = new PointF[indices.Count];
            this.Values = new double[indices.Count];
            var prunedIndex = 0;
            // Walking the original order keeps the vertices' relative order. For example, if
            // vertices {1, 4, 7} of 8 survive, they become 0, 1 and 2.
            for (var i = 0; i < scenePositions.Length; i++)
            {
                if (indices.Contains(i))
                {
                    prunedIndexByOriginalIndex[i] = prunedIndex;
                    this.Positions[prunedIndexByOriginalIndex[i]] = scenePositions[i];
                    this.Values[prunedIndexByOriginalIndex[i]] = values[i].GetValueOrDefault();

                    // Texture coordinates come from the first group whose reference and image
                    // positions are both valid for this vertex, or else from the first group whose
                    // image position is valid.
                    var imageGroups = Enumerable.Range(0, groupedImagePositions.Length).Where(g => groupedImagePositions[g][i].IsValid).ToArray();
                    // imageGroups is never empty here, because a kept vertex has a valid image
                    // position in some group. That makes imageGroups[0] a safe fallback when no
                    // group also has a valid reference position.
                    var j = imageGroups.Where(g => groupedReferencePositions[g][i].IsValid).DefaultIfEmpty(imageGroups[0]).First();
                    var imagePositions = groupedImagePositions[j];
                    var size = frameSizes[j];
                    // Divides pixel coordinates by the frame size. For example, (320, 120) in a
                    // 640×480 frame gives (0.5, 0.25). An empty frame size gives (0, 0).
                    this.TextureCoordinates[prunedIndexByOriginalIndex[i]] = size.IsEmpty ? new PointF() : new PointF((float)(imagePositions[i].X / size.Width), (float)(imagePositions[i].Y / size.Height));
                    prunedIndex++;
                }
            }

            // Translates each kept triangle's original vertex indices into the compacted
            // numbering, keeping the per-group split.
            this.GroupedIndices = groupedTriangles2.Select(item => item.Select(a => (uint)prunedIndexByOriginalIndex[a]).ToArray()).ToArray();
        }

        internal FeaModelData(StlParser stlParser)
        {
            if (stlParser == null)
            {
                throw new ArgumentNullException(nameof(stlParser));
            }

            // STL input gives positions and one index group only. Values and texture coordinates
            // stay null.
            this.Positions = stlParser.TriangleVertices.Select(item => new DoublePoint(item.X, item.Y, item.Z)).ToArray();
            this.GroupedIndices = new[] { stlParser.TriangleVertexIndices.ToArray() };
        }

        internal FeaModelData(VtkModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.Positions = model.Points.Select((a, id) =>
            {
                // An empty point becomes invalid unless a triangle refers to its index, so
                // referenced points keep their coordinates even when empty.
                if (a.IsEmpty && (model.Triangles == null || !model.Triangles.Contains(id)))
                {
                    return DoublePoint.Invalid;
                }

                return new DoublePoint(a.X, a.Y, a.Z);
            }).ToArray();
            // Without triangles, GroupedIndices is null and the model is a point set.
            this.GroupedIndices = model.Triangles != null ? new[] { model.Triangles.Select((int a) => (uint)a).ToArray() } : null;
            // Only the first value set is used, and its key becomes the description. With no value
            // sets, both stay null.
            this.Values = model.Values?.First().Value.ToArray();
            this.ValueDescription = model.Values?.First().Key;
        }

        internal FeaModelData(PamStampModel model)
        {
            if (model == null)
            {
                throw new ArgumentNullException(nameof(model));
            }

            this.Positions = model.Points.Select(item => new DoublePoint(item.X, item.Y, item.Z)).ToArray();
            this.GroupedIndices = new[] { model.TriangleIndices.Select((item) => (uint)item).ToArray() };
        }

        /// <summary>
        /// Builds a point set with no triangles. Values may be null, and every position must be
        /// valid.
        /// </summary>
        internal FeaModelData(DoublePoint[] positions, double[] values)
        {
            if (positions == null)
            {
                throw new ArgumentNullException(nameof(positions));
            }

            LegacyContract.Requires<ArgumentException>(values == null || positions.Length == values.Length);
            LegacyContract.Requires<ArgumentException>(positions.All(p => p.IsValid));

            this.Positions = positions;
            this.Values = values;
        }

        public DoublePoint[] Positions { get; private set; }

        public uint[][] GroupedIndices { get; }

        public PointF[] TextureCoordinates { get; }

        public double[] Values { get; }

        public string ValueDescription { get; internal set; }

        /// <summary>
        /// Swaps in new positions for the same vertices. Equal length and all-valid points keep the
        /// existing triangle indices, values and texture coordinates meaningful.
        /// </summary>
        internal void UpdatePositions(DoublePoint[] newPositions)
        {
            if (newPositions == null)
            {
                throw new ArgumentNullException(nameof(newPositions));
            }

            LegacyContract.Requires<ArgumentException>(newPositions.Length == this.Positions.Length);
            LegacyContract.Requires<ArgumentException>(newPositions.All(p => p.IsValid));

            this.Positions = newPositions;
        }
    }
}
