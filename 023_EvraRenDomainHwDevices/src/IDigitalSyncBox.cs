using System;

namespace EvraRen.Domain.HwDevices
{
    /// <summary>
    /// Type of delegate providing the increment of root time of sample
    /// read from triggered digital sync box instance.
    /// </summary>
    public delegate double? ProvideIncrementValueDelegate();

    /// <summary>
    /// Represents a digital Trigger Box whose output pins get raised to
    /// high level as soon as acceptable edge of event signal from the trigger
    /// HW device appears. Those output pins trigger several switch devices
    /// (laser system, camera, clonable switch controller, flash) from
    /// device-dependent position of its internal delay time.
    /// </summary>
    public interface IDigitalSyncBox : IHwDevice
    {
        /// <summary>
        /// Gets a value indicating whether the digital sync box is (virtually)
        /// connected to remote machine that is hosting this digital sync box.
        /// This property cannot be used to detect devices disconnected from
        /// the computer.
        /// </summary>
        bool IsConnected { get; }

        /// <summary>
        /// Gets last measured frequency of input signal received by the digital sync box
        /// within some measurement of sampling. The measurement process ensures to update
        /// this value not so often to ensure performance.
        /// </summary>
        double? LastInputSignalFreq { get; }

        
        /// <summary>
        /// Returns the increment of root time of sample read from triggered
        /// digital sync box instance.
        /// </summary>
        /// <returns>
        /// The increment value which is returned as relative time offset starting
        /// from the beginning of measuring process. It returns null if new exposure
        /// of the sampling output pin or the input signal frequency haven't been detect.
        /// </returns>
        double? GetNextRelativeSampleTimeSecIncrement();
    }
}
