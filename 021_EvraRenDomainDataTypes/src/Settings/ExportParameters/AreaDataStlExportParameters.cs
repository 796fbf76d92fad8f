/*
 * Holds the single STL export choice: write binary STL instead of text. It is a data-contract
 * setting shown as a yes/no property.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings.ExportParameters
{
    [DataContract]
    public class AreaDataStlExportParameters
    {
        /// <summary>
        /// There is no defaults hook, so this is false both when constructed and when missing from
        /// stored data.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "binary")]
        [LocalizedDescription(ResourceType.Settings, "binaryDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool Binary { get; set; }
    }
}
