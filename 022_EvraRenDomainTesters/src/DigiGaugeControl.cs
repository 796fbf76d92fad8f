/*
 * Drives a DigiGauge device through the SobriInputOutputLib base class, turning typed calls into
 * byte parameter arrays handed to SendCommand, StartMeasurement, StopMeasurement and Calibrate.
 * SendSamples, OutputStart and OutputStop first check IsDeviceOpen and throw
 * InvalidOperationException when the device is not open; CalibrateChannel has no such check.
 * Channel numbers go out one-based, and 16-bit values go out with their bytes reversed from
 * BitConverter's machine order. The error-code table returned to the base maps single-bit codes to
 * localized messages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Automation.BDaq;

namespace EvraRen.Domain.Testers

{
    public class DigiGaugeControl : SobriInputOutputLib
    {
        public const byte ChannelCount = 4;

        protected override string DeviceIdString => "DigiGauge";

        /// <summary>
        /// Packet id passed to SendCommand for sample uploads.
        /// </summary>
        private const byte SendValuePacketId = 0x73;

        /// <summary>
        /// Per-channel flag byte written by OutputStart, one byte for each channel.
        /// </summary>
        private const byte ChannelOn = 0x31;

        private const byte ChannelOff = 0x30;

        /// <summary>
        /// Static, so every instance shares one table. Keys are 0x00 for success plus distinct
        /// single bits from 0x01 upward, and every bit from 0x20 through 0x2000 maps to the same
        /// unknown-warning text.
        /// </summary>
        private static readonly Dictionary<int, string> ErrorCodesDictionary = new Dictionary<int, string>
        {
            { 0x00, Properties.TesterTypes.ok },
            { 0x01, Properties.TesterTypes.digiGaugeWrongSampleLength },
            { 0x02, Properties.TesterTypes.digiGaugeChannelOutOfRange },
            { 0x04, Properties.TesterTypes.digiGaugeBufferFull },
            { 0x08, Properties.TesterTypes.digiGaugeIncorrectCmd },
            { 0x10, Properties.TesterTypes.digiGaugeCalibrationNotReady },
            { 0x20, Properties.TesterTypes.unknownWarning },
            { 0x40, Properties.TesterTypes.unknownWarning },
            { 0x80, Properties.TesterTypes.unknownWarning },
            { 0x100, Properties.TesterTypes.unknownWarning },
            { 0x200, Properties.TesterTypes.unknownWarning },
            { 0x400, Properties.TesterTypes.unknownWarning },
            { 0x800, Properties.TesterTypes.unknownWarning },
            { 0x1000, Properties.TesterTypes.unknownWarning },
            { 0x2000, Properties.TesterTypes.unknownWarning },
        };

        /// <summary>
        /// Sends the samples to DigiGauge device. Device should be connected during this call.
        /// </summary>
        /// <param name="samples"></param>
        public void SendSamples(IReadOnlyList<DigiGaugeSample> samples)
        {
            if (samples == null)
            {
                throw new ArgumentNullException(nameof(samples));
            }

            if (!IsDeviceOpen)
            {
                throw new InvalidOperationException("Send samples failed. Device is not open.");
            }

            // Each sample adds one channel byte, the bytes of TimestampUs and two value bytes.
            // These are concatenated into one payload sent as a single command, so an empty list
            // sends an empty payload.
            var buffer = new List<byte>();

            foreach (var sample in samples)
            {
                // Scales the normalized value to the full 16-bit range, truncating toward zero.
                // For example, 0.5 gives 32767.5, stored as 32767, and 1.0 gives 65535.
                var normalizedValueAsUInt16 = (ushort)((sample.NormalizedValue * ushort.MaxValue) + 0.0);

                // The zero-based channel becomes one-based on the wire. Convert.ToByte throws if
                // the result does not fit in a byte.
                buffer.Add(Convert.ToByte(sample.Channel + 1));
                // Reversing BitConverter's output gives big-endian bytes on little-endian
                // machines.
                buffer.AddRange(BitConverter.GetBytes(sample.TimestampUs).Reverse());
                buffer.AddRange(BitConverter.GetBytes(normalizedValueAsUInt16).Reverse());
            }

            SendCommand(SendValuePacketId, buffer.ToArray());
        }

        public void OutputStart(uint bufferSize, byte selectedChannels)
        {
            if (!IsDeviceOpen)
                throw new InvalidOperationException("Output start failed. Device is not open.");

            // Clamps to 1..255 so the value fits the single size byte. For example, 0 becomes 1
            // and 1000 becomes 255.
            bufferSize = Math.Min(byte.MaxValue, Math.Max(1, bufferSize));

            var parameters = new List<byte>
            {
                Convert.ToByte(bufferSize)
            };

            // Reads bits 0 to 3 of the mask and ignores higher bits. For mask 0b0101 the
            // parameters become size, On, Off, On, Off, five bytes in all.
            for (var channelIndex = 0; channelIndex < ChannelCount; ++channelIndex)
            {
                var isOn = ((1 << channelIndex) & selectedChannels) != 0;

                parameters.Add(isOn ? ChannelOn : ChannelOff);
            }

            StartMeasurement(parameters.ToArray());
        }

        public void OutputStop(DigiGaugeStopMode stopMode)
        {
            if (!IsDeviceOpen)
            {
                throw new InvalidOperationException("Output stop failed. Device is not open.");
            }

            // The stop mode's underlying value is sent as a single byte.
            StopMeasurement(new[] { (byte)stopMode });
        }

        public void CalibrateChannel(int channelIndex, AnalogCalibrationValue calibValue)
        {
            UInt16 inputValue;

            // Maximum maps to 65535 and Minimum to 0. Any other value maps to 65535 * 0.5 =
            // 32767.5, truncated to 32767.
            switch (calibValue)
            {
                case AnalogCalibrationValue.Minimum:
                    inputValue = UInt16.MinValue;
                    break;
                case AnalogCalibrationValue.Maximum:
                    inputValue = UInt16.MaxValue;
                    break;
                default:
                    inputValue = (UInt16)(UInt16.MaxValue * 0.5);
                    break;
            }

            var parameters = new List<byte>
            {
                Convert.ToByte(channelIndex + 1)
            };

            // Uses the same one-based channel byte and reversed 16-bit value layout as
            // SendSamples.
            parameters.AddRange(BitConverter.GetBytes(inputValue).Reverse());

            Calibrate(parameters.ToArray());
        }

        protected override Dictionary<int, string> GetErrorCodesDictionary()
        {
            return ErrorCodesDictionary;
        }

    }
}
