/*
 * A window view that can show itself docked inside a given container.
 */
namespace EvraRen.Presenter.Base
{
    public interface IDockableWindowView : IWindowView
    {
        void ShowDocked(IDockContainer parentWhereWindowWillBeDocked);
    }
}
