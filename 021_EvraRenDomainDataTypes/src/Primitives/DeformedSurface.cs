/*
 * Stores the measured state of one surface polygon, meaning its deformed vertex positions plus
 * tables of averages and vectors. Vertices are exchanged with the caller through queues: they are
 * appended in vertex order and consumed in the same order, so each call takes exactly as many
 * points as the reference polygon had vertices. After deserialization it fills in missing tables
 * and converts strain averages stored in the older form, once. GetGraphData turns nine strain
 * averages into graph units.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.Primitives;
using EvraRen.Domain.DataTypes.TrackedData;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Surface tracked data.
    /// </summary>
    [DataContract(Name = "S")]
    public sealed class DeformedSurface : DeformedPrimitiveBase, IPolygon, IMeasuredOnce
    {
        /// <summary>
        /// The short serialized names are the stored keys, so renaming them breaks reading existing
        /// data; the array length is fixed at construction and only its elements change.
        /// </summary>
        [DataMember(Name = "Ver")] readonly DoublePoint[] _vertices;
        /// <summary>
        /// The initializer sets true for new objects, but the serializer skips initializers, so
        /// data without this member reads as false and triggers the legacy correction below.
        /// </summary>
        [DataMember(Name = "LSC")] bool _legacyStrainsCorrected = true;

        internal DeformedSurface(ReferenceSurface refArea, DeformedPrimitiveCategory primitiveCategory)
        {
            // Copied image primitives start with the reference polygon's vertices; other
            // categories get an array of default points of the same length, to be filled by a
            // later update.
            _vertices = primitiveCategory == DeformedPrimitiveCategory.CopiedImagePrimitive ? refArea.Polygon.Vertices.ToArray() : new DoublePoint[refArea.Polygon.Vertices.Count];
            Averages = new TableOfAverages();
            Vectors = new TableOfVectors();
        }

        /// <summary>
        /// Average values
        /// </summary>
        [DataMember(Name = "A")]
        public TableOfAverages Averages { get; set; }

        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            if (null == Averages)
                Averages = new TableOfAverages();
            if (null == Vectors)
                Vectors = new TableOfVectors();

            // After conversion the flag is set, so data saved again is not converted a second
            // time.
            if (!_legacyStrainsCorrected)
            {
                Averages.UpdateLegacyStrainValues();
                _legacyStrainsCorrected = true;
            }
        }

        /// <summary>
        /// Correlated vertex coordinates of Surface [POINTS]
        /// </summary>
        public IReadOnlyList<DoublePoint> Vertices => _vertices;

        /// <summary>
        /// Vector values
        /// </summary>
        [DataMember(Name = "Vec")]
        public TableOfVectors Vectors { get; set; }

        public override PrimitiveType Type => PrimitiveType.Surface;

        /// <summary>
        /// This is also true for a surface with no vertices, since All on an empty sequence returns
        /// true.
        /// </summary>
        public override bool IsValid => Vertices.All(item => item.IsValid);

        internal override void UpdateCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            UpdatePoints(queue);
        }

        /// <summary>
        /// Discards one queue entry per vertex without storing it, so the entries meant for later
        /// primitives stay aligned.
        /// </summary>
        internal override void UpdateStandardDeviations(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints)
        {
            for (var n = 0; n < _vertices.Length; ++n) queue.Dequeue();
        }

        internal override void AppendAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            foreach (var point in Vertices) queue.Enqueue(point);
        }

        internal override void UpdateAllMeasuredPoints(Queue<DoublePoint> queue, bool reasonIsMotionRemoval)
        {
            UpdatePoints(queue);
        }

        /// <summary>
        /// Overwrites vertices in order; Queue.Dequeue throws InvalidOperationException if the
        /// queue holds fewer points than there are vertices.
        /// </summary>
        void UpdatePoints(Queue<DoublePoint> queue)
        {
            for (var n = 0; n < _vertices.Length; ++n) _vertices[n] = queue.Dequeue();
        }

        /// <summary>
        /// Vectors are not part of the result; each unit takes its value from Averages for the same
        /// strain type.
        /// </summary>
        internal override IList<PrimitiveGraphDataUnit> GetGraphData(ReferencePrimitiveBase refPrimitiveInfo, DeformedPrimitiveBase refPrimitiveData, IHelperConstantProvider constantProvider)
        {
            return new PrimitiveGraphDataUnit[]
            {
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainE1), GraphDataValueType.StrainE1, refPrimitiveInfo, GraphDataSelectorType.None),
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainE2), GraphDataValueType.StrainE2, refPrimitiveInfo, GraphDataSelectorType.None),
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainE3), GraphDataValueType.StrainE3, refPrimitiveInfo, GraphDataSelectorType.None),

                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainExx), GraphDataValueType.StrainExx, refPrimitiveInfo, GraphDataSelectorType.None),
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainEyy), GraphDataValueType.StrainEyy, refPrimitiveInfo, GraphDataSelectorType.None),
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainExy), GraphDataValueType.StrainExy, refPrimitiveInfo, GraphDataSelectorType.None),
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainExz), GraphDataValueType.StrainExz, refPrimitiveInfo, GraphDataSelectorType.None),
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainEyz), GraphDataValueType.StrainEyz, refPrimitiveInfo, GraphDataSelectorType.None),
                new PrimitiveGraphDataUnit(Averages.Get(GraphDataValueType.StrainEzz), GraphDataValueType.StrainEzz, refPrimitiveInfo, GraphDataSelectorType.None),
            };
        }
    }
}
