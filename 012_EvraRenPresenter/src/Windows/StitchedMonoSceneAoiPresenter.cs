/*
 * Ties the shared AOI selection logic to a stitched mono scene view; its constructor only passes
 * the services, camera panel, scene view and canvas views to the base unchanged.
 */
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;

namespace EvraRen.Presenter.Windows
{
    public class StitchedMonoSceneAoiPresenter : SceneAoiPresenter
    {
        protected StitchedMonoSceneAoiPresenter(EvraRenApplicationUiServices appServices,
            ICameraPanelView cameraPanelView, IStitchedMonoSceneView stitchedMonoSceneView,
            IGLCanvasWithToolsView[] canvasViews)
            : base(appServices, cameraPanelView, stitchedMonoSceneView, canvasViews)
        {}
    }
}
