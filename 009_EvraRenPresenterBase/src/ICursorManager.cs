/*
 * Switches the cursor for blocking or test states and restores it.
 */
namespace EvraRen.Presenter.Base
{
    public interface ICursorManager
    {
        void SetBlockingOperationCursor();

        void SetTestInProgressCursor();

        void RestoreCursor();
    }
}
