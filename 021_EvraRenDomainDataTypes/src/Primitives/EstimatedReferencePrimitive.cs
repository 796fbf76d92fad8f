/*
 * Adds decorator support and shared perspective-transform estimates on top of
 * ReferencePrimitiveBase. A decorator wraps another primitive of the same type, and CommonSource
 * follows the chain to the instance that decorates nothing, so every decorator reads that
 * instance's estimates. Only a non-decorator allocates estimates, through ReinitEstimates.
 * Deserialization callbacks convert two legacy layouts: a CommonSource reference becomes the
 * decorated primitive, and a non-nullable estimates array becomes a nullable one.
 */
namespace EvraRen.Domain.DataTypes.Primitives
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Runtime.Serialization;

    [DataContract]
    public abstract class DecorableReferencePrimitive<TThisType> : ReferencePrimitiveBase
        where TThisType : DecorableReferencePrimitive<TThisType>
    {
        [DataMember(Name = "CommonSource", EmitDefaultValue = false)]
        private TThisType? _legacyCommonSource;

        [DataMember(Name = "DecoratedPrimitive", EmitDefaultValue = false)]
        private TThisType? _decoratedPrimitive;

        protected DecorableReferencePrimitive()
        {
        }

        protected DecorableReferencePrimitive(TThisType primitiveToDecorate)
            : base(primitiveToDecorate)
        {
            this._decoratedPrimitive = primitiveToDecorate ?? throw new ArgumentNullException(nameof(primitiveToDecorate));
        }

        /// <summary>
        /// Recurses until it reaches an instance that decorates nothing; e.g. when C decorates B
        /// and B decorates A, both C and B resolve to A.
        /// </summary>
        protected TThisType CommonSource => this.IsDecorator ? this._decoratedPrimitive!.CommonSource : (TThisType)this;

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (this._legacyCommonSource is null)
            {
                return;
            }

            // A legacy self-reference marked an undecorated primitive, so only a reference to
            // another instance becomes the decorated primitive.
            if (!ReferenceEquals(this._legacyCommonSource, this))
            {
                this._decoratedPrimitive = this._legacyCommonSource;
            }

            this._legacyCommonSource = default;
        }
    }

    [DataContract]
    public abstract class EstimatedReferencePrimitive<TThisType> : DecorableReferencePrimitive<TThisType>, IEstimated, ICorrelationEstimated
        where TThisType : EstimatedReferencePrimitive<TThisType>
    {
        [DataMember(Name = "Estimates", EmitDefaultValue = false)]
        private PerspectiveTransformMatrix[]? _legacyEstimates;

        [DataMember(Name = "EstimatesV2", EmitDefaultValue = false)]
        private PerspectiveTransformMatrix?[]? _estimates;

        protected EstimatedReferencePrimitive(int numberOfEstimates)
        {
            this.ReinitEstimates(numberOfEstimates);
        }

        protected EstimatedReferencePrimitive(TThisType primitiveToDecorate)
            : base(primitiveToDecorate)
        {
        }

        public IReadOnlyList<PerspectiveTransformMatrix?> Estimates => this.CommonSource._estimates!;

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (this.CommonSource._legacyEstimates is not null)
            {
                // Invalid legacy matrices become null entries; e.g. [valid A, invalid B] becomes
                // [A, null].
                this.CommonSource._estimates = this.CommonSource._legacyEstimates.Select(item => item.IsValid? item : new PerspectiveTransformMatrix?()).ToArray();
                this.CommonSource._legacyEstimates = null;
            }
        }

        /// <summary>
        /// Writes to this instance's own array, so a decorator, which never allocates one, throws;
        /// an index outside the array throws IndexOutOfRangeException.
        /// </summary>
        public void SetEstimate(int index, PerspectiveTransformMatrix? value)
        {
            if (this._estimates == null)
            {
                throw new System.InvalidOperationException("The instance does not own any estimate!");
            }

            this._estimates[index] = value;
        }

        /// <summary>
        /// Enqueues every estimate in index order, null entries included.
        /// </summary>
        public virtual void AppendCorrelationEstimates(Queue<PerspectiveTransformMatrix?> queue, bool includeSeparatelyCorrelatedPoints)
        {
            foreach (var item in this.Estimates)
            {
                queue.Enqueue(item);
            }
        }

        protected void ReinitEstimates(int numberOfEstimates)
        {
            if (this.IsDecorator)
            {
                throw new InvalidOperationException("Owning estimates by decorator instances is not supported!");
            }

            // The same length keeps the existing estimates; any other length replaces them with an
            // all-null array, e.g. going from 3 to 5 drops all three values.
            if (this._estimates != null && this._estimates.Length == numberOfEstimates)
            {
                return;
            }

            this._estimates = new PerspectiveTransformMatrix?[numberOfEstimates];
        }
    }
}
