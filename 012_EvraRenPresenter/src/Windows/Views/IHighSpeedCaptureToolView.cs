using EvraRen.Domain.Cameras;
using EvraRen.Domain.Cameras.CameraTypes;
using EvraRen.Domain.DataTypes.Settings;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Dialog contract for high speed capture with a pretrigger part.
/// </summary>
public interface IHighSpeedCaptureToolView : IModalDialog, ICloseableWindowView
{
    DecimalValueAndRange Fps { get; set; }

    /// <summary>
    /// Gets or sets a present number of recorded frames,
    /// or a maximum number of frames, which could be recorded with the present settrings (computed from Fps max value, sequence length).
    /// Even it is public property, it's value is determined by the method 'SetSequenceLength'
    /// </summary>
    int MaxRecordedFrames { get; set; }

    int SequenceLengthInFrames { get; set; }

    int CameraCount { get; set; }

    /// <summary>
    /// Index of the camera chosen in the dialog, out of CameraCount.
    /// </summary>
    int SelectedCameraIndex { get; }

    /// <summary>
    /// Gets or sets the unit of type length of the sequence.
    /// </summary>
    SequenceLengthUnit SequenceLengthUnit { get; set; }

    /// <summary>
    /// Gets or sets portion of a total type length (in frames) to be recorded before it sets off a trigger.
    /// </summary>
    PretriggerLengthPercentage PretriggerLengthPercentage { get; set; }

    /// <summary>
    /// Sets if Shading makes sense for high speed capture
    /// </summary>
    /// <param name="supported"></param>
    void SetShadingSupported(bool supported);

    /// <summary>
    /// Called when two-part saving is finished
    /// </summary>
    /// <param name="recordedFramesCount"></param>
    void NotifyRecordingFinished(int recordedFramesCount);

    void DisplayFrame(CameraFrameData frame);
}
