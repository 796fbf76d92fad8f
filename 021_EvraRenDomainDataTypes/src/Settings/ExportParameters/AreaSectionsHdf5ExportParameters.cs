/*
 * HDF5 export settings for area sections: the frame source and whether frame info is written. The
 * class does not derive from the CSV base, so it declares its own IncludeFrameInfo.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings.ExportParameters
{
    [DataContract]
    public class AreaSectionsHdf5ExportParameters
    {
        public AreaSectionsHdf5ExportParameters()
        {
            SetDefaults(default);
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "sourceType")]
        [LocalizedDescription(ResourceType.Settings, "sourceTypeDesc")]
        public AreaExportSourceType SourceType { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "includeFrameInfo")]
        [LocalizedDescription(ResourceType.Settings, "includeFrameInfoDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool IncludeFrameInfo { get; set; }

        /// <summary>
        /// Both defaults apply on construction and before deserialization. Without this hook,
        /// members absent from stored data would load as the enum's zero value and false.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            SourceType = AreaExportSourceType.SelectedRange;
            IncludeFrameInfo = true;
        }
    }
}
