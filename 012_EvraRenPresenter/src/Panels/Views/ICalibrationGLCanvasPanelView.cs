using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Presenter.Base;
using System.Drawing;

namespace EvraRen.Presenter.Panels.Views;

/// <summary>
/// View contract for the calibration canvas that shows a camera frame and lets reference markers be
/// placed and dragged.
/// </summary>
public interface ICalibrationGLCanvasPanelView : IPanelView
{
    /// <summary>
    /// Property controlling activity of the "add markers by click" mode.
    /// </summary>
    bool AddMarkerByClickActive { get; set; }

    /// <summary>
    /// Property for setting coordinates of the reference markers.
    /// </summary>
    ReferenceTrackedData ReferenceDataPx { get; set; }

    /// <summary>
    /// Method to show the provided camera frame
    /// </summary>
    /// <param name="cameraFrameData"></param>
    public void DisplayImage(CameraFrameData cameraFrameData);

    /// <summary>
    /// Add marker at the specified position to the display.
    /// </summary>
    /// <param name="markerId">The ID of the marker.</param>
    /// <param name="markerPos">The position of the marker.</param>
    void AddMarker(int markerId, PointF markerPos);

    /// <summary>
    /// Update all markers displayed with dragging behavior.
    /// </summary>
    void UpdateMarkers();

    /// <summary>
    /// Clear the canvas.
    /// The canvas will disable click-adding and dragging of markers.
    /// </summary>
    void ClearAll();

    /// <summary>
    /// Update the template size overlay
    /// </summary>
    /// <param name="size"></param>
    void SetTemplateSize(Size size);
}
