/*
 * An analog service whose channels are calibrated one value at a time and then finalized, with
 * queries for running, support, state and error text.
 */
using EvraRen.Domain.DataTypes.IO;
using EvraRen.Domain.Testers;

namespace EvraRen.Presenter.Base.Services.IO
{
    public interface ICalibratableAnalogService
    {
        bool IsRunning { get; }

        bool CalibrationSupported { get; }

        ServiceState ServiceState { get; }

        string ErrorMessage { get; }

        void CalibrateChannel(int channelIndex, AnalogCalibrationValue value);

        void FinalizeCalibration();
    }
}
