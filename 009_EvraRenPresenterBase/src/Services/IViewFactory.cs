/*
 * Creates, finds, renames, initializes and releases window views by WindowId, either grouped or
 * standalone, and runs work on the UI thread.
 */
using System.Diagnostics.CodeAnalysis;

namespace EvraRen.Presenter.Base.Services
{
    public interface IViewFactory
    {
        /// <summary>
        /// CreateWindow takes an id combining index and group, while CreateStandaloneWindow takes a
        /// plain id. The lookup methods return arrays.
        /// </summary>
        T CreateWindow<T>(WindowId indexAndGroupId) where T : class, IWindowView;

        T CreateStandaloneWindow<T>(WindowId id) where T : class, IWindowView;

        void CreateGrouppedWindows(params WindowId[] ids);

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        T[] GetWindowsOfType<T>() where T : class, IWindowView;

        [SuppressMessage("Microsoft.Design", "CA1002:DoNotExposeGenericLists")]
        IWindowView[] GetWindowsByGroupId(int groupId);

        void RunOnUiThread(System.Action method);

        void ReleaseWindows(params WindowId[] ids);

        void ChangeWindowId<T>(WindowId newId) where T : class, IWindowView;

        void InitializeWindows(params WindowId[] ids);
    }
}
