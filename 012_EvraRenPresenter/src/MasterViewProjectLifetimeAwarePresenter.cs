/*
 * Gives master-view presenters a UI heartbeat hook. Opening the window subscribes to the heartbeat
 * provider, and closing the window unsubscribes. Each tick calls the overridable OnUiHeartBeat,
 * which does nothing by default.
 */
using System;

using EvraRen.Presenter.Base;
using EvraRen.Presenter.Services;

namespace EvraRen.Presenter
{
    public abstract class MasterViewProjectLifetimeAwarePresenter<TView> :
        MasterViewProjectLifetimeAwarePresenterBase<TView, EvraRenUiProjectManager>
        where TView : class, IView
    {
        protected MasterViewProjectLifetimeAwarePresenter(EvraRenApplicationUiServices appServices, TView masterView)
            : base(appServices, masterView)
        {
            this.AppUiServices = appServices ?? throw new ArgumentNullException(nameof(appServices));
        }


        protected EvraRenApplicationUiServices AppUiServices { get; }

        protected override void OnWindowOpen()
        {
            base.OnWindowOpen();

            // The subscription happens after the base open step, so heartbeat ticks reach
            // OnUiHeartBeat only between window open and close.
            this.AppUiServices.HeartBeatProvider.UiHeartBeat += this.HeartBeatProvider_UiHeartBeat;
        }

        protected override void OnWindowClose()
        {
            base.OnWindowClose();

            // Removing the handler stops further ticks and drops the provider's reference to this
            // presenter.
            this.AppUiServices.HeartBeatProvider.UiHeartBeat -= this.HeartBeatProvider_UiHeartBeat;
        }

        /// <summary>
        /// Override this to do periodic UI work; the base version does nothing.
        /// </summary>
        protected virtual void OnUiHeartBeat()
        {
        }

        private void HeartBeatProvider_UiHeartBeat(object sender, Utilities.HeartBeatEventArgs e)
        {
            this.OnUiHeartBeat();
        }
    }
}
