/*
 * Adds to the single-view scene presenter the camera storage that the view's CamStorageIndex
 * selects within the scene's storage.
 */
using EvraRen.Domain.Repository;
using EvraRen.Presenter.Base;
using EvraRen.Presenter.Services;

namespace EvraRen.Presenter
{
    public abstract class CameraSingleViewSceneProjectPresenter<TView> : SingleViewSceneProjectPresenter<TView>
        where TView : IView
    {
        protected readonly ICameraStorage CameraStorage;

        protected CameraSingleViewSceneProjectPresenter(EvraRenApplicationUiServices appServices, TView view)
            : base(appServices, view)
        {
            int camStorageIndex = view.Id.CamStorageIndex;
            // SceneStorage is already set here because the base constructors run before this body.
            this.CameraStorage = this.SceneStorage.CameraStorages[camStorageIndex];
        }
    }
}
