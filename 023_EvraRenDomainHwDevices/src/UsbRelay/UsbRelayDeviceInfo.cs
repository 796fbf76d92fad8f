using System;
using System.Text.RegularExpressions;
using EvraRen.Utilities;

namespace EvraRen.Domain.HwDevices.UsbRelay
{
    /// <summary>
    /// Parsed from a text of the form "name in/out;" returned by the info command.
    /// </summary>
    public class UsbRelayDeviceInfo
    {
        /// <summary>
        /// The name takes at most two words; the input count runs up to the slash and the output
        /// count up to a semicolon.
        /// </summary>
        private const string RegexPattern = @"(?<name>\w*\s*\w*)\s(?<inCount>[^/]*)/(?<outCount>[^;]*)";
        private UsbRelayDeviceInfo() {}

        public int NumberOfOutputs { get; private set; }
        public int NumberOfInputs { get; private set; }
        public string DeviceName { get; private set; }

        internal static UsbRelayDeviceInfo Create(string deviceInfo)
        {
            var m = Regex.Match(deviceInfo, RegexPattern);
            if (m.Success)
                return new UsbRelayDeviceInfo
                {
                    DeviceName = m.Groups["name"].Value,
                    NumberOfInputs = StringConversions.ConvertTo<int>(m.Groups["inCount"].Value),
                    NumberOfOutputs = StringConversions.ConvertTo<int>(m.Groups["outCount"].Value)
                };
            // A non-numeric count throws from ConvertTo, not this exception.
            throw new ArgumentException("Device info string has wrong format.");
        }
    }
}
