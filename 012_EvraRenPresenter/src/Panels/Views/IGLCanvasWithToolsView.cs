/*
 * A presenter uses this contract to drive a canvas panel with image tools. The canvas shows scene
 * images, thermal data, and tracked reference, deformed and measuring data. The presenter also
 * toggles display options, overlays and tool buttons. Through IDisplayedCanvasImageProvider the
 * panel also exposes the image it displays. Several setters take a refreshCanvas flag that chooses
 * whether the canvas redraws as part of the call. RefreshCanvas redraws on its own.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.Geometry;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;
using EvraRen.Utilities;
using System.Drawing;

namespace EvraRen.Presenter.Panels.Views;

public interface IGLCanvasWithToolsView : IPanelView, IDisplayedCanvasImageProvider
{
    /// <summary>
    /// Two flags keep primitives added in this display apart from primitives added in other
    /// displays.
    /// </summary>
    void SetPrimitivesAdded(bool addedHere, bool addedInOtherDisplays);

    void SetProbesHidden(bool value);

    void SetInvertColors(bool value);

    void SetFocus(bool value);

    void SetClippings(bool value);

    void SetPseudoColors(bool value);

    void SetOverlayInteractivityEnabled(bool value);

    /// <summary>
    /// Sets the enabled and checked state of the optical axis button in one call.
    /// </summary>
    void SetOpticalAxisBtnEnabledAndChecked(bool isEnabled, bool isChecked, bool refreshCanvas);

    void SetCoordinateSystemBtnEnabled(bool value);

    void SetCoordinateSystemBtnChecked(bool value);

    void SetScaleCaliperEnabled(bool value);

    /// <summary>
    /// The color scale arrives as an array of uint color values.
    /// </summary>
    void SetColorScheme(uint[] colorScale);

    void RestoreCameraParameters(CameraUiParameters cameraParams);

    /// <summary>
    /// Only called for mono and stereo scenes
    /// </summary>
    void SetAoiProperties(Rectangle aoi, bool isSelectionActive, bool isSelectionCentered, bool isVisibleWhenInactive, bool refreshCanvas);

    void SetImageToolsEnabled(bool value);

    void SetVideoSavingEnabled(bool value);

    void SetStopVideoVisible(bool visible);

    void UpdateCoordinateSystem3DVisibilityAndInteractivity();
    /// <summary>
    /// 2D and 3D coordinate systems are set through separate methods, and each can skip the redraw.
    /// </summary>
    void SetCoordinateSystem2D(CoordinateSystem2D coordinateSystem, bool refreshCanvas);
    void SetCoordinateSystem3D(CoordinateSystem3D coordinateSystem, bool refreshCanvas);

    void SetOpticalAxis(DoublePoint centerPx, bool refreshCanvas);

    void SetVectorMultiplier(float vectorMultiplier, bool refreshCanvas);

    /// <summary>
    /// Reference and measuring data are initialized here from tracked data alone, while the Show
    /// methods below also take graph data.
    /// </summary>
    void InitReferenceData(ReferenceTrackedData trackedDataPx);

    void InitMeasuringData(ReferenceTrackedData measuringDataPx);

    /// <summary>
    /// A single method both shows and hides the map; the min and max values travel with the float
    /// grid.
    /// </summary>
    void ShowOrHideDistortionsMap(bool showNotHide, float[,] map, double min, double max);

    void ResetScaleRange();

    void SetExtensometerCalibrationActive(bool active);
    void SetThermalCalibrationActive(bool active);
    void RefreshCanvas();
    void SetTemplateSize(Size templateSize, Size widthTemplateSize);
    /// <summary>
    /// Frame data arrives wrapped in CountedRef, together with a RangeD temperature range.
    /// </summary>
    void SetThermalData(CountedRef<CameraFrameData> frameData, RangeD tempRange);
    /// <summary>
    /// The scene image is shown through a perspective transform matrix, and the motion-removal
    /// coordinate system is nullable.
    /// </summary>
    void DisplaySceneImage(CameraFrameData frame, PerspectiveTransformMatrix t, DoubleCoordinateSystem? motionRemovalSystem);
    void UpdateShownValues(string aggregatedGraphDataValues);
    /// <summary>
    /// Each Show method pairs tracked data with graph frame data; of the three, only
    /// ShowMeasuringData takes a refreshCanvas flag.
    /// </summary>
    void ShowReferenceTrackedData(ReferenceTrackedData trackedDataPx, GraphFrameData graphDataMm);
    void ShowDeformedTrackedData(ImageTrackedData trackedDataPx, GraphFrameData graphDataMm);
    void ShowMeasuringData(ReferenceTrackedData imageDataPx, GraphFrameData graphDataMm, bool refreshCanvas);
    void UpdateToolsPresenter();
    void SetCameraCalibrated(bool calibrated);
}
