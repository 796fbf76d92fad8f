/*
 * Ties the shared AOI selection logic to a mono scene view; its constructor only passes the
 * services, camera panel, scene view and canvas views to the base.
 */
using EvraRen.Presenter.Panels.Views;
using EvraRen.Presenter.Services;
using EvraRen.Presenter.Windows.Views;

namespace EvraRen.Presenter.Windows
{
    public class MonoSceneAoiPresenter : SceneAoiPresenter
    {
        protected MonoSceneAoiPresenter(EvraRenApplicationUiServices appServices, ICameraPanelView cameraPanelView,
            IMonoSceneView monoSceneView, IGLCanvasWithToolsView[] canvasViews)
            : base(appServices, cameraPanelView, monoSceneView, canvasViews)
        {}
    }
}
