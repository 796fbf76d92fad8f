/*
 * Wraps an Advantech instant analog-input control so each voltage request does one immediate
 * device read, giving callers a synchronous implementation of IAdvantechAiCtrl. Initialize must
 * select the device before any read, and the wrapped control is owned here and released by
 * Dispose.
 */
using Automation.BDaq;
using System;

namespace EvraRen.Domain.Testers.Advantech
{
    /// <summary>
    /// An <see cref="InstantAiCtrl"/> implementation.
    /// </summary>
    public class AdvantechInstantAiCtrl : IAdvantechAiCtrl, IDisposable
    {
        private readonly InstantAiCtrl _ctrl;

        public AdvantechInstantAiCtrl()
        {
            _ctrl = new InstantAiCtrl();
        }

        public int ChannelCount => Channels.Length;
        public AiChannel[] Channels => _ctrl.Channels;
        public bool Initialized => _ctrl.Initialized;

        public void Initialize(int deviceNumber, string profileFilePath)
        {
            _ctrl.SelectedDevice = new DeviceInformation(deviceNumber);
            if (!string.IsNullOrEmpty(profileFilePath))
            {
                _ctrl.LoadProfile(profileFilePath);
            }
        }

        public void Cleanup()
        {
            _ctrl.Cleanup();
        }

        /// <summary>
        /// Returns null both for an out-of-range channel and for a failed read, so callers can tell
        /// the two apart only through the error console line.
        /// </summary>
        public double? GetVoltage(int channelNumber)
        {
            if (channelNumber < 0 || channelNumber >= ChannelCount)
            {
                return null;
            }

            var ret = _ctrl.Read(channelNumber, out double voltage);
            if (ret != ErrorCode.Success)
            {
                Console.Error.WriteLine($"{nameof(GetVoltage)} read failed!");
                return null;
            }
            return voltage;
        }

        public RangeInfo GetRangeInfo(AnalogInputChannel channel)
        {
            // Bounds here come from the wrapped control's ChannelCount, while GetVoltage checks
            // against the length of the Channels array.
            if (channel.ChannelNumber < 0 || channel.ChannelNumber >= _ctrl.ChannelCount)
            {
                return null;
            }

            return _ctrl.Channels[channel.ChannelNumber].ValueRange.GetRangeInfo();
        }

        public void Dispose()
        {
            _ctrl.Dispose();
        }
    }
}
