/*
 * CSV export settings for area sections. They add only the frame source type to the shared CSV
 * options.
 */
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings.ExportParameters
{
    [DataContract]
    public class AreaSectionsCsvExportParameters : CsvExportParametersBase
    {
        public AreaSectionsCsvExportParameters()
        {
            SetDefaults(default);
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "sourceType")]
        [LocalizedDescription(ResourceType.Settings, "sourceTypeDesc")]
        public AreaExportSourceType SourceType { get; set; }

        /// <summary>
        /// Called from the constructor and again before deserialization, so stored settings without
        /// SourceType still load as SelectedRange.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            SourceType = AreaExportSourceType.SelectedRange;
        }
    }
}
