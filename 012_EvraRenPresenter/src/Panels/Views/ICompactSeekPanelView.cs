/*
 * Sets the length of a compact frame seeker and its position as a global frame index.
 */
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

public interface ICompactSeekPanelView : IPanelView
{
    void SetFrameSeekerLength(int length);

    void SetFrameSeekerPosition(int globalFrameIndex);
}
