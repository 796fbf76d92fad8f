/*
 * Holds the settings for marker detection: detector type, automatic pairing mode, and nested line
 * and edge detector options, each labelled for a property grid through localized attributes.
 * Defaults are set only in the constructor. Deserialization skips the constructor, so the
 * OnDeserialized hook repairs whatever a stored file leaves unset or outdated.
 */
using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/EvraRen.Domain.DataTypes")]
    public class MarkerDetectionParameters : MemberwiseEqualityAndClonableObject
    {
        public MarkerDetectionParameters()
        {
            Type = MarkerDetectorType.Cross;
            AutoPair = AutoPairingType.Optimal;
            LineOptions = new ExtendedLineDetectorOptions();
            EdgeOptions = new ExtendedEdgeDetectorOptions();
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "markerDetectionType")]
        [LocalizedDescription(ResourceType.Settings, "markerDetectionTypeDesc")]
        [TypeConverter(typeof(DescriptionEnumConverter))]
        public MarkerDetectorType Type { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "autoPairingType")]
        [LocalizedDescription(ResourceType.Settings, "autoPairingTypeDesc")]
        [TypeConverter(typeof(DescriptionEnumConverter))]
        public AutoPairingType AutoPair { get; set; }

        /// <summary>
        /// Shown as an expandable nested object. It is created here and also recreated after
        /// loading when a file leaves it empty.
        /// </summary>
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "markerDetectionLineOpts")]
        [LocalizedDescription(ResourceType.Settings, "markerDetectionLineOptsDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ExtendedLineDetectorOptions LineOptions { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "markerDetectionEdgeOpts")]
        [LocalizedDescription(ResourceType.Settings, "markerDetectionEdgeOptsDesc")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        public ExtendedEdgeDetectorOptions EdgeOptions { get; set; }

        #region Upgrade to newer version
        [OnDeserialized]
        private void OnValuesDeserialized(StreamingContext context)
        {
            // Obsolete enum values fall back to the constructor defaults, Cross and Optimal.
            if (Type.IsEnumObsolete())
            {
                Type = MarkerDetectorType.Cross;
            }

            if (AutoPair.IsEnumObsolete())
            {
                AutoPair = AutoPairingType.Optimal;
            }

            // No OnDeserializing hook creates these objects, so a file without the members leaves
            // them null. Fresh default instances are put in their place so later code can read
            // their options.
            if (LineOptions == null)
            {
                LineOptions = new ExtendedLineDetectorOptions();
            }

            if (EdgeOptions == null)
            {
                EdgeOptions = new ExtendedEdgeDetectorOptions();
            }
        }
        #endregion
    }
}
