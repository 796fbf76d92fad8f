/*
 * View contract for the save-video dialog, which the presenter fills in and which returns a
 * SaveVideoInfo as its modal data.
 */
using EvraRen.Presenter.Base.DataTypes;

namespace EvraRen.Presenter.Base.Dialogs.Views
{
    public interface ISaveVideoDialogView : IModalDialog<SaveVideoInfo>
    {
        void InitPlaybackParameters(double fps, bool computedFramesOnly, bool computedDataAvailable);

        void InitRangeSelection(int frameCount, int currentFrame, int rangeStart, int rangeEnd, bool rangeBackwards);

        void SuppressSaveFunction();

        void UpdateVideoLength();
    }
}
