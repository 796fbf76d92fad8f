using System;
using System.ComponentModel;
using System.Globalization;
using System.Runtime.Serialization;
using EvraRen.Utilities;
using System.Linq;

namespace EvraRen.Domain.DataTypes.GraphPresets
{
    /// <summary>
    /// Defines an annotation that allows to set up automatic linear regression analysis on the data series.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Presenter.Services")]
    public class LinearRegressionAnnotation : AnnotationBase
    {
        /// <summary>
        /// Keyword for MaxValue, matched ignoring case, that switches Mode to automatic
        /// computation.
        /// </summary>
        private const string AutoComputationText = "auto";
        
        /// <inheritdoc />
        protected override string DefaultLabel
        {
            get { return Domain.DataTypes.Properties.DataTypes.linearRegressionDefaultLabel; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this annotation is enabled.
        /// </summary>
        [LocalizedDisplayName(ResourceType.DataTypes, "graphAnnotationEnabled")]
        [LocalizedDescription(ResourceType.DataTypes, "graphAnnotationEnabledDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool Enabled
        {
            get { return EnabledBase; }
            set { EnabledBase = value; }
        }

        private string _maxValue;

        private double _minValue;

        private bool _isRelative;
        /// <summary>
        /// Initializes a new instance of <see cref="LinearRegressionAnnotation"/>.
        /// </summary>
        public LinearRegressionAnnotation()
        {
            // Defaults are assigned before IsRelative could be set, so the 0..1 checks in the
            // setters do not yet apply to 20 and "80".
            MinValue = 20;
            // Goes through SetModeAndValidate, which also sets Mode to DataRange; the next line
            // repeats that.
            MaxValue = "80";
            Mode = LinearRegressionComputationalMode.DataRange;
            SlopeFactor = 1;
        }


        /// <summary>
        /// Gets or sets a value indicating whether the yield strength shall be analyzed.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.DataTypes, "enableYieldStrengthAnalysis")]
        [LocalizedDescription(ResourceType.DataTypes, "enableYieldStrengthAnalysisDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool EnableYieldStrengthAnalysis { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the linear regression shall be performed in x-axis direction.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.DataTypes, "linRegressSelectedAxis")]
        [LocalizedDescription(ResourceType.DataTypes, "linRegressSelectedAxisDesc")]
        [TypeConverter(typeof(AxisBooleanConverter))]
        public bool XAxisSelectedNotY { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the minimum and maximum
        /// values are relative, i.e. scaled between 0 to 1 relative to the data range.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.DataTypes, "linRegressIsRelative")]
        [LocalizedDescription(ResourceType.DataTypes, "linRegressIsRelativeDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool IsRelative
        {
            get
            {
                return _isRelative;
            }
            set
            {
                _isRelative = value;
                // Turning relative off leaves the current values as they are.
                if (!_isRelative)
                {
                    return;
                }

                // When switching to relative, existing values are clamped into 0..1 instead of
                // throwing: a MinValue of 20 becomes 1.
                MinValue = Math.Max(0.0, Math.Min(1.0, MinValue));
                // In automatic mode MaxValue holds "auto", which has no number to clamp.
                if (Mode == LinearRegressionComputationalMode.DataRange)
                {
                    // The clamped value is written back in invariant form, so "80" becomes "1" and
                    // "0,5" style text becomes "0.5".
                    double val = Math.Max(0.0, Math.Min(1.0, StringConversions.ConvertTo<double>(MaxValue)));
                    MaxValue = val.ToString(CultureInfo.InvariantCulture); }
            }
        }


        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        /// <exception cref="System.ArgumentOutOfRangeException">
        /// When <see cref="IsRelative"/> is true: If the property value is beyond 0..1 range;
        /// otherwise: No exception.
        /// </exception>
        [DataMember]
        [LocalizedDisplayName(ResourceType.DataTypes, "linRegressMinimum")]
        [LocalizedDescription(ResourceType.DataTypes, "linRegressMinimumDesc")]
        public double MinValue
        {
            get { return _minValue; }
            set
            {
                // Outside relative mode any value is accepted, negatives included.
                if (IsRelative && (value < 0 || value > 1.0)) { throw new ArgumentOutOfRangeException(); }
                _minValue = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        /// <exception cref="InvalidOperationException">
        /// When this instance is relative (<see cref="IsRelative"/> is true) and value is not in (0..1) range.
        /// </exception>
        [DataMember]
        [LocalizedDisplayName(ResourceType.DataTypes, "linRegressMaximum")]
        [LocalizedDescription(ResourceType.DataTypes, "linRegressMaximumDesc")]
        public string MaxValue
        {
            get { return _maxValue; }
            set
            {
                // Validated before storing, so a rejected value leaves the previous MaxValue and
                // Mode unchanged.
                SetModeAndValidate(value);
                _maxValue = value; 
            }
        }

        /// <summary>
        /// Gets or sets the slope factor <see cref="double"/> value used when computing the linear regression and setting up the tangent annotation.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.DataTypes, "linRegressSlopeFactor")]
        [LocalizedDescription(ResourceType.DataTypes, "linRegressSlopeFactorDesc")]
        public double SlopeFactor{ get; set; }

        /// <summary>
        /// Gets the mode used for this linear regression.
        /// See <see cref="LinearRegressionComputationalMode"/> for further details.
        /// </summary>
        [DataMember]
        [Browsable(false)]
        public LinearRegressionComputationalMode Mode { get; private set; }

        /// <summary>
        /// Runs before the members are read back, so it sees the state the serializer set up before
        /// assignment.
        /// </summary>
        [OnDeserializing]
        private void OnValuesDeserializing(StreamingContext context)
        {
            // When the constructor did not run, MaxValue is null here; "0" puts a parsable value
            // in place.
            if (string.IsNullOrEmpty(MaxValue))
            {
                MaxValue = "0";
            }
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // A slope factor of 0, as a missing member deserializes to, is replaced by the default
            // 1.
            if (Math.Abs(SlopeFactor) < double.Epsilon)
            {
                SlopeFactor = 1;
            }

            // A stored null or empty MaxValue is replaced by "0", which also sets Mode to
            // DataRange.
            if (string.IsNullOrEmpty(MaxValue))
            {
                MaxValue = "0";
            }
        }



        /// <summary>
        /// A null argument throws NullReferenceException on Replace.
        /// </summary>
        private void SetModeAndValidate(string str)
        {
            // Commas are read as decimal points, so "0,5" and "0.5" both give 0.5; group
            // separators are lost with this.
            string withoutComma = str.Replace(',', '.');
            double val;
            if (double.TryParse(withoutComma, NumberStyles.Number, CultureInfo.InvariantCulture, out val))
            {
                // Numbers are range-checked only in relative mode, where 1.5 is rejected and 0.5
                // accepted.
                if (IsRelative && (val < 0 || val > 1.0))
                {
                    throw new InvalidOperationException(Domain.DataTypes.Properties.DataTypes.linRegressRangeMaxError);
                }
                
                this.Mode = LinearRegressionComputationalMode.DataRange;
                return;
            }

            // Any text that is neither a number nor "auto" is rejected with the same message as an
            // out-of-range number.
            if (!withoutComma.Equals(AutoComputationText, StringComparison.OrdinalIgnoreCase))
            {
                throw new InvalidOperationException(Domain.DataTypes.Properties.DataTypes.linRegressRangeMaxError);
            }

            // if parse failed, but it's 'auto'
            this.Mode = LinearRegressionComputationalMode.AutomaticWithStartOffset;
        }
    }
}
