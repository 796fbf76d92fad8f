/*
 * A view exposing an untyped object that windows can dock into.
 */
namespace EvraRen.Presenter.Base
{
    public interface IDockContainer : IView
    {
        object DockContainer { get; }
    }
}
