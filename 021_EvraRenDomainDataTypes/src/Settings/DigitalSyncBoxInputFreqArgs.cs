using System;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Event data carrying the input frequency detected by the digital synchronization box.
    /// </summary>
    public class DigitalSyncBoxInputFreqArgs : EventArgs
    {
        /// <summary>Creates a new instance of DigitalSyncBoxInputFreqArgs class.</summary>
        /// <param name="detectedInputSignalFreqHz">The detected input signal frequency from the digital synchronization box [Hz].</param>
        public DigitalSyncBoxInputFreqArgs(double? detectedInputSignalFreqHz)
        {
            // Null means no frequency value is available for this event.
            DetectedInputSignalFreqHz = detectedInputSignalFreqHz;
        }

        public double? DetectedInputSignalFreqHz { get; }
    }
}
