/*
 * A view that is a window, with title text, close, hide and activate.
 */
namespace EvraRen.Presenter.Base
{
    public interface IWindowView : IView
    {
        string Text { get; set; }

        void Close();

        void Hide();

        void Activate();
    }
}
