/*
 * Listener told when a project opens, with its UI services, and when it is closing.
 */
namespace EvraRen.Presenter.Base.Services
{
    public interface IUiProjectLifetimeEventListener
    {
        void OnProjectOpened(ProjectUiServices services);

        void OnProjectClosing();
    }
}
