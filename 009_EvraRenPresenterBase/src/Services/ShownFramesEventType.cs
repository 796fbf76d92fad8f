/*
 * Kinds of change to the shown frames: a seek, arriving camera frames, or newly computed frame
 * data.
 */
namespace EvraRen.Presenter.Base.Services
{
    public enum ShownFramesEventType
    {
        None,
        SeekPerformed,
        CameraFramesArrived,
        FrameDataComputed
    }
}
