/*
 * Extends the common main view with listing a folder's presets and opening the first.
 */
namespace EvraRen.Presenter.LiteView.Windows.Views
{
    using Presenter.Base;

    public interface IApplicationMainWindowView : ICommonApplicationMainView
    {
        void ShowPresetsInFolderAndOpenFirst(string folderPath);
    }
}
