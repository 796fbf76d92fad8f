/*
 * Serializable choice of frames a project copy keeps: none, all, every Nth, or the first N per
 * batch.
 */
using System.Runtime.Serialization;
using EvraRen.Utilities;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public enum CopyProjectFrames
    {
        [EnumMember]
        None,

        [EnumMember]
        All,

        [EnumMember]
        EveryNth,

        [EnumMember]
        FirstNOfEachBatch
    }
}
