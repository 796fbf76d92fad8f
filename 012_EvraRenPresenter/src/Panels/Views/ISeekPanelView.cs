using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// View contract for the seek bar with reference, end and time-slice marks.
/// </summary>
public interface ISeekPanelView : IPanelView
{
    /// <summary>
    /// The frame index the seek bar shows at the moment.
    /// </summary>
    int CurrentValue { get; }

    /// <summary>
    /// Quick enable/disable of    the particular controls (according to the present hardware supported features), without updating the controls content (used when test is running)
    /// </summary>
    /// <param name="referenceAndEndEnabled"></param>
    /// <param name="markEnabled"></param>
    void EnableRangeManipulation(bool referenceAndEndEnabled, bool markEnabled);

    void SetReferenceIndex(int referenceFrameIndex);

    void SetEndIndex(int endFrameIndex);

    /// <summary>
    /// A null mark removes the time-slice mark.
    /// </summary>
    void SetTimeSliceMark(int? mark);

    void SetFrameSeekerLength(int length);

    /// <summary>
    /// The isReference flag tells the view that the new position is the reference frame.
    /// </summary>
    void SetFrameSeekerPosition(int globalFrameIndex, bool isReference);

    void UncheckPlayButtons();

    /// <summary>
    /// The computed range runs from start to end in frames; allDataComputed marks that no more
    /// frames remain to compute.
    /// </summary>
    void SetComputedRange(int start, int end, bool allDataComputed);
}
