/*
 * Serializable calibration grid types; the first four carry Settings description keys, the last
 * three only short serialized codes.
 */
using System.ComponentModel;
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    [TypeConverter(typeof(DescriptionEnumConverter))]
    public enum CalibrationGridType
    {
        /// <summary>
        /// Hidden from property browsing by Browsable(false), yet still serialized and given a
        /// description.
        /// </summary>
        [EnumMember]
        [Browsable(false)]
        [LocalizedDescription(ResourceType.Settings, "gridTypeChessboard")]
        Chessboard,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "gridTypeCircleGrid")]
        CircleGrid,

        /// <summary>
        /// Serialized as EnhancedCricleGrid, spelled as it stands; stored data uses that exact
        /// string.
        /// </summary>
        [EnumMember(Value = "EnhancedCricleGrid")]
        [LocalizedDescription(ResourceType.Settings, "gridTypeEnhancedCircleGrid")]
        EnhancedCircleGrid,

        [EnumMember]
        [LocalizedDescription(ResourceType.Settings, "gridTypeAuto")]
        Auto,
        [EnumMember(Value = "CI")] CheckerboardInverse,
        [EnumMember(Value = "SCGI")] SymmetricCirclesGridInverse,
        [EnumMember(Value = "U")] Unknown,
    }
}
