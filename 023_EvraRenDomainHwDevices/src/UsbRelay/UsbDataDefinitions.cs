using InputOutputHelper;
using System.ComponentModel;

namespace EvraRen.Domain.HwDevices.UsbRelay
{
    /// <summary>
    /// Available commands for communication with USB relay module
    /// </summary>
    internal enum UsbRelayCommand
    {
        /// <summary>
        /// Used as return value to identify invalid command
        /// </summary>
        None = 0x00,

        /// <summary>
        /// Sends information about device (currently unused)
        /// </summary>
        Info = 0xF3,

        /// <summary>
        /// Sets output state for selected port
        /// </summary>
        SetOutputState = 0x20,

        /// <summary>
        /// Gets output state for selected port
        /// </summary>
        GetOutputState = 0x30,
    }

    /// <summary>
    /// Define acknowledge bytes
    /// </summary>
    internal enum UsbRelayAck
    {
        /// <summary>
        /// Definition of ok byte
        /// </summary>
        [Description("OK")] Ok = 0x0,

        /// <summary>
        /// Definition of unspecified error byte
        /// </summary>
        [Description("Unspecified device error.")]
        UnspecifiedError = 0x1,
        
        /// <summary>
        /// Definition of <see cref="UsbRelayCommand.None"/> byte
        /// </summary>
        [Description("Received command is unknown.")]
        InvalidCmd = 0x2,

        /// <summary>
        /// Definition of invalid that byte
        /// </summary>
        [Description("Invalid data length or data contains invalid value.")]
        InvalidData = 0x3,

        /// <summary>
        /// Definition of write or access forbidden byte
        /// </summary>
        [Description("Request was not performed because some conditions were not fulfilled.")]
        WriteOrAccessForbidden = 0x4,

        /// <summary>
        /// Definition of device failure
        /// </summary>
        [Description("Failure of device.")]
        DeviceFailure = 0x5,
        
        // signed values could be ignored

        /// <summary>
        /// Definition of data transfer byte
        /// </summary>
        [Description("Automatically sent instruction - data transferring")]
        DataTransferring = 0xC,

        /// <summary>
        /// Definition of data value change byte
        /// </summary>
        [Description("Automatically sent instruction - change of logic value on universal input.")]
        UniversalInputValueChange = 0xD,

        /// <summary>
        /// Definition of continual measurement byte
        /// </summary>
        [Description("Automatically sent instruction - continual measurement.")]
        ContinualMeasurement = 0xE,

        /// <summary>
        /// Definition of other byte
        /// </summary>
        [Description("Automatically sent instruction - other")]
        Other = 0xF
    }

    /// <summary>
    /// These classes define structure of commands and acknowledge bytes
    /// in order to ease their construction and validation
    /// </summary>
    interface IUsbRelayCommand
    {
        /// <summary>
        /// Returns outgoing bytes of command.
        /// Should not include validation byte.
        /// </summary>
        /// <returns><see cref="byte"/>[] of command to be sent.</returns>
        byte[] GetRawData();

        /// <summary>
        /// Returns whether correct acknowledgment for this command has been received.
        /// </summary>
        /// <param name="result">The validated data.</param>
        /// <returns>True if correctly validated</returns>
        bool CompareSignature(UsbParserResult result);
    }

    /// <summary>
    /// A shared interface that could aggregate incoming data
    /// </summary>
    interface IUsbRelayParser
    {
        /// <summary>
        /// Entrypoint method for incoming byte
        /// </summary>
        /// <param name="receivedByte"><see cref="byte"/> that is to be interpreted.</param>
        /// <returns>Currently parsed data</returns>
        UsbParserResult ParseData(byte receivedByte);

        /// <summary>
        /// Returns type to initial state.
        /// </summary>
        void Reset();
    }
}
