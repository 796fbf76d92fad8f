namespace EvraRen.Presenter.Base
{
    /// <summary>
    /// Main window of a program: the window the view factory runs UI-thread work through, asked
    /// before it closes.
    /// </summary>
    public interface ICommonApplicationMainView : ICloseableWindowView
    {
    }
}
