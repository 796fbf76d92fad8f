/*
 * Shared CSV options for the exporters that derive from this class: whether frame info is written,
 * the field and decimal separators, and an optional number of decimal places. Derived constructors
 * run after this one and then apply their own defaults on top.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings.ExportParameters
{
    [DataContract]
    public abstract class CsvExportParametersBase
    {
        protected CsvExportParametersBase()
        {
            SetDefaults(default);
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "includeFrameInfo")]
        [LocalizedDescription(ResourceType.Settings, "includeFrameInfoDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool IncludeFrameInfo { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "fieldSeparator")]
        [LocalizedDescription(ResourceType.Settings, "fieldSeparatorDesc")]
        public CsvFieldSeparator FieldSeparator { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "decimalSeparator")]
        [LocalizedDescription(ResourceType.Settings, "decimalSeparatorDesc")]
        public DecimalSeparator DecimalSeparator { get; set; }

        /// <summary>
        /// Null means no decimal count is set; the unsigned type rules out negative counts.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "decimalPlaces")]
        [LocalizedDescription(ResourceType.Settings, "decimalPlacesDesc")]
        public uint? DecimalPlaces { get; set; }

        /// <summary>
        /// Only IncludeFrameInfo gets a non-zero default. The separators stay at their enums' zero
        /// values and DecimalPlaces stays null, both on construction and when missing from stored
        /// data.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            IncludeFrameInfo = true;
        }
    }
}
