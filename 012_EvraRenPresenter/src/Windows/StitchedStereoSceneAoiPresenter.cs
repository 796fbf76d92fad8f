/*
 * Ties the shared AOI selection logic to a stitched stereo scene view; its constructor only passes
 * the services, camera panel, scene view and canvas views to the base class unchanged.
 */
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;

namespace EvraRen.Presenter.Windows
{
    public class StitchedStereoSceneAoiPresenter : SceneAoiPresenter
    {
        protected StitchedStereoSceneAoiPresenter(EvraRenApplicationUiServices appServices,
            ICameraPanelView cameraPanelView, IStitchedStereoSceneView stitchedStereoSceneView,
            IGLCanvasWithToolsView[] canvasViews)
            : base(appServices, cameraPanelView, stitchedStereoSceneView, canvasViews)
        {}
    }
}
