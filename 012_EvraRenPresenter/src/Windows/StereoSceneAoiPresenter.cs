/*
 * Ties the shared AOI selection logic to a stereo scene view; its constructor only passes the
 * services, camera panel, scene view and canvas views to the base.
 */
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;

namespace EvraRen.Presenter.Windows
{
    public class StereoSceneAoiPresenter : SceneAoiPresenter
    {
        protected StereoSceneAoiPresenter(EvraRenApplicationUiServices appServices, ICameraPanelView cameraPanelView,
            IStereoSceneView stereoSceneView, IGLCanvasWithToolsView[] canvasViews)
            : base(appServices, cameraPanelView, stereoSceneView, canvasViews)
        {}
    }
}
