/*
 * Holds the settings for calibrating against a grid of squares: grid type and size, square
 * spacing, detection method, and how many radial distortion coefficients to fit. Range checks live
 * in the property setters. The defaults go through those same setters, both from the constructor
 * and, as an OnDeserializing callback, before a stored file is read, so members absent from a file
 * keep them. After reading, enum values flagged by IsEnumObsolete are reset, and
 * ToDicCalibrationParams hands two of the values to the correlation library's calibration type.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using DigitalImageCorrelation.Calibrations;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// The contract name is set explicitly and differs from the class name, so stored data is
    /// matched by CalibrationGridParameters in the given namespace rather than by the C# type name.
    /// </summary>
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes", Name = "CalibrationGridParameters")]
    public class CalibrationParameters : MemberwiseEqualityAndClonableObject
    {
        /// <summary>
        /// The minimum number of squares that the grid must have for calibration to succeed.
        /// </summary>
        public const int MinimumWidth = 6, MinimumHeight = 5;

        /// <summary>
        /// Minimum and maximum number of radial distortions coefficients to be computed during
        /// calibration.
        /// </summary>
        public const int MinimumRadialDistortion = 1, MaximumRadialDistortion = 3;

        /// <summary>
        /// Backing fields for the validated properties; they start at zero, but SetDefaults
        /// overwrites them before any caller can read them.
        /// </summary>
        private int _gridWidth;
        private int _gridHeight;
        private int _radialDistortions;
        private double? _gridNullableUnitDistanceMm;

        /// <summary>
        /// DataContractSerializer does not run this constructor, which is why the same SetDefaults
        /// is also wired to OnDeserializing.
        /// </summary>
        public CalibrationParameters()
        {
            SetDefaults(default);
        }

        [DataMember]
        [ReadOnly(true)]
        [LocalizedDisplayName(ResourceType.Settings, "gridType")]
        [LocalizedDescription(ResourceType.Settings, "gridTypeDesc")]
        public CalibrationGridType GridType { get; set; }

        [DataMember]
        [ReadOnly(true)]
        [LocalizedDisplayName(ResourceType.Settings, "gridWidth")]
        [LocalizedDescription(ResourceType.Settings, "gridWidthDesc")]
        public int GridWidth
        {
            get => _gridWidth;
            set
            {
                // Rejects grids narrower than MinimumWidth. Stored values pass through this setter
                // while a file is read, so a saved width of 5 throws there too.
                if (value < MinimumWidth)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _gridWidth = value;
            }
        }

        [DataMember]
        [ReadOnly(true)]
        [LocalizedDisplayName(ResourceType.Settings, "gridHeight")]
        [LocalizedDescription(ResourceType.Settings, "gridHeightDesc")]
        public int GridHeight
        {
            get => _gridHeight;
            set
            {
                // Same rule as the width, with MinimumHeight of 5 as the lower bound.
                if (value < MinimumHeight)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _gridHeight = value;
            }
        }

        /// <summary>
        /// Without a DataMember attribute the serializer neither writes nor reads this value, so
        /// after loading it holds the null that SetDefaults assigns.
        /// </summary>
        [ReadOnly(true)]
        [LocalizedDisplayName(ResourceType.Settings, "gridUnitDistance")]
        [LocalizedDescription(ResourceType.Settings, "gridUnitDistanceMmDesc")]
        public double? GridNullableUnitDistanceMm
        {
            get => _gridNullableUnitDistanceMm;
            set
            {
                // Lifted comparison: null < 0 is false, so null is accepted. 0 is also accepted,
                // and -1 throws.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _gridNullableUnitDistanceMm = value;
            }
        }

        [DataMember]
        [ReadOnly(true)]
        [LocalizedDisplayName(ResourceType.Settings, "detectionMethod")]
        [LocalizedDescription(ResourceType.Settings, "detectionMethodDesc")]
        public CalibrationGridDetectionMethod DetectionMethod { get; set; }

        /// <summary>
        /// Derived, not stored: true for either Complex detection method, so the AccurateComplex
        /// default yields true.
        /// </summary>
        [Browsable(false)]
        public bool TryHarder => DetectionMethod == CalibrationGridDetectionMethod.FastComplex ||
                                 DetectionMethod == CalibrationGridDetectionMethod.AccurateComplex;

        [DataMember]
        [ReadOnly(true)]
        [LocalizedDisplayName(ResourceType.Settings, "radialDistortions")]
        [LocalizedDescription(ResourceType.Settings, "radialDistortionsDesc")]
        public int RadialDistortions
        {
            get => _radialDistortions;
            set
            {
                // Inclusive range 1 to 3. The same bound keeps the uint cast in
                // ToDicCalibrationParams from ever receiving a negative value.
                if (value < MinimumRadialDistortion || value > MaximumRadialDistortion)
                {
                    throw new ArgumentOutOfRangeException(nameof(value));
                }

                _radialDistortions = value;
            }
        }

        /// <summary>
        /// EmitDefaultValue false leaves a false value out of the file. When the member is missing
        /// on read, the value stays false, because SetDefaults does not set it.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        [ReadOnly(true)]
        [LocalizedDisplayName(ResourceType.Settings, "fixatePrincipalPoint")]
        [LocalizedDescription(ResourceType.Settings, "fixatePrincipalPointDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool FixatePrincipalPoint { get; set; }

        #region Settings Upgrade Code
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            GridType = CalibrationGridType.Auto;
            GridWidth = 12;
            GridHeight = 9;
            GridNullableUnitDistanceMm = null;
            DetectionMethod = CalibrationGridDetectionMethod.AccurateComplex;
            RadialDistortions = 2;
        }

        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Stored enum values that IsEnumObsolete reports fall back to the same defaults
            // SetDefaults uses, Auto and AccurateComplex.
            if (GridType.IsEnumObsolete())
            {
                GridType = CalibrationGridType.Auto;
            }

            if (DetectionMethod.IsEnumObsolete())
            {
                DetectionMethod = CalibrationGridDetectionMethod.AccurateComplex;
            }
        }
        #endregion Settings Upgrade Code

        #region Conversion
        /// <summary>
        /// Only the distortion count and the principal-point flag are carried over; grid type,
        /// size, spacing and detection method are not part of the result.
        /// </summary>
        public CalibrationParams ToDicCalibrationParams() =>
            new CalibrationParams
            {
                NumberOfCalibratedDistortions = (uint)RadialDistortions,
                FixPrincipalPoint = FixatePrincipalPoint
            };
        #endregion Conversion
    }
}
