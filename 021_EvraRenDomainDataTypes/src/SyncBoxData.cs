namespace EvraRen.Domain.DataTypes
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Defines data type that contains various values that come from the sync box.
    /// </summary>
    [DataContract]
    public struct SyncBoxData
    {
        /// <summary>
        /// Gets or sets the time stamp (seconds) with the it's sync offset is already applied.
        /// </summary>
        /// <remarks>Sync offset is the difference between the sync box time counter and the slave time counter.
        /// We use this value to calculate if the currently measured AE event coincides in time with the excitation signal.
        /// If it does, it might be caused by external reasons, and we do not trigger the test abortion.</remarks>
        [DataMember(EmitDefaultValue = false)]
        public double? SynchronizedTimestampSec;

        /// <summary>
        /// Gets or sets the excitation frequency (Hz) of the test.
        /// </summary>
        /// <remarks>
        /// Sync box will be sending the excitation frequency, which we will display in the test run window.
        /// </remarks>
        [DataMember(EmitDefaultValue = false)]
        public double? ExcitationFrequencyHz;

        /// <summary>
        /// Creates a new <see cref="SyncBoxData"/> object from the current object, but with changed timestamp.
        /// </summary>
        /// <param name="timestampSec">The synchronized timestamp (seconds) to be used in a new object.</param>
        /// <returns>A new <see cref="SyncBoxData"/> instance.</returns>
        public SyncBoxData CloneWithChangedTimestampSec(double? timestampSec)
        {
            // Copy-with-one-change; null clears the timestamp, and with EmitDefaultValue = false a
            // null field is left out of the serialized data.
            return new SyncBoxData
            {
                SynchronizedTimestampSec = timestampSec,
                ExcitationFrequencyHz = this.ExcitationFrequencyHz,
            };   
        }

        /// <summary>
        /// Creates a new <see cref="SyncBoxData"/> object from the current object, but with changed frequency.
        /// </summary>
        /// <param name="frequencyHz">The excitation frequency (Hz) to be used in a new object.</param>
        /// <returns>A new <see cref="SyncBoxData"/> instance.</returns>
        public SyncBoxData CloneWithChangedFrequencyHz(double? frequencyHz)
        {
            // Keeps the timestamp and replaces only the frequency; null means no frequency
            // received.
            return new SyncBoxData
            {
                SynchronizedTimestampSec = this.SynchronizedTimestampSec,
                ExcitationFrequencyHz = frequencyHz,
            };
        }
    }
}
