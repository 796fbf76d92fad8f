/*
 * Serializable pair of a name and an optional numeric value, where null means no value.
 */
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes
{
    [DataContract]
    public struct ValueNamePair
    {
        [DataMember] public string Name;
        [DataMember] public double? Value;
    }
}
