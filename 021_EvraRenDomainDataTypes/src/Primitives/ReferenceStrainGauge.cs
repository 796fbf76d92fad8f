/*
 * Reference-state strain gauge defined by four quad corners and a center, plus settings for its
 * vector overlay and a strain tensor type. The settings properties read and write the fields of
 * CommonSource rather than this instance. Quad and Center are kept per instance, and the decorator
 * constructor copies them from the decorated gauge. AppendCorrelablePoints always emits five
 * points, corners then center, which DeformedStrainGauge consumes in the same order.
 * Deserialization replaces an obsolete tensor type with LagrangianFinite.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using System.Linq;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// Reference Strain gauge primitive class.
    /// </summary>
    [DataContract(Name = "StrainGauge")]
    public sealed class ReferenceStrainGauge : DecorableReferencePrimitive<ReferenceStrainGauge>, IQuad, IVectorInfo
    {
        #region Data Members

        [DataMember(Name = "Width", EmitDefaultValue = false)] private double _width;

        [DataMember(Name = "Height", EmitDefaultValue = false)] private double _height;

        [DataMember(Name = "Rotation", EmitDefaultValue = false)] private double _rotation;

        [DataMember(Name = "KeepAspectRatio", EmitDefaultValue = false)] private bool _keepAspectRatio;

        [DataMember(Name = "HideVectors", EmitDefaultValue = false)] private bool _hideVectors;

        /// <summary>
        /// The initializer applies to constructed gauges; deserialized values are checked for
        /// obsolete members in OnValuesDeserialized.
        /// </summary>
        [DataMember(Name = "TensorType")] private EnhancedTensorType _tensorType = EnhancedTensorType.LagrangianFinite;

        #endregion

        #region Constructors

        internal ReferenceStrainGauge(DoublePoint position0, DoublePoint positionX, DoublePoint positionY, DoublePoint positionXy, double size)
        {
            // Each corner is checked separately so the exception names the offending parameter.
            if (!position0.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", "position0");
            if (!positionX.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", "positionX");
            if (!positionY.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", "positionY");
            if (!positionXy.IsValid)
                throw new ArgumentException("Reference primitives must be valid upon creation!", "positionXy");

            Quad = new DoubleQuad(position0, positionX, positionY, positionXy);

            var points = new[] { Quad.Point0, Quad.PointX, Quad.PointY, Quad.PointXy };
            // Center is derived only here; Move later replaces Quad but leaves Center unchanged.
            Center = points.Average();

            // Width and Height both start at the given size, with aspect ratio locked and vectors
            // hidden; these setters write to CommonSource.
            Width = Height = size;
            KeepAspectRatio = true;
            HideVectors = true;
        }

        internal ReferenceStrainGauge(ReferenceStrainGauge primitiveToDecorate)
            : base(primitiveToDecorate)
        {
            // Quad and Center are per-instance copies taken from the decorated gauge, unlike the
            // settings, which go through CommonSource.
            Quad = primitiveToDecorate.Quad;
            Center = primitiveToDecorate.Center;
        }

        #endregion

        #region Implementation of IQuad

        [DataMember]
        public DoubleQuad Quad { get; private set; }

        [DataMember]
        public DoublePoint Center { get; internal set; }

        #endregion

        #region Implementation of IVectorInfo

        public double Width
        {
            get { return CommonSource._width; }
            internal set { CommonSource._width = value; }
        }

        public double Height
        {
            get { return CommonSource._height; }
            internal set { CommonSource._height = value; }
        }

        public double Rotation
        {
            get { return CommonSource._rotation; }
            internal set { CommonSource._rotation = value; }
        }

        public bool KeepAspectRatio
        {
            get { return CommonSource._keepAspectRatio; }
            set { CommonSource._keepAspectRatio = value; }
        }

        public bool HideVectors
        {
            get { return CommonSource._hideVectors; }
            set { CommonSource._hideVectors = value; }
        }

        public EnhancedTensorType TensorType
        {
            get { return CommonSource._tensorType; }
            set { CommonSource._tensorType = value; }
        }

        #endregion

        #region Implementation of ReferencePrimitiveBase

        public override PrimitiveType Type
        {
            get { return PrimitiveType.StrainGauge; }
        }

        internal override void Move(params DoublePoint[] locations)
        {
            // Four corners are required, in Point0, PointX, PointY, PointXy order; extra locations
            // are ignored and Center is not recomputed.
            if (locations == null || locations.Length < 4)
                throw new ArgumentException("locations");

            Quad = new DoubleQuad(locations[0], locations[1], locations[2], locations[3]);
        }

        internal override void AppendCorrelablePoints(Queue<DoublePoint> queue, bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            // Both flags are ignored: all five points are enqueued every time, and
            // DeformedStrainGauge dequeues exactly five in this order.
            queue.Enqueue(Quad.Point0);
            queue.Enqueue(Quad.PointX);
            queue.Enqueue(Quad.PointY);
            queue.Enqueue(Quad.PointXy);
            queue.Enqueue(Center);
        }

        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get
            {
                // Strains plus the two Poisson ratios, sorted by enum value so the result does not
                // depend on the concatenation order.
                return GraphDataValueTypeExtensions.Strains.Concat(new[] { GraphDataValueType.PoissonRatioXy, GraphDataValueType.PoissonRatioYx })
                    .OrderBy(item => item).ToArray();
            }
        }

        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get { return new GraphDataValueType[] { }; }
        }

        #endregion

        #region De-Serialization

        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            // Only the non-decorator instance corrects the field, since TensorType is read and
            // written through CommonSource.
            if (!IsDecorator && _tensorType.IsEnumObsolete())
                _tensorType = EnhancedTensorType.LagrangianFinite;
        }

        #endregion
    }
}
