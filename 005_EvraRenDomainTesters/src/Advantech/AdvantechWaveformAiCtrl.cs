/*
 * Runs an Advantech waveform control in continuous buffered acquisition and keeps, for each
 * channel, the average of the latest block of samples, so GetVoltage returns a smoothed value
 * without touching the device. Initialize configures recording and conversion, allocates the
 * result array and starts acquisition. From then on, the DataReady handler refills that array on
 * each event while GetVoltage reads it. Initialize must run before GetVoltage, since the array
 * exists only after it.
 */
using System;
using System.Linq;
using Automation.BDaq;

namespace EvraRen.Domain.Testers.Advantech
{
    public class AdvantechWaveformAiCtrl : IAdvantechAiCtrl, IDisposable
    {
        #region Constants

        /// <summary>
        /// At this rate, 500 samples correspond to 5 ms.
        /// </summary>
        private const int SamplingFrequencyHz = 100000;
        private const int BufferSize = 500;

        #endregion

        #region Fields

        private readonly WaveformAiCtrl _ctrl;

        /// <summary>
        /// Latest averaged voltage per channel, indexed by channel number; entries stay null until
        /// the first DataReady event fills them.
        /// </summary>
        private double?[] _channelData;

        #endregion

        #region Constructors

        public AdvantechWaveformAiCtrl()
        {
            _ctrl = new WaveformAiCtrl();
            _ctrl.DataReady += CtrlOnDataReady;
        }

        #endregion

        #region Properties

        public int ChannelCount => Channels.Length;
        public AiChannel[] Channels => _ctrl.Channels;
        public bool Initialized => _ctrl.Initialized;

        #endregion

        #region Methods:public

        public void Initialize(int deviceNumber, string profileFilePath)
        {
            // Selected device.
            _ctrl.SelectedDevice = new DeviceInformation(deviceNumber);
            if (!string.IsNullOrEmpty(profileFilePath))
            {
                _ctrl.LoadProfile(profileFilePath);
            }

            // Section lengths for buffered ring mode.
            _ctrl.Record.SectionCount = 0;
            // Each section holds BufferSize samples per channel, which is the block size the
            // DataReady handler splits and averages.
            _ctrl.Record.Cycles = 1;
            _ctrl.Record.SectionLength = BufferSize;

            // Conversion settings.
            _ctrl.Conversion.ChannelStart = 0;
            // Every channel from 0 upward is converted, so the interleaved data in the handler
            // contains all channels in order.
            _ctrl.Conversion.ChannelCount = _ctrl.ChannelCount;
            _ctrl.Conversion.ClockRate = SamplingFrequencyHz;

            // Output data buffer.
            _channelData = new double?[Channels.Length];

            var ret = _ctrl.Prepare();
            if (ret == ErrorCode.Success)
            {
                ret = _ctrl.Start();
            }

            if (ret != ErrorCode.Success)
            {
                throw new InvalidOperationException("Failed to start buffered analog input.");
            }
        }

        public double? GetVoltage(int channelNumber)
        {
            return channelNumber >= 0 && channelNumber < Channels.Length ? _channelData[channelNumber] : null;
        }

        public RangeInfo GetRangeInfo(AnalogInputChannel channel)
        {
            return channel.ChannelNumber >= 0 && channel.ChannelNumber < Channels.Length
                ? _ctrl.Channels[channel.ChannelNumber].ValueRange.GetRangeInfo()
                : null;
        }

        public void Cleanup()
        {
            _ctrl.Cleanup();
        }

        /// <summary>
        /// Called when data from the device is ready to be consumed.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="args">Event arguments.</param>
        private void CtrlOnDataReady(object sender, BfdAiEventArgs args)
        {
            try
            {
                // Events that arrive after the control has gone idle are ignored.
                if (_ctrl.State == ControlState.Idle)
                {
                    return;
                }

                // Get & process the data.
                var data = new double[args.Count];
                int channelCount = _ctrl.Conversion.ChannelCount;
                var readCode = _ctrl.GetData(args.Count, data);

                if (readCode != ErrorCode.Success && readCode != ErrorCode.WarningRecordEnd)
                {
                    Console.Error.WriteLine("GetData failed.");
                    return;
                }

                // Samples arrive interleaved by channel: with 4 channels, dataToRead is 4 × 500 =
                // 2000, and channel 1 takes indices 1, 5, 9 … 1997, giving 500 values. This relies
                // on data holding at least that many values.
                int dataToRead = channelCount * BufferSize;
                for (int ch = 0; ch < channelCount; ch++)
                {
                    var buff = new double[BufferSize];
                    for (int src = ch, dst = 0; src < dataToRead; src += channelCount, dst++)
                    {
                        buff[dst] = data[src];
                    }

                    _channelData[ch] = buff.Average();
                    // A differential channel's average is copied to the next channel number, and
                    // that channel is then skipped, so both report the same value.
                    if (Channels[ch].SignalType == AiSignalType.Differential)
                    {
                        _channelData[ch + 1] = _channelData[ch];
                        ch++;
                    }
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("OnDataReady failed. " + e.Message);
            }
        }

        #endregion

        #region Methods:IDisposable

        public void Dispose()
        {
            _ctrl.Dispose();
        }

        #endregion
    }
}
