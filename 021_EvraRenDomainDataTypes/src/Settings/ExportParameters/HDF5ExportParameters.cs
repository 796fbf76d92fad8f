/*
 * Standalone HDF5 export options: limit the export to the selected range, and include frame info.
 * Both default to true.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings.ExportParameters
{
    [DataContract]
    public class Hdf5ExportParameters
    {
        public Hdf5ExportParameters()
        {
            SetDefaults(default);
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "selectedRangeOnly")]
        [LocalizedDescription(ResourceType.Settings, "selectedRangeOnlyDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool SelectedRangeOnly { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "includeFrameInfo")]
        [LocalizedDescription(ResourceType.Settings, "includeFrameInfoDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool IncludeFrameInfo { get; set; }

        /// <summary>
        /// Called by the constructor and, through OnDeserializing, before stored values are
        /// applied. Members missing from saved settings therefore come back as true instead of
        /// false.
        /// </summary>
        [OnDeserializing]
        private void SetDefaults(StreamingContext context)
        {
            SelectedRangeOnly = true;
            IncludeFrameInfo = true;
        }
    }
}
