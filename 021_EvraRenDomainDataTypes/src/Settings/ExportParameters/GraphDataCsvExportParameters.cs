/*
 * CSV options for graph data. They add a switch that limits the export to the selected range, and
 * this switch defaults to on.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings.ExportParameters
{
    [DataContract]
    public class GraphDataCsvExportParameters : CsvExportParametersBase
    {
        public GraphDataCsvExportParameters()
        {
            SetDefaults(default);
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "selectedRangeOnly")]
        [LocalizedDescription(ResourceType.Settings, "selectedRangeOnlyDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool SelectedRangeOnly { get; set; }

        /// <summary>
        /// Shared by the constructor and by deserialization, so settings stored without this member
        /// still export only the selected range.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            SelectedRangeOnly = true;
        }
    }
}
