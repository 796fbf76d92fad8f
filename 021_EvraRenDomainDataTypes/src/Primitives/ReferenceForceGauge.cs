namespace EvraRen.Domain.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using GraphData;
    using Geometry;
    using TrackedData;

    /// <summary>
    /// Represents a reference (SINGLE-USE) reference force gauge primitive.
    /// </summary>
    [DataContract(Name = "ForceGauge")]
    public sealed class ReferenceForceGauge : EstimatedReferencePrimitive<ReferenceForceGauge>, ILockableLine, IFixableLine, ILine, IStressableLine
    {
        #region Fields

        /// <summary>
        /// See <see cref="IsStartPointFixed"/>.
        /// </summary>
        [DataMember(Name = "IsStartPointFixed", EmitDefaultValue = false)]
        private bool _isStartPointFixed;

        /// <summary>
        /// See <see cref="IsEndPointFixed"/>.
        /// </summary>
        [DataMember(Name = "IsEndPointFixed", EmitDefaultValue = false)]
        private bool _isEndPointFixed;

        /// <summary>
        /// See <see cref="IsLengthAndRotationLocked"/>.
        /// </summary>
        [DataMember(Name = "IsLengthAndRotationLocked", EmitDefaultValue = false)]
        private bool _isLengthAndRotationLocked;

        /// <summary>
        /// See <see cref="Stiffness"/>.
        /// </summary>
        [DataMember(Name = "Stiffness")]
        private double _stiffness;

        /// <summary>
        /// See <see cref="CrossSectionArea"/>.
        /// </summary>
        [DataMember(Name = "CrossSectionArea", EmitDefaultValue = false)]
        private double _crossSectionArea;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceForceGauge"/> class.
        /// </summary>
        /// <param name="startPos">The start point of the gauge.</param>
        /// <param name="endPos">The end point of the gauge.</param>
        internal ReferenceForceGauge(DoublePoint startPos, DoublePoint endPos) : base(2)
        {
            // Both points must be valid at construction; a deformed copy takes its fixed points
            // straight from this line, so an invalid point here would feed an invalid fixed point
            // into every frame.
            if (!startPos.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", "startPos");

            if (!endPos.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", "endPos");

            // Stiffness goes through the property and so through CommonSource, which for a freshly
            // built gauge is presumably this instance.
            this.Line = new DoubleLine(startPos, endPos);
            // The spring constant starts at 10; force is Stiffness times the change in length, so
            // a stiffness of zero would make every force reading zero.
            this.Stiffness = 10d;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceForceGauge"/> class
        /// that decorates the given primitive.
        /// </summary>
        /// <param name="primitiveToDecorate">The primitive to decorate.</param>
        internal ReferenceForceGauge(ReferenceForceGauge primitiveToDecorate) : base(primitiveToDecorate)
        {
            // Constructed via factory. Do not add logic here!
        }

        #endregion

        #region Overriden Members

        /// <inheritdoc />
        public override void AppendCorrelationEstimates(Queue<PerspectiveTransformMatrix?> queue, bool includeSeparatelyCorrelatedPoints)
        {
            // Estimates are queued in the same start-then-end order and with the same fixed-point
            // skips as AppendCorrelablePoints, so the estimate queue stays in step with the point
            // queue.
            if (!this.IsStartPointFixed)
                queue.Enqueue(this.Estimates[0]);

            if (!this.IsEndPointFixed)
                queue.Enqueue(this.Estimates[1]);
        }

        #endregion

        #region IReferencePrimitive members

        /// <inheritdoc/>
        public override PrimitiveType Type { get { return PrimitiveType.ForceGauge; } }
        #endregion

        #region IMovablePrimitive members

        /// <inheritdoc />
        internal override void Move(params DoublePoint[] locations)
        {
            // A gauge needs exactly a start and an end; any entries after the second are ignored.
            if (locations == null || locations.Length < 2)
                throw new ArgumentException("locations");

            this.Line = new DoubleLine(locations[0], locations[1]);
        }
        #endregion

        #region IGraphDataPrimitive members
        /// <inheritdoc />
        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            // 2D and 3D reads support the same value types for a gauge.
            get { return this.SupportedGraphDataValueTypes3D; }
        }

        /// <inheritdoc />
        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                // A new array is returned on each call, so a caller that changes it does not
                // change the gauge.
                return new []
                {
                    GraphDataValueType.Force,
                    GraphDataValueType.Stress,
                    GraphDataValueType.TrueStress
                };
            }
        }

        #endregion
        #region Public Properties

        /// <summary>
        /// Gets the line of the force gauge.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoubleLine Line { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating whether the start point of the <see cref="Line"/> is fixed.
        /// </summary>
        /// <remarks>
        /// A fixed point is invariant during correlation, but still used for computation.
        /// </remarks>
        public bool IsStartPointFixed
        {
            // The flags are read from and written to CommonSource, so a decorating instance shares
            // them with the primitive it decorates.
            get { return this.CommonSource._isStartPointFixed; }
            set { this.CommonSource._isStartPointFixed = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the end point of the <see cref="Line"/> is fixed.
        /// </summary>
        /// <remarks>
        /// A fixed point is invariant during correlation, but still used for computation.
        /// </remarks>
        public bool IsEndPointFixed
        {
            get { return this.CommonSource._isEndPointFixed; }
            set { this.CommonSource._isEndPointFixed = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the length and rotation of the <see cref="Line"/> is locked
        /// during real-time correlation.
        /// </summary>
        /// <remarks>
        /// This flag has no effect during correlation or computation.
        /// </remarks>
        public bool IsLengthAndRotationLocked
        {
            get { return this.CommonSource._isLengthAndRotationLocked; }
            set { this.CommonSource._isLengthAndRotationLocked = value; }
        }

        /// <summary>
        /// Gets or sets the spring constant of the force gauge.
        /// </summary>
        /// <remarks>
        /// Must be a valid, positive, non-zero number.
        /// </remarks>
        public double Stiffness
        {
            // No check is made here; keeping the value positive is up to the caller.
            get { return this.CommonSource._stiffness; }
            set { this.CommonSource._stiffness = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating the cross-section area of the force gauge subjected to stress.
        /// </summary>
        /// <remarks>
        /// This value must be non-negative and is optional. An invalid value invalidates all
        /// stress data (<see cref="GraphDataValueType.Stress"/> and <see cref="GraphDataValueType.TrueStress"/>).
        /// </remarks>
        public double CrossSectionArea
        {
            get { return this.CommonSource._crossSectionArea; }
            set { this.CommonSource._crossSectionArea = value; }
        }

        #endregion

        #region Internal Members

        /// <inheritdoc />
        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // A fixed point is left out of the queue. DeformedForceGauge.UpdateCorrelablePoints
            // dequeues with the same rule, so the two must skip the same points in the same order.
            if (!this.IsStartPointFixed)
                queue.Enqueue(this.Line.StartPoint);

            if (!this.IsEndPointFixed)
                queue.Enqueue(this.Line.EndPoint);
        }

        #endregion
    }
}
