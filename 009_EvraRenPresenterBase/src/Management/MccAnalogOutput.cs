using MccDaq;
using EvraRen.Domain.Testers;

namespace EvraRen.Presenter.Base.Management
{
    /// <summary>
    /// Analog output on the D/A channels of an MCC board (Universal Library), 0 to 10 V: a
    /// normalized value 0..1 is written as the matching share of the converter's full scale.
    /// </summary>
    public sealed class MccAnalogOutput : IAnalogOutput
    {
        private const Range OutputRange = Range.Uni10Volts;

        private readonly MccBoard _board;
        private readonly int _channelCount;
        private readonly int _fullScale;

        /// <exception cref="MccException">The board cannot be found or has no analog outputs.</exception>
        public MccAnalogOutput(int deviceNumber)
        {
            _board = new MccBoard(deviceNumber);
            CheckError(_board.BoardConfig.GetNumDaChans(out _channelCount));
            CheckError(_board.BoardConfig.GetDaResolution(out int resolution));
            if (_channelCount == 0)
            {
                throw new MccException("MCC board " + deviceNumber + " has no analog output channels.");
            }

            _fullScale = (1 << resolution) - 1;
        }

        public void SendValue(int channel, double normalizedValue, ulong timestampUs)
        {
            if (channel < 0 || channel >= _channelCount)
            {
                throw new MccException("MCC analog output channel " + channel + " does not exist.");
            }

            CheckError(_board.AOut(channel, OutputRange, (ushort)(normalizedValue * _fullScale)));
        }

        public void Dispose()
        {
        }

        private static void CheckError(ErrorInfo result)
        {
            if (result.Value != ErrorInfo.ErrorCode.NoErrors)
            {
                throw new MccException(result.Message);
            }
        }
    }
}
