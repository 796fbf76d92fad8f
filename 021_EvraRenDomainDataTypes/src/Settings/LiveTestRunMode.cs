using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Members have no explicit numbers, so their position sets their value.
    /// </summary>
    [DataContract]
    public enum LiveTestRunMode
    {
        [EnumMember]
        RunAndNotAppend,

        [EnumMember]
        RunInSnapMode,

        [EnumMember]
        RunWithTimer,

        [EnumMember]
        RunWithoutRecording,
    }
}
