/*
 * Analog output that also accepts a calibration value per channel index.
 */
using System;

namespace EvraRen.Domain.Testers
{
    public interface ICalibratableAnalogOutput : IAnalogOutput, IDisposable
    {
        void CalibrateChannel(int channelIndex, AnalogCalibrationValue value);
    }
}
