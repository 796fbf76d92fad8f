/*
 * Lists the run modes of a live test as plain data-contract values without display text; numbers
 * are implicit from 0 by declaration order.
 */
using System.Runtime.Serialization;

namespace EvraRen.Domain.DataTypes.Settings
{
    [DataContract]
    public enum LiveTestRunMode
    {
        /// <summary>
        /// RunAndNotAppend is 0, the default of an unset field.
        /// </summary>
        [EnumMember]
        RunAndNotAppend,

        [EnumMember]
        RunInSnapMode,

        [EnumMember]
        RunWithTimer,

        [EnumMember]
        RunWithoutRecording,
        /// <summary>
        /// The implicit numbering continues at 4 here and ends at 14 with Streaming.
        /// </summary>
        [EnumMember] Calibration,
        [EnumMember] Circular,
        [EnumMember] ContinueOnLimit,
        [EnumMember] Continuous,
        [EnumMember] EmulateOfflineProject,
        [EnumMember] KeepFirstAndLastFrame,
        [EnumMember] LiveSamplingOffline,
        [EnumMember] Opportunistic,
        [EnumMember] Periodical,
        [EnumMember] Snapshot,
        [EnumMember] Streaming,
    }
}
