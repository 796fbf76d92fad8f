/*
 * Describes a single-point calibration probe in the reference image: a position that must be valid
 * when created and can later be moved, and a fixed flag that decides whether the point joins
 * correlation. Its 2D graph data covers displacements and temperatures; its 3D data covers
 * displacements only.
 */
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Primitives
{
    [DataContract(Name = "CalibrationProbe")]
    public sealed class ReferenceCalibrationProbe : EstimatedReferencePrimitive<ReferenceCalibrationProbe>, IFixablePoint, IPoint
    {
        [DataMember(EmitDefaultValue = false)]
        public DoublePoint Position { get; private set; }

        [DataMember(Name = "IsFixed", EmitDefaultValue = false)]
        private bool _isFixed;

        /// <summary>
        /// The flag is read and written on CommonSource rather than on this instance, so every
        /// instance sharing that source sees one value.
        /// </summary>
        public bool IsFixed
        {
            get { return CommonSource._isFixed; }
            set { CommonSource._isFixed = value; }
        }

        /// <summary>
        /// An invalid position is rejected, so a new probe always starts at a valid point.
        /// </summary>
        internal ReferenceCalibrationProbe(DoublePoint position)
            :base(1)
        {
            if (!position.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", nameof(position));

            Position = position;
        }

        internal ReferenceCalibrationProbe(ReferenceCalibrationProbe primitiveToDecorate)
            : base(primitiveToDecorate)
        {
        }

        public override PrimitiveType Type
        {
            get { return PrimitiveType.CalibrationProbe; }
        }

        #region Implementation of IMovablePrimitive

        /// <summary>
        /// At least one location is required; only the first is used and any extra entries are
        /// ignored.
        /// </summary>
        internal override void Move(params DoublePoint[] locations)
        {
            if (locations == null || locations.Length < 1)
                throw new ArgumentException("locations");

            Position = locations[0];
        }

        #endregion Implementation of IMovablePrimitive

        #region Implementation of ICorrelablePrimitive

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue,
            bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // A fixed probe adds nothing to the queue, so the number of queued points depends on
            // IsFixed.
            if (!IsFixed)
                queue.Enqueue(Position);
        }

        #endregion Implementation of ICorrelablePrimitive

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get
            {
                // At 2d level, calibration probes add in computed temperature data

                return GraphDataValueTypeExtensions.Displacements.Concat(GraphDataValueTypeExtensions.Temperatures).ToArray();
            }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D =>
            GraphDataValueTypeExtensions.Displacements;
    }
}
