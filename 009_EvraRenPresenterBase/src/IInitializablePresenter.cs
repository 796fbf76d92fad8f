/*
 * Presenter life cycle: initialized on first show and released on closing, with its message
 * reporter and initialized flag exposed.
 */
using EvraRen.Presenter.Base.Services;

namespace EvraRen.Presenter.Base
{
    public interface IInitializablePresenter
    {
        IMessageReporter MessageReporter { get; }

        bool Initialized { get; }

        void InitializeOnFirstShow();

        void ReleaseOnClosing();
    }
}
