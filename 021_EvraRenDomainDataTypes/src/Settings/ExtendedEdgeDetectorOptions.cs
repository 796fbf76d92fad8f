/*
 * Holds edge-detection options with property-grid labels from localized resources: counts before
 * and after a center, a center point, a direction and a maximum distance. The center is a PointF,
 * which is not written directly. OnSerializing copies it into a private contract struct stored
 * under the name Center. OnDeserialized copies it back and replaces an obsolete direction with
 * Vertical.
 */
using System.ComponentModel;
using System.Drawing;
using System.Runtime.Serialization;
using DigitalImageCorrelation;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/DigitalImageCorrelation")]
    public class ExtendedEdgeDetectorOptions : MemberwiseEqualityAndClonableObject
    {
        #region Construction

        public ExtendedEdgeDetectorOptions()
        {
            AfterCenterCount = 1;
            BeforeCenterCount = 1;
            Center = new PointF(0.5f, 0.5f);
            Direction = LocalizedOrientation.Horizontal;
            MaxDistanceFromCenter = 200;
        }

        #endregion

        #region Properties

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "edgeDetectionAfterCenter")]
        [LocalizedDescription(ResourceType.Settings, "edgeDetectionAfterCenterDesc")]
        public uint AfterCenterCount { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "edgeDetectionBeforeCenter")]
        [LocalizedDescription(ResourceType.Settings, "edgeDetectionBeforeCenterDesc")]
        public uint BeforeCenterCount { get; set; }

        /// <summary>
        /// Carries no DataMember; its value travels through _serializationCenter.
        /// </summary>
        [TypeConverter(typeof(StructExpandableObjectConverter))]
        [LocalizedDisplayName(ResourceType.Settings, "edgeDetectionCenter")]
        [LocalizedDescription(ResourceType.Settings, "edgeDetectionCenterDesc")]
        public PointF Center { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "edgeDetectionDirection")]
        [LocalizedDescription(ResourceType.Settings, "edgeDetectionDirectionDesc")]
        public LocalizedOrientation Direction { get; set; }

        [DataMember]
        [LocalizedDisplayName(ResourceType.Settings, "edgeDetectionMaxDistance")]
        [LocalizedDescription(ResourceType.Settings, "edgeDetectionMaxDistanceDesc")]
        public uint MaxDistanceFromCenter { get; set; }

        #endregion

        #region Serialization

        [DataMember(Name = "Center")]
        private SerializationPoint _serializationCenter;

        /// <summary>
        /// Has its own contract namespace, so the stored point matches elements written under that
        /// namespace rather than the class's.
        /// </summary>
        [DataContract(Namespace = "http://schemas.datacontract.org/2004/07/SharedCvTypes")]
        private struct SerializationPoint
        {
            [DataMember]
            public float X;

            [DataMember]
            public float Y;
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            _serializationCenter = new SerializationPoint
            {
                X = Center.X,
                Y = Center.Y
            };
        }

        /// <summary>
        /// No constructor runs on deserialization, so a stream without a Center element leaves the
        /// struct at zero and Center becomes (0, 0) rather than (0.5, 0.5). An obsolete direction
        /// becomes Vertical even though new objects start Horizontal.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            Center = new PointF(_serializationCenter.X, _serializationCenter.Y);
            if(Direction.IsEnumObsolete())
                Direction = LocalizedOrientation.Vertical;
        }

        #endregion
    }
}
