using System;

namespace EvraRen.Presenter.Base
{
    public static class ViewExtensions
    {
        /// <summary>
        /// Executes action on the UI thread
        /// </summary>
        /// <param name="view">View</param>
        /// <param name="action">Action</param>
        public static void RunOnUiThread(this IView view, Action action)
        {
            // Does nothing when the view has no link, so the action may never run.
            view.Link?.RunBlocking(action);
        }

        /// <summary>
        /// Enables/disables UI
        /// </summary>
        /// <param name="view">View</param>
        /// <param name="enableNotDisable">True to enable, false to disable</param>
        public static void EnableUi(this IView view, bool enableNotDisable)
        {
            // Enabled is set through the link so the change is made on the UI thread.
            view.Link?.RunBlocking(() => { view.Enabled = enableNotDisable; });
        }

        /// <summary>
        /// Hides the view
        /// </summary>
        /// <param name="view">View</param>
        public static void HideUi(this IWindowView view)
        {
            view.Link?.RunBlocking(view.Hide);
        }
    }
}
