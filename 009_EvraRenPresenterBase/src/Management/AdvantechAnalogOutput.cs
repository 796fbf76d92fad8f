using Automation.BDaq;
using EvraRen.Domain.Testers;

namespace EvraRen.Presenter.Base.Management
{
    /// <summary>
    /// Analog output on an Advantech device (DAQNavi instant analog output): a normalized value
    /// 0..1 is written as the matching voltage of the channel's value range.
    /// </summary>
    public sealed class AdvantechAnalogOutput : IAnalogOutput
    {
        private readonly InstantAoCtrl _ctrl = new InstantAoCtrl();

        /// <exception cref="DaqException">The device cannot be selected.</exception>
        public AdvantechAnalogOutput(int deviceNumber)
        {
            try
            {
                _ctrl.SelectedDevice = new DeviceInformation(deviceNumber);
            }
            catch
            {
                _ctrl.Dispose();
                throw;
            }
        }

        public void SendValue(int channel, double normalizedValue, ulong timestampUs)
        {
            RangeInfo range = _ctrl.Channels[channel].ValueRange.GetRangeInfo();
            double value = range.RangeLowVolts + normalizedValue * range.RangeVolts;
            ErrorCode result = _ctrl.Write(channel, value);
            if (result != ErrorCode.Success)
            {
                throw new DaqException(result);
            }
        }

        public void Dispose()
        {
            _ctrl.Dispose();
        }
    }
}
