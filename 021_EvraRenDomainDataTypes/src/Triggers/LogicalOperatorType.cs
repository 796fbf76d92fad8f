/*
 * Lists the logical operators for triggers.
 */
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Triggers
{
    [DataContract]
    public enum LogicalOperatorType
    {
        [EnumMember]
        And,

        [EnumMember]
        Or,
        /// <summary>
        /// Nop is the third value, number 2.
        /// </summary>
        [EnumMember] Nop,
    }
}
