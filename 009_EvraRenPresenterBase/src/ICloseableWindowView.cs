/*
 * A window view that reports whether it may currently close.
 */
namespace EvraRen.Presenter.Base
{
    public interface ICloseableWindowView : IWindowView
    {
        bool CanClose();
    }
}
