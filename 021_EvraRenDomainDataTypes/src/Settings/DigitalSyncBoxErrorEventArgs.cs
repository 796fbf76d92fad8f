using System;

namespace EvraRen.Domain.DataTypes.Settings
{
    /// <summary>
    /// Event data carrying an error message reported by the digital synchronization box.
    /// </summary>
    public class DigitalSyncBoxErrorEventArgs : EventArgs
    {
        /// <summary>Creates a new instance of DigitalSyncBoxErrorEventArgs class.</summary>
        /// <param name="errorMessage">The error message of the digital synchronization box.</param>
        public DigitalSyncBoxErrorEventArgs(string errorMessage)
        {
            ErrorMessage = errorMessage;
        }

        public string ErrorMessage { get; }
    }
}
