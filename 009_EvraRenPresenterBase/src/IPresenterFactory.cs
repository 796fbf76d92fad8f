/*
 * Hands out presenters wrapped in Lazy. One CreatePresenter overload types the result as TBase,
 * which the concrete presenter T must also implement.
 */
using System;
using EvraRen.Presenter.Base.Services;

namespace EvraRen.Presenter.Base
{
    public interface IPresenterFactory
    {
        Lazy<T> GetPresenter<T>()
            where T : IInitializablePresenter;

        Lazy<TBase> CreatePresenter<T, TBase>()
            where T : IInitializablePresenter, TBase
            where TBase: IInitializablePresenter;

        Lazy<T> CreatePresenter<T>()
            where T : IInitializablePresenter;
    }
}
