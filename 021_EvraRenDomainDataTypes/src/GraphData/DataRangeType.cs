/*
 * Lists three range modes, Global, Local and Custom, each serialized under its member name.
 */
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.GraphData
{
    [DataContract]
    public enum DataRangeType
    {
        [EnumMember] Global,
        [EnumMember] Local,
        [EnumMember] Custom
    }
}
