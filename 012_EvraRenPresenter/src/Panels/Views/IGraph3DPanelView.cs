/*
 * Contract for a 3D graph panel that can clear everything, show stereo tracked data with an
 * isReference flag, and texture from per-camera reference data, image data and frames. It also
 * sets color, vector scale and origin display, and provides its canvas image.
 */
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Base.DataTypes;

namespace EvraRen.Presenter.Panels.Views;

public interface IGraph3DPanelView : IPanelView, IDisplayedCanvasImageProvider
{
    void SetVideoSavingEnabled(bool value);

    void SetStopVideoVisible(bool visible);

    void ClearEverything();

    void UpdateStereoData(ReferenceTrackedData info, RealTrackedData data,
        bool isReference, bool refreshCanvas);

    void UpdateTextureData(ReferenceTrackedData[] referenceData, ImageTrackedData[] imageData, CameraFrameData[] frames);

    void SetColorScheme(uint[] colorScale);

    void SetVectorMultiplier(float vectorMultiplier, bool refreshCanvas);

    void SetCoordinateSystemOriginShown(bool shown);
}
