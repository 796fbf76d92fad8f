/*
 * Dialog outcomes, with YesToAll, Never and DuplicateName added to the usual choices.
 */
namespace EvraRen.Presenter.Base
{
    public enum EnhancedDialogResult
    {
        None = 0,
        Ok = 1,
        Cancel = 2,
        Abort = 3,
        Retry = 4,
        Ignore = 5,
        Yes = 6,
        No = 7,
        YesToAll = 8,
        Never = 9,
        DuplicateName = 10
    }
}
