using System;
using InputOutputHelper;

namespace EvraRen.Domain.HwDevices.UsbRelay
{
    /// <summary>
    /// Represents a Usb Relay device representing galvanically isolated switch
    /// with three open- or close-type relays with three contact terminals COM, NC and NO,
    /// up to 230VAC and 3A. The resistance when relay closed is 0.048Ω.
    /// </summary>
    /// <remarks>
    /// This interface is defined by USB-RLY3 Communication protocol (v.1.0.5.) at the link
    /// https://www.tme.eu/Document/d6c1546cde1909a4affe92c382a6da5c/usb-rly3_specification.pdf
    /// </remarks>
    public interface IUsbRelay : IHwDevice, IDisposable
    {
        /// <summary>
        /// Gets a value indicating whether the USB RELAY device has been open.
        /// </summary>
        bool IsOpen { get; }
        
        /// <summary>
        /// Opens new instance of device with declared parameters.
        /// </summary>
        /// <param name="connectionParams">
        /// New instance of validated COM port and its connection parameters.
        /// </param>
        /// <param name="timeoutMs">
        /// The duration in milliseconds in which an answer should be received, after command has been sent.
        /// </param>
        void Open(ComDataParameters connectionParams, int timeoutMs);

        /// <summary>
        /// Sets state of all output ports.
        /// </summary>
        /// <param name="active">
        /// The state to set.
        /// </param>
        void SetStateToAllOutputs(bool active);

        /// <summary>
        /// Gets flag that tells whether any of output ports is active.
        /// </summary>
        /// <returns>
        /// Returns true if any of output states is active.
        /// </returns>
        bool GetStateOfAllOutputs();
    }
}
