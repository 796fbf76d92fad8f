namespace EvraRen.Presenter.Base
{
    /// <summary>
    /// View of a panel hosted inside a window; the base of the panel view interfaces.
    /// </summary>
    public interface IPanelView : IView
    {
    }
}
