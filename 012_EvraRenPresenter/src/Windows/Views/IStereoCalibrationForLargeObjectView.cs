using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Dialog that builds a stereo calibration from two mono calibrations and marked reference points.
/// </summary>
public interface IStereoCalibrationForLargeObjectView : IModalDialog
{
}
