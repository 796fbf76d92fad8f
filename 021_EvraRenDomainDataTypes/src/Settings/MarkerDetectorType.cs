/*
 * Lists the marker detector kinds, numbered implicitly from CircleMarker at 0; display text comes
 * from Settings resource keys.
 */
using EvraRen.Utilities;
using System;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum MarkerDetectorType
    {
        /// <summary>
        /// CircleMarker is 0 and therefore the default detector.
        /// </summary>
        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "detectorTypeCircleMarker")]
        CircleMarker,

        /// <summary>
        /// QrCode keeps its place, so it holds number 1; removing it would shift Cross and every
        /// later member down by one. EnumMember lets stored data naming it still deserialize,
        /// Obsolete raises a compiler warning on use, and Browsable(false) hides it in designers.
        /// </summary>
        [Browsable(false)]
        [EnumMember]
        [Obsolete("QrCode is no longer supported due its poor usability.")]
        QrCode,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "detectorTypeCross")]
        Cross,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "detectorTypeDot")]
        Dot,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "detectorTypeLine")]
        Line,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "detectorTypeEdge")]
        Edge,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "detectorTypeMarkedLine")]
        MarkedLine,
        /// <summary>
        /// These follow on from number 7 to 9.
        /// </summary>
        [EnumMember] EdgeMax,
        [EnumMember] GrayCodedMarkers,
        [EnumMember] LineMax,
    }
}
