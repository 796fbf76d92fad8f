using EvraRen.Domain.Cameras;
using EvraRen.Presenter.Base;
using EvraRen.Utilities;
using System.Collections.Generic;

namespace EvraRen.Presenter.Windows.Views;

/// <summary>
/// Dialog contract for defining a coordinate system from grid images on one or more planes.
/// </summary>
public interface ICoordinateSystemView : IModalDialog
{
    /// <summary>
    /// The frame is reference counted and must be released as CountedRef requires once it is no
    /// longer shown.
    /// </summary>
    void DisplayImage(CountedRef<CameraFrameData> frameData);

    void SetPlaneOffsetDisabled(bool disabled);

    /// <summary>
    /// Sets the number of points to be selected per camera. Points are not displayed.
    /// </summary>
    /// <param name="planeOffset"></param>
    /// <param name="good"></param>
    /// <param name="badCameraIndex"></param>
    void SetGridImagesFound(double planeOffset, bool good, int badCameraIndex);

    /// <summary>
    /// All points are set, selection closes, points are displayed
    /// </summary>
    /// <param name="planeOffset"></param>
    /// <param name="cameraIndex"></param>
    /// <param name="keypoints"></param>
    void SetKeypoints(double planeOffset, int cameraIndex, CoordinateSystemKeypoints keypoints);

    /// <summary>
    /// Each offset marks one plane; SelectPlane picks one of these values.
    /// </summary>
    void SetPlanes(List<double> planeOffsets);

    void SelectPlane(double planeOffset);
}
