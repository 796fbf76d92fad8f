/*
 * Single-object services giving access to the view factory, message reporter and project manager.
 */
using EvraRen.Utilities;

namespace EvraRen.Presenter.Base.Services
{
    public interface IApplicationUiServices : ISingleObject
    {
        IViewFactory ViewFactory { get; }

        IMessageReporter MessageReporter { get; }

        UiProjectLifetimeManagerBase ProjectManager { get; }
    }
}
