/*
 * Data-contract settings for neck detection: whether to pick the longest section, and which
 * section-selection mode to use. Data in the older form carries a SelectBasedOnAbsoluteChange
 * element, which is read into a private field. After deserialization that field sets SelectionMode
 * to AbsoluteChange and is then cleared. Because EmitDefaultValue is false, the cleared flag is
 * not written out again.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public class NeckDetectionParameters : MemberwiseEqualityAndClonableObject
    {
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "selectLongest")]
        [LocalizedDescription(ResourceType.Settings, "selectLongestDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool SelectLongest
        {
            get;
            set;
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "selectionMode")]
        [LocalizedDescription(ResourceType.Settings, "selectionModeDesc")]
        public SectionSelectionMode SelectionMode
        {
            get;
            set;
        }

        #region Legacy data members

        [DataMember(Name = "SelectBasedOnAbsoluteChange", EmitDefaultValue = false)]
        private bool _legacySelectBasedOnAbsoluteChange;

        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            // This runs after every member has been read. A true legacy flag therefore overrides
            // any SelectionMode value stored in the same data.
            if (_legacySelectBasedOnAbsoluteChange)
            {
                SelectionMode = SectionSelectionMode.AbsoluteChange;
                _legacySelectBasedOnAbsoluteChange = false;
            }
        }

        #endregion Legacy data members
    }
}
