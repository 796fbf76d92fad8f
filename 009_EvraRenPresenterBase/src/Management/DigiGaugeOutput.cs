using System.Collections.Generic;
using System.Linq;
using InputOutputHelper;
using EvraRen.Domain.Testers;

namespace EvraRen.Presenter.Base.Management
{
    /// <summary>
    /// Analog output through a DigiGauge device on a serial port: each value goes as one sample
    /// with its time stamp; a test opens the output with the buffer size and the channels in use
    /// and flushes it at its end; channels can be calibrated.
    /// </summary>
    public sealed class DigiGaugeOutput : ICalibratableAnalogOutput, IPreparableAndFinalizableOutput
    {
        private readonly DigiGaugeControl _control = new DigiGaugeControl();

        public DigiGaugeOutput(ComDataParameters connectionParameters)
        {
            try
            {
                _control.OpenDevice(connectionParameters);
            }
            catch
            {
                _control.Dispose();
                throw;
            }
        }

        public void SendValue(int channel, double normalizedValue, ulong timestampUs)
        {
            _control.SendSamples(new[] { new DigiGaugeSample { Channel = channel, NormalizedValue = normalizedValue, TimestampUs = timestampUs } });
        }

        public void PrepareOutput(uint bufferSize, IReadOnlyList<int> selectedChannelIndices)
        {
            _control.OutputStart(bufferSize, (byte)selectedChannelIndices.Aggregate(0, (mask, index) => mask | 1 << index));
        }

        public void FinalizeOutput()
        {
            _control.OutputStop(DigiGaugeStopMode.Flush);
        }

        public void CalibrateChannel(int channelIndex, AnalogCalibrationValue value)
        {
            _control.CalibrateChannel(channelIndex, value);
        }

        public void Dispose()
        {
            _control.Dispose();
        }
    }
}
