namespace EvraRen.Domain.DataTypes
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Runtime.Serialization;
    using DigitalImageCorrelation.PatternFinding;
    using Geometry;
    using Settings;
    using Sobriety.Geometry;
    using Utilities;

    /// <summary>
    /// Extends the <see cref="LineDetectorOptions"/> with line length mm properties.
    /// This class is used throughout the Tester as it is easier to aggregate the options. And only
    /// at preprocessing stage the <see cref="LineDetectorOptions"/> instance is created from <see cref="ExtendedLineDetectorOptions"/>.
    /// </summary>
    [DataContract]
    public class ExtendedLineDetectorOptions : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// Minimum line length, mm.
        /// </summary>
        [DataMember(Name = "MinLineLengthMm")]
        private double _minLineLengthMm;

        /// <summary>
        /// Maximum line length, mm.
        /// </summary>
        [DataMember(Name = "MaxLineLengthMm")]
        private double _maxLineLengthMm;

        /// <summary>
        /// Initializes a new instance of the <see cref="ExtendedLineDetectorOptions"/> class using the default values
        /// from <see cref="LineDetectorOptions"/>.
        /// </summary>
        public ExtendedLineDetectorOptions()
        {
            // Pixel defaults come from the base options. The mm lengths start with the same
            // numbers as the pixel lengths, with no unit conversion, e.g. a default of 20 px gives
            // 20 mm.
            this.SetFromBaseOptions(new LineDetectorOptions());
            this.MinLineLengthMm = this.MinLineLength;
            this.MaxLineLengthMm = this.MaxLineLength;
        }

        /// <summary>
        /// Gets or sets the minimum line length, px. Hidden from the Settings window, see <see cref="MinLineLengthMm"/>.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public int MinLineLength { get; set; }

        /// <summary>
        /// Gets or sets the maximum line length, px. Hidden from the Settings window, see <see cref="MaxLineLengthMm"/>.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public int MaxLineLength { get; set; }

        /// <summary>
        /// Gets or sets the line orientation.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, nameof(Properties.Settings.lineDirection))]
        [LocalizedDescription(ResourceType.Settings, nameof(Properties.Settings.lineDirectionDesc))]
        public LocalizedOrientation Direction { get; set; }

        /// <summary>
        /// Gets or sets the line count [1, 4].
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, nameof(Properties.Settings.lineCount))]
        [LocalizedDescription(ResourceType.Settings, nameof(Properties.Settings.lineCountDesc))]
        public int Count { get; set; }

        /// <summary>
        /// Gets or sets the center of the line, px.
        /// </summary>
        [DataMember]
        [TypeConverter(typeof(StructExpandableObjectConverter))]
        [LocalizedDisplayName(ResourceType.Settings, nameof(Properties.Settings.lineCenter))]
        [LocalizedDescription(ResourceType.Settings, nameof(Properties.Settings.lineCenterDesc))]
        public PointF Center { get; set; }

        /// <summary>
        /// Gets or sets the minimum line length, mm.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, nameof(Properties.Settings.minLineLengthMm))]
        [LocalizedDescription(ResourceType.Settings, nameof(Properties.Settings.minLineLengthMmDesc))]
        public double MinLineLengthMm
        {
            // Only negative values are rejected; zero is accepted. Nothing checks that the minimum
            // is not above the maximum.
            get => this._minLineLengthMm;
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(
                        Properties.Settings.minLineLengthMm,
                        Properties.Settings.valueLargerThanZeroMsg);
                }

                this._minLineLengthMm = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum line length, mm.
        /// </summary>
        [LocalizedDisplayName(ResourceType.Settings, nameof(Properties.Settings.maxLineLengthMm))]
        [LocalizedDescription(ResourceType.Settings, nameof(Properties.Settings.maxLineLengthMmDesc))]
        public double MaxLineLengthMm
        {
            // Same rule as the minimum: zero or more, with no check against the minimum.
            get => this._maxLineLengthMm;
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(
                        Properties.Settings.maxLineLengthMm,
                        Properties.Settings.valueLargerThanZeroMsg);
                }

                this._maxLineLengthMm = value;
            }
        }

        /// <summary>
        /// Called when instance of this class is deserialized.
        /// </summary>
        /// <param name="context">Context of the deserialization.</param>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Data saved with an obsolete direction value is mapped to Vertical when loaded, so
            // old files still load with a supported orientation.
            if (this.Direction.IsEnumObsolete())
            {
                // Use vertical as the default. The only direction available in version 2.*.*.
                this.Direction = LocalizedOrientation.Vertical;
            }
        }

        /// <summary>
        /// Constructs a <see cref="LineDetectorOptions"/> instance from this instance.
        /// </summary>
        /// <returns>A new <see cref="LineDetectorOptions"/> instance.</returns>
        public LineDetectorOptions GetBaseOptions()
        {
            var result = new LineDetectorOptions();

            result.Center = new Point2<float>(this.Center.X, this.Center.Y);
            result.Orientation = (Orientation)this.Direction;
            // A negative Count or line length wraps to a very large unsigned value in this cast
            // instead of failing; the setters here do not block negatives for these properties.
            result.Count = (uint)this.Count;
            
            // Only the pixel lengths are copied; the mm lengths are not part of the base options
            // and must be turned into pixels by the caller first.
            result.MaxLineLength = (uint)this.MaxLineLength;
            result.MinLineLength = (uint)this.MinLineLength;

            return result;
        }

        /// <summary>
        /// Overwrites the basic <see cref="LineDetectorOptions"/> values for this instance.
        /// </summary>
        /// <param name="options">The options values from which this instance will be changed.</param>
        private void SetFromBaseOptions(LineDetectorOptions options)
        {
            // Copies the base values into the pixel properties only; the mm fields are set
            // separately by the constructor.
            this.Center = new PointF(options.Center.X, options.Center.Y);
            this.Direction = (LocalizedOrientation)options.Orientation;
            this.Count = (int)options.Count;

            // A base length above int.MaxValue becomes negative in this unchecked cast.
            this.MaxLineLength = (int)options.MaxLineLength;
            this.MinLineLength = (int)options.MinLineLength;
        }
    }
}
