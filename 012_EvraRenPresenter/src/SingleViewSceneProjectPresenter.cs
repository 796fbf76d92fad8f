/*
 * Narrows the scene presenter to exactly one view. The constructor wraps that view in a
 * one-element array for the base checks, and View returns that element.
 */
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Services;

namespace EvraRen.Presenter
{
    public abstract class SingleViewSceneProjectPresenter<TView> : SceneProjectPresenterBase<TView>
        where TView : IView
    {
        protected SingleViewSceneProjectPresenter(EvraRenApplicationUiServices appServices, TView view)
            : base(appServices, new TView[] { view })
        {
        }

        protected TView View => this.Views[0];
    }
}
