namespace EvraRen.Presenter.Base
{
    /// <summary>
    /// Answer of a message dialog, with the state of its do-not-show-again check box.
    /// </summary>
    public sealed class CustomDialogResult<TResult>
    {
        public CustomDialogResult(TResult result, bool isChecked)
        {
            Result = result;
            IsChecked = isChecked;
        }

        public TResult Result { get; }

        public bool IsChecked { get; }
    }
}
