/*
 * Settings for VTK export of area data: which frames to export, and whether to write them as a
 * time series with an index file.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings.ExportParameters
{
    [DataContract]
    public class AreaDataVtkExportParameters
    {
        public AreaDataVtkExportParameters()
        {
            SetDefaults(default);
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "sourceType")]
        [LocalizedDescription(ResourceType.Settings, "sourceTypeDesc")]
        public AreaExportSourceType SourceType { get; set; }

        /// <summary>
        /// Uses fixed English display text and description instead of the localized attributes the
        /// other properties use.
        /// </summary>
        [DataMember]
        [DisplayName("Export as VTK time series")]
        [Description("When enabled, exports one VTK file per frame according to SourceType and creates a .vtk.series file. When disabled, SourceType still controls frame selection, but no .vtk.series file is generated.")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool ExportAsVtkTimeSeries { get; set; }

        /// <summary>
        /// Defaults to the entire range, while the other area exporters default to the selected
        /// range, and to no series file. Because it also runs before deserialization, members
        /// missing from saved settings keep these values.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            SourceType = AreaExportSourceType.EntireRange;
            ExportAsVtkTimeSeries = false;
        }
    }
}
