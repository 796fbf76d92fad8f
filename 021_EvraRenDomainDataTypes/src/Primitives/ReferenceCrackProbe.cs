using System;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;

namespace EvraRen.Domain.DataTypes.Primitives
{
    /// <summary>
    /// A <see cref="ReferencePrimitiveBase"/> that represents a crack probe on the reference image.
    /// </summary>
    [DataContract(Name="CrackProbe")]
    public sealed class ReferenceCrackProbe : ReferencePrimitiveBase, ILine, ICrackInfo
    {
        /// <summary>
        /// Stays true for new probes. Only data that explicitly stores false goes through the
        /// percent conversion on load.
        /// </summary>
        [DataMember(Name = "LegacyStrainCorrected", EmitDefaultValue = false)]
        private bool _legacyStrainCorrected = true;
        #region Class Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceCrackProbe"/> class.
        /// </summary>
        /// <param name="startPos">The start position of this crack probe.</param>
        /// <param name="endPos">The end position of this crack probe.</param>
        public ReferenceCrackProbe(DoublePoint startPos, DoublePoint endPos)
        {
            // Each endpoint is checked on its own, so the exception names the first invalid
            // argument.
            if (!startPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "startPos");
            }

            if (!endPos.IsValid)
            {
                throw new ArgumentException("Reference primitives must be valid upon creation!", "endPos");
            }

            Axis = new DoubleLine(startPos, endPos);
            // The same defaults used during deserialization are applied here, so new probes start
            // with a distance of 10 and a threshold of 0.01.
            SetDefaults(default(StreamingContext));
        }
        #endregion

        #region Properties

        /// <inheritdoc />
        public override PrimitiveType Type { get { return PrimitiveType.CrackProbe; } }

        /// <inheritdoc />
        protected override GraphDataValueType[] SupportedGraphDataValueTypes2DInternal
        {
            get
            {
                // Only length and angle change types are offered in 2D. Nothing is offered in 3D.
                return new [] { GraphDataValueType.LengthEuclidean, GraphDataValueType.AngleChangeDegrees, GraphDataValueType.AngleChangeRadians };
            }
        }

        /// <inheritdoc />
        public override GraphDataValueType[] SupportedGraphDataValueTypes3D
        {
            get
            {
                return new GraphDataValueType[0];
            }
        }
        #endregion

        #region Class Methods

        /// <inheritdoc />
        internal override void Move(params DoublePoint[] locations)
        {
            // Only the first two locations are used, as start and end. Any extra entries are
            // ignored.
            if (locations == null || locations.Length < 2)
            {
                throw new ArgumentException("locations");
            }

            Axis = new DoubleLine(locations[0], locations[1]);
        }

        /// <inheritdoc />
        internal override void AppendCorrelablePoints(System.Collections.Generic.Queue<DoublePoint> queue,
            bool includeSeparatelyCorrelatedPoints, bool invalidateEstimatedPoints)
        {
            
        }
        #endregion

        /// <summary>
        /// Gets the axis.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public DoubleLine Axis { get; private set; }

        /// <summary>
        /// Gets or sets a value indicating the crack detection method.
        /// </summary>
        [DataMember]
        public CrackDetectionMethod DetectionMethod { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to avoid measuring the decreasing length of a crack.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool PreventShortening { get; set; }

        /// <summary>
        /// Gets or sets the angle measurement distance.
        /// </summary>
        [DataMember]
        public double AngleMeasurementDistance { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether to use a stricter grow direction calculation for crack probes.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public bool StrictGrowDirection { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the crack detection threshold.
        /// </summary>
        [DataMember]
        public double CrackStrainThreshold { get; set; }

        /// <summary>
        /// Gives the ILine view of the probe through its axis.
        /// </summary>
        DoubleLine ILine.Line { get { return Axis; } }

        /// <summary>
        /// Deserialization skips the constructor, so these defaults keep values that are missing
        /// from older data. Stored values then overwrite them.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            AngleMeasurementDistance = 10.0;
            CrackStrainThreshold = 0.01;
        }

        /// <summary>
        /// Stored thresholds marked false were saved in percent, so 1.0 becomes 0.01. Setting the
        /// flag afterwards keeps the value from being scaled twice.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            //old threshold was supplied as %
            if (_legacyStrainCorrected)
            {
                return;
            }

            CrackStrainThreshold *= 0.01;
            _legacyStrainCorrected = true;
        }
    }
}
