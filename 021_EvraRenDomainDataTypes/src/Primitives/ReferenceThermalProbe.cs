/*
 * Reference primitive for a single thermal probe point. The fixed flag is stored on CommonSource,
 * so a decorator and the primitive it wraps share it. A fixed probe contributes no points to
 * correlation. It supports displacement, temperature and TsaData value types in 2D and none in 3D.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Reference primitive representing a thermal probe.
    /// </summary>
    [DataContract(Name = "ThermalProbe")]
    public sealed class ReferenceThermalProbe : DecorableReferencePrimitive<ReferenceThermalProbe>, IFixablePoint, IPoint
    {
        /// <summary>
        /// Defaults to true, and OnValuesDeserializing also sets it to true before data is read, so
        /// data without an IsFixed entry loads as fixed.
        /// </summary>
        [DataMember(Name = "IsFixed")]
        private bool _isFixed = true;

        internal ReferenceThermalProbe(DoublePoint position)
        {
            // An invalid position is rejected at creation; Move later replaces it without this
            // check.
            if (!position.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", nameof(position));
            Position = position;
        }

        internal ReferenceThermalProbe(ReferenceThermalProbe primitiveToDecorate) : base(primitiveToDecorate)
        {
        }

        [DataMember(EmitDefaultValue = false)]
        public DoublePoint Position { get; private set; }

        public bool IsFixed
        {
            get => CommonSource._isFixed;
            set => CommonSource._isFixed = value;
        }

        public override PrimitiveType Type => PrimitiveType.ThermalProbe;

        internal override void Move(params DoublePoint[] locations)
        {
            // Only the first location is used; any further locations are ignored.
            if (locations == null || locations.Length < 1)
                throw new ArgumentException("locations");

            Position = locations[0];
        }

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // A fixed probe enqueues nothing, and an unfixed one enqueues exactly one point, so
            // readers of the queue must allow for both counts.
            if (!IsFixed)
                queue.Enqueue(Position);
        }

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal => GraphDataValueTypeExtensions.Displacements
            .Concat(GraphDataValueTypeExtensions.Temperatures)
            .Concat(GraphDataValueTypeExtensions.TsaData)
            .ToArray();

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D => new GraphDataValueType[0];

        [OnDeserializing]
        private void OnValuesDeserializing(StreamingContext context)
        {
            // DataContract deserialization skips field initializers, so the true default is set
            // here; a stored IsFixed value then overwrites it.
            IsFixed = true;
        }
    }
}
