/*
 * Holds graph display settings and the minimum and maximum bounds for Poisson ratio and plastic
 * strain ratio, serialized with a data contract. Four integer settings sit behind fields that
 * carry the DataMember, and their setters reject zero and negatives with
 * ArgumentOutOfRangeException. SetDefaults supplies defaults both on construction and before
 * deserialization. After deserialization, OnValuesDeserialized replaces an obsolete SeriesType
 * with Line.
 */
using System;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Properties;
using EvraRen.LicenseManager;
using EvraRen.Utilities;
using EvraRen.Utilities.DomainTools;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public class GraphParameters : MemberwiseEqualityAndClonableObject, IReadOnlyGraphParameters
    {
        #region Variables
        /// <summary>
        /// DataMember is on the backing fields rather than the properties. Deserialization
        /// therefore writes the field directly and skips the setter check, so a stored 0 or
        /// negative value loads as it is.
        /// </summary>
        [DataMember(Name = "HistorySize")]
        private int _historySize;

        [DataMember(Name = "HighQualityPointCount")]
        private int _highQualityPointCount;

        [DataMember(Name = "LineThickness")]
        private int _lineThickness;

        [DataMember(Name = "NumberOfDecimalPlacesInScale")]
        private int _numberOfDecimaPlacesInScale;
        #endregion

        #region Constructor
        /// <summary>
        /// Constructs an instance of the GraphParameters class.
        /// </summary>
        public GraphParameters()
        {
            // Defaults are applied through the validating setters, so each integer default must
            // stay positive or construction throws.
            SetDefaults(new StreamingContext());
        }
        #endregion

        #region Properties
        [LocalizedDisplayName(ResourceType.Settings, "historySize")]
        [LocalizedDescription(ResourceType.Settings, "historySizeDesc")]
        public int HistorySize
        {
            get
            {
                return _historySize;
            }
            set
            {
                // Accepts 1 and above. For example, 0 or -5 throw, and the exception's parameter
                // name is the localized historySize string.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(
                        Properties.Settings.historySize,
                        Properties.Settings.valueLargerThanZeroMsg);
                _historySize = value;
            }
        }

        [LocalizedDisplayName(ResourceType.Settings, "highQualityPointCnt")]
        [LocalizedDescription(ResourceType.Settings, "highQualityPointCntDesc")]
        public int HighQualityPointCount
        {
            get
            {
                return _highQualityPointCount;
            }
            set
            {
                // Same rule as HistorySize: the default 50000 passes, while 0 is rejected.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(
                        Properties.Settings.highQualityPointCnt,
                        Properties.Settings.valueLargerThanZeroMsg);
                _highQualityPointCount = value;
            }
        }

        [LocalizedDisplayName(ResourceType.Settings, "lineThickness")]
        [LocalizedDescription(ResourceType.Settings, "lineThicknessDesc")]
        public int LineThickness
        {
            get
            {
                return _lineThickness;
            }
            set
            {
                // Thickness must be at least 1. The default is 2.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(
                        Properties.Settings.lineThickness,
                        Properties.Settings.valueLargerThanZeroMsg);
                _lineThickness = value;
            }
        }

        /// <summary>
        /// Serialized but hidden from the grid. After loading, OnValuesDeserialized may reset it.
        /// </summary>
        [DataMember]
        [System.ComponentModel.Browsable(false)]
        public SeriesType SeriesType { get; set; }

        [DataMember]
        [System.ComponentModel.Browsable(false)]
        public bool ShowMarkers { get; set; }

        [DataMember]
        [System.ComponentModel.Browsable(false)]
        public bool AdjustAxisRanges { get; set; }

        [LocalizedDisplayName(ResourceType.Settings, "numberOfDecimalPlacesInScale")]
        [LocalizedDescription(ResourceType.Settings, "numberOfDecimalPlacesInScaleDesc")]
        public int NumberOfDecimalPlacesInScale
        {
            get
            {
                return _numberOfDecimaPlacesInScale;
            }
            set
            {
                // Because 0 is rejected, a scale with no decimal places cannot be set through this
                // property. The default is 4.
                if (value <= 0)
                    throw new ArgumentOutOfRangeException(
                        Properties.Settings.numberOfDecimalPlacesInScale,
                        Properties.Settings.valueLargerThanZeroMsg);
                _numberOfDecimaPlacesInScale = value;
            }
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "useSuperExponentialFormat")]
        [LocalizedDescription(ResourceType.Settings, "useSuperExponentialFormatDesc")]
        [System.ComponentModel.TypeConverter(typeof(YesNoBooleanConverter))]
        public bool UseSuperExponentialFormat { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "useExactNumberOfDecimalPlacesInScale")]
        [LocalizedDescription(ResourceType.Settings, "useExactNumberOfDecimalPlacesInScaleDesc")]
        [System.ComponentModel.TypeConverter(typeof(YesNoBooleanConverter))]
        public bool UseExactNumberOfDecimalPlacesInScale { get; set; }

        /// <summary>
        /// The four ratio bounds are hidden by default and license-bound. They are not validated,
        /// so Min greater than Max is not prevented here.
        /// </summary>
        [DataMember]
        [System.ComponentModel.Browsable(false)]
        [LicenseBound(LicensedFeature.CorrelationEngine)]
        [LocalizedDisplayName(ResourceType.Settings, "poissonRatioMin")]
        [LocalizedDescription(ResourceType.Settings, "poissonRatioMinDesc")]
        public double PoissonRatioMin { get; set; }

        [DataMember]
        [System.ComponentModel.Browsable(false)]
        [LicenseBound(LicensedFeature.CorrelationEngine)]
        [LocalizedDisplayName(ResourceType.Settings, "poissonRatioMax")]
        [LocalizedDescription(ResourceType.Settings, "poissonRatioMaxDesc")]
        public double PoissonRatioMax { get; set; }

        [DataMember]
        [System.ComponentModel.Browsable(false)]
        [LicenseBound(LicensedFeature.CorrelationEngine)]
        [LocalizedDisplayName(ResourceType.Settings, "plasticStrainRatioMin")]
        [LocalizedDescription(ResourceType.Settings, "plasticStrainRatioMinDesc")]
        public double PlasticStrainRatioMin { get; set; }

        [DataMember]
        [System.ComponentModel.Browsable(false)]
        [LicenseBound(LicensedFeature.CorrelationEngine)]
        [LocalizedDisplayName(ResourceType.Settings, "plasticStrainRatioMax")]
        [LocalizedDescription(ResourceType.Settings, "plasticStrainRatioMaxDesc")]
        public double PlasticStrainRatioMax { get; set; }
        #endregion

        /// <summary>
        /// Runs before members are read, so anything missing from an older stream keeps these
        /// values. Members not set here, such as the Min bounds and the booleans, stay 0 or false.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            HistorySize = 1000;
            HighQualityPointCount = 50000;
            LineThickness = 2;
            SeriesType = SeriesType.Line;
            NumberOfDecimalPlacesInScale = 4;
            // Together with the untouched minimums, this gives default ranges of 0 to 0.5 for
            // Poisson ratio and 0 to 10 for plastic strain ratio.
            PoissonRatioMax = 0.5;
            PlasticStrainRatioMax = 10.0;
        }

        /// <summary>
        /// Runs after every member has been read. If IsEnumObsolete reports the loaded SeriesType
        /// as obsolete, it falls back to Line, the same value as the default.
        /// </summary>
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            if (SeriesType.IsEnumObsolete())
            {
                SeriesType = SeriesType.Line;
            }
        }
    }
}
