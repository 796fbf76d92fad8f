/*
 * Settings for exporting area data to CSV, shown in a property grid under localized names and
 * stored as a data contract. They add a source type and three yes/no switches to the shared CSV
 * options inherited from the base class.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings.ExportParameters
{
    [DataContract]
    public class AreaDataCsvExportParameters : CsvExportParametersBase
    {
        /// <summary>
        /// Applies the same defaults that deserialization uses. The base constructor has already
        /// run and set IncludeFrameInfo.
        /// </summary>
        public AreaDataCsvExportParameters()
        {
            SetDefaults(default);
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "sourceType")]
        [LocalizedDescription(ResourceType.Settings, "sourceTypeDesc")]
        public AreaExportSourceType SourceType { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "oneFilePerSlice")]
        [LocalizedDescription(ResourceType.Settings, "oneFilePerSliceDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool OneFilePerSlice { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "includeImageCoordinates")]
        [LocalizedDescription(ResourceType.Settings, "includeImageCoordinatesDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool IncludeImageCoordinates { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "includeSceneCoordinates")]
        [LocalizedDescription(ResourceType.Settings, "includeSceneCoordinatesDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool IncludeSceneCoordinates { get; set; }

        /// <summary>
        /// DataContractSerializer does not run constructors, so this hook sets the defaults before
        /// stored members are read. Settings saved without SourceType or IncludeSceneCoordinates
        /// then come back as SelectedRange and true instead of zero values. OneFilePerSlice and
        /// IncludeImageCoordinates are left at false.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            SourceType = AreaExportSourceType.SelectedRange;
            IncludeSceneCoordinates = true;
        }
    }
}
