using System;

namespace EvraRen.Domain.HwDevices.LaserPointer
{
    /// <summary>
    /// Represents a smart laser pointer dedicated for close/long-distance visibility
    /// useful for camera orientation. Smart Laser Pointers cannot be setup from
    /// distance. The close/long-distance character of the pointer can be setup manually
    /// at first.
    /// </summary>
    public interface ILaserPointer : IHwDevice, IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the smart laser pointer sould get turned on.
        /// </summary>
        bool IsTurnedOn { get; }

        /// <summary>
        /// Ensures that the underling COM port is open. This calls reopen if the COM port
        /// is already closed. Returns true if the COM port is open. False, if the method
        /// was not able to open the resieved COM port.
        /// </summary>
        bool EnsureConnected();
        
        /// <summary>
        /// Turns the smart laser pointer on.
        /// </summary>
        void TurnOn();

        /// <summary>
        /// Turns the smart laser pointer off.
        /// </summary>
        void TurnOff();
    }
}
