// Stand-in for the Windows API Code Pack's TaskbarManager (Microsoft.WindowsAPICodePack.Shell, not served; it drives the
// Windows taskbar button): there is no taskbar here, so setting the progress state shows nothing.
namespace Microsoft.WindowsAPICodePack.Taskbar
{
    public enum TaskbarProgressBarState
    {
        NoProgress = 0,
        Indeterminate = 1
    }

    public class TaskbarManager
    {
        public static TaskbarManager Instance { get; } = new TaskbarManager();

        private TaskbarManager()
        {
        }

        /// <summary>Shows a progress state on the program's taskbar button: nothing here, where there is no taskbar.</summary>
        public void SetProgressState(TaskbarProgressBarState state)
        {
        }
    }
}
