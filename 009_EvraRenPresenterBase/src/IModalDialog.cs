/*
 * A window view shown modally that returns an EnhancedDialogResult.
 */
namespace EvraRen.Presenter.Base
{
    public interface IModalDialog : IWindowView
    {
        EnhancedDialogResult ShowModal();
    }
}
