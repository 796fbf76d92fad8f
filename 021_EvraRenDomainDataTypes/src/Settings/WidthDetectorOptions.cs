/*
 * Options for width detection, serialized under the DigitalImageCorrelation data-contract
 * namespace rather than this assembly's own namespace. The constructor sets the defaults: anchor
 * point on, PAE size 20 and the Edge method. ToDicOptions copies the three values into the
 * library's own options type, and converts DetectionMethod by numeric cast. After deserialization,
 * a PaeSize of 0 is restored to 20.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using DigitalImageCorrelation;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/DigitalImageCorrelation")]
    public class WidthDetectorOptions : MemberwiseEqualityAndClonableObject
    {
        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "useAnchorPoint")]
        [LocalizedDescription(ResourceType.Settings, "useAnchorPointDesc")]
        [TypeConverter(typeof(YesNoBooleanConverter))]
        public bool UseAnchorPointToGetPerpendicularLocation
        {
            get;
            set;
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "paeArea")]
        [LocalizedDescription(ResourceType.Settings, "paeAreaDesc")]
        public int PaeSize
        {
            get;
            set;
        }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "detectionMethod")]
        [LocalizedDescription(ResourceType.Settings, "detectionMethodDesc")]
        public WidthDetectionMethod DetectionMethod
        {
            get;
            set;
        }

        public WidthDetectorOptions()
        {
            UseAnchorPointToGetPerpendicularLocation = true;
            PaeSize = 20;
            DetectionMethod = WidthDetectionMethod.Edge;
        }

        public DigitalImageCorrelation.WidthDetectorOptions ToDicOptions()
        {
            // A new library object is built on every call, so later edits here do not reach
            // options that were already converted.
            return new DigitalImageCorrelation.WidthDetectorOptions {
                UseAnchorPointToGetPerpendicularLocation = UseAnchorPointToGetPerpendicularLocation,
                PaeSize = PaeSize,
                Method = (DigitalImageCorrelation.WidthDetectionMethod)DetectionMethod
            };
        }

        [OnDeserialized]
        void OnValuesDeserialized(StreamingContext context)
        {
            // Data-contract deserialization skips the constructor, so a missing PaeSize element
            // leaves 0. This step restores the default of 20; the other two members keep whatever
            // was read, or false and the enum's zero value if absent.
            if (PaeSize == 0)
            {
                PaeSize = 20;
            }
        }
    }
}
