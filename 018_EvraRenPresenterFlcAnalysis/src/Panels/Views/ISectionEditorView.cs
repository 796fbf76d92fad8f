/*
 * View for the section editor. The presenter enables it, shows the reference area in a color scale
 * over the marked data, and shows scene frames with marked-frame and last-frame flags. It also
 * pushes section and geometry values and asks for area refreshes.
 */
using System;
using EvraRen.Domain.Cameras;
using EvraRen.Domain.DataTypes.TrackedData;
using EvraRen.Domain.FlcAnalysis.Repository;
using EvraRen.Presenter.Base;

namespace EvraRen.Presenter.FlcAnalysis.Panels.Views
{
    public interface ISectionEditorView : IPanelView, IDisposable
    {
        void DisplayAreaData(uint[] colorScale, ReferenceTrackedData referenceDataPx, ImageTrackedData markedDataPx);
        void DisplaySceneImage(CameraFrameData frame, bool isMarkedFrame, bool isLastFrame);
        void SetCrackLineAvailable(bool available);
        void SetSectionData(IFlcPathInfo pathInfo, IReadOnlySectionParameters sectionParameters);
        void SetAverageSegmentCount(int count);
        void SetGeometryMm(int geometryMm);
        void RefreshAreaDisplay();
    }
}
