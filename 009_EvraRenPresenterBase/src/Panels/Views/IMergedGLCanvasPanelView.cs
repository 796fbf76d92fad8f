/*
 * Contract for the merged GL canvas panel, which the presenter drives by pushing state: toolbar
 * toggles, overlay tools, colors, coordinate systems, camera frames, and tracked data for
 * reference, deformed and measuring display. Through IDisplayedCanvasImageProvider it also returns
 * the displayed size and a bitmap of the canvas.
 */
using System.Drawing;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.Computation;
using EvraRen.Domain.DataTypes;
using EvraRen.Domain.DataTypes.GraphData;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Presenter.Base.DataTypes;

namespace EvraRen.Presenter.Base.Panels.Views
{
    public interface IMergedGLCanvasPanelView : IPanelView, IDisplayedCanvasImageProvider
    {
        /// <summary>
        /// These three properties are write-only, so their state cannot be read back through this
        /// interface.
        /// </summary>
        bool IsCoordinateSystemBtnEnabled { set; }

        bool IsCoordinateSystemBtnChecked { set; }

        bool OverlayInteractivityEnabled { set; }

        /// <summary>
        /// Takes separate flags for primitives added in this display and in other displays.
        /// </summary>
        void SetPrimitivesAdded(bool addedHere, bool addedInOtherDisplays);

        void SetProbesHidden(bool value);

        void SetInvertColors(bool value);

        void SetClippings(bool value);

        void SetMetrologyToolEnabled(bool value);

        void SetFocusToolEnabled(bool value);

        void SetVideoSavingEnabled(bool value);

        void SetStopVideoVisible(bool visible);

        void SetVectorMultiplier(float vectorMultiplier, bool refreshCanvas);

        /// <summary>
        /// The color scale arrives as an array of raw uint values.
        /// </summary>
        void SetColorScheme(uint[] colorScale);

        void RestoreCameraParameters(CameraUiParameters cameraParams);


        // ====== REFERENCE, DEFORMED, SLAVE */MEASURING DRAWING


        void InitReferenceData(params ReferenceTrackedData[] trackedDataPx);

        void InitMeasuringData(ReferenceTrackedData measuringDataPx);

        void SetCoordinateSystem2D(int index, CoordinateSystem2D coordSystem, bool mappingChanged, bool refreshCanvas);

        void ResetScaleRange();

        void RefreshCanvas();

        void SetTemplateSize(Size templateSize, Size widthTemplateSize);

        void SetCameraFrameData(CameraFrameData[] frames);

        void ShowReferenceTrackedData(ReferenceTrackedData trackedDataPx, GraphFrameData graphDataMm);

        void ShowDeformedTrackedData(DeformedTrackedData trackedDataPxOrMm, GraphFrameData graphDataMm, bool isReference);

        void ShowMeasuringData(IRenderableTrackedData measuringDataPxOrMm, GraphFrameData graphDataMm, bool refreshCanvas);

        void SetCameraCalibrated(bool calibrated);
    }
}
