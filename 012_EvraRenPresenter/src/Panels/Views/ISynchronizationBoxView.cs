/*
 * Shows the detected input signal frequency in hertz; the value is nullable.
 */
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface ISynchronizationBoxView : IPanelView
{
    void SetDetectedInputSignalFreqHz(double? signalFreqHz);
}
